# Builds every part into build/ (dashboard.exe, Themes, Downloaded Components) and runs the tests.
# -noreset: a server that resets when its last client leaves refuses the next one for a while.
SCREEN = -screen 0 1280x1024x24 -noreset
NATIVE = $(CURDIR)/build/native
RUNENV = MONO_IOMAP=all LD_LIBRARY_PATH=$(NATIVE) LD_PRELOAD=$(NATIVE)/libuser32.so

all: $(NATIVE)/libuser32.so
	dotnet build Dashboard.slnx

# The Windows stand-in, under each name that Mono probes for the DLL it replaces.
$(NATIVE)/libuser32.so: stubs/winapi/winapi.c
	mkdir -p $(NATIVE)
	gcc -shared -fPIC -Wall -o $@ $< -lX11
	for n in kernel32 advapi32 powrprof; do ln -sf libuser32.so $(NATIVE)/lib$$n.so; done

# The tests start the web stand-in on the port that http_proxy names.
test: all
	http_proxy=http://127.0.0.1:8642/ xvfb-run -a -s "$(SCREEN)" env $(RUNENV) dotnet test tests --no-build

# Starts the Dashboard on the display in $$DISPLAY.
run: all
	cd build && $(RUNENV) mono dashboard.exe

zalnoro-example: all
	$(RUNENV) mono Zalnoro.Forms/example/bin/Debug/ZalnoroExample.exe

itunes-example: all
	$(RUNENV) mono QuaviLor.Dashboard.iTunesController/example/bin/Debug/iTunesExample.exe

.PHONY: all test run zalnoro-example itunes-example
