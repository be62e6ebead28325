# Builds RoChocoa into build/, tests it, runs it.
BUILD    = build

.PHONY: all managed test run clean

all: managed

managed:
	dotnet build src/RoChocoa/RoChocoa.csproj -o $(BUILD)

test: all
	xvfb-run -a dotnet test tests/RoChocoa.Tests.csproj

run: all
	cd $(BUILD) && $(if $(DISPLAY),,xvfb-run -a) mono RoChocoa.exe

clean:
	rm -rf $(BUILD) src/*/bin src/*/obj tests/bin tests/obj
