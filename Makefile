# Builds RoChocoa, its native libraries and the user32 stand-in into build/, tests it, runs it.
BUILD    = build
CFLAGS   = -Wall -shared -fPIC
NATIVE   = -Istubs -L$(BUILD) -luser32 -Wl,-rpath,'$$ORIGIN'
MINGW    = x86_64-w64-mingw32-gcc

.PHONY: all managed native windows test run clean

all: managed native

managed:
	dotnet build src/RoChocoa/RoChocoa.csproj -o $(BUILD)

native:
	mkdir -p $(BUILD)
	gcc $(CFLAGS) -o $(BUILD)/libuser32.so stubs/user32.c -lpthread -ldl
	gcc $(CFLAGS) -o $(BUILD)/libGetHWnd.so src/GetHWnd/GetHWnd.c $(NATIVE)
	gcc $(CFLAGS) -o $(BUILD)/libHookKey.so src/HookKey/HookKey.c $(NATIVE)

# The Windows build of the native libraries, with Debian's mingw-w64.
windows:
	mkdir -p $(BUILD)/windows
	$(MINGW) -Wall -shared -o $(BUILD)/windows/GetHWnd.dll src/GetHWnd/GetHWnd.c -luser32
	$(MINGW) -Wall -shared -o $(BUILD)/windows/HookKey.dll src/HookKey/HookKey.c -luser32

test: all
	xvfb-run -a dotnet test tests/RoChocoa.Tests.csproj

# The stand-in's desktop is a copy, build/desktop.txt: append lines to it while the program runs.
run: all
	cp stubs/desktop.txt $(BUILD)/desktop.txt
	cd $(BUILD) && STUB_DESKTOP=$(CURDIR)/$(BUILD)/desktop.txt $(if $(DISPLAY),,xvfb-run -a) mono RoChocoa.exe

clean:
	rm -rf $(BUILD) src/*/bin src/*/obj tests/bin tests/obj
