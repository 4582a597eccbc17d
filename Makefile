# Builds every part into build/ (dashboard.exe, Themes, Downloaded Components) and runs the tests.
SCREEN = -screen 0 1280x1024x24
RUNENV = MONO_IOMAP=all

all:
	dotnet build Dashboard.slnx

test: all
	$(RUNENV) xvfb-run -a -s "$(SCREEN)" dotnet test tests --no-build

# Starts the Dashboard on the display in $$DISPLAY.
run: all
	cd build && $(RUNENV) mono dashboard.exe

zalnoro-example: all
	$(RUNENV) mono 002_ZalnoroForms/example/bin/Debug/ZalnoroExample.exe

.PHONY: all test run zalnoro-example
