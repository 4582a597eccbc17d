# Builds every part into build/ (dashboard.exe, Themes, Downloaded Components) and runs the tests.
SCREEN = -screen 0 1280x1024x24
RUNENV = MONO_IOMAP=all

all:
	dotnet build Dashboard.slnx

# The tests start the web stand-in on the port that http_proxy names.
test: all
	$(RUNENV) http_proxy=http://127.0.0.1:8642/ xvfb-run -a -s "$(SCREEN)" dotnet test tests --no-build

# Starts the Dashboard on the display in $$DISPLAY.
run: all
	cd build && $(RUNENV) mono dashboard.exe

zalnoro-example: all
	$(RUNENV) mono 002_ZalnoroForms/example/bin/Debug/ZalnoroExample.exe

itunes-example: all
	$(RUNENV) mono 004_QuaviLorDashboardiTunesControlle/example/bin/Debug/iTunesExample.exe

.PHONY: all test run zalnoro-example itunes-example
