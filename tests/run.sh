#!/usr/bin/env bash
# Builds the program, then runs it under Mono against a fresh file registry per case.
cd "$(dirname "$0")/.."
dotnet build src || { echo "0 passed, 1 failed"; exit 1; }
key="LocalMachine/software/microsoft/windows nt/currentversion"
passed=0 failed=0

# run NAME CHECK: runs the program on $store and counts the case by CHECK's result ($status, $output).
run() {
    output=$(MONO_REGISTRY_PATH="$store" mono src/bin/Debug/net48/ConsoleApplication1.exe 2>&1)
    status=$?
    if eval "$2"; then
        passed=$((passed + 1)); echo "PASS $1"
    else
        failed=$((failed + 1)); echo "FAIL $1: $output"
    fi
}

store=$(mktemp -d) before=$(mktemp -d)
mkdir -p "$store/$key"
echo '<values><value name="DigitalProductId" type="bytearray">AQID</value><value name="DigitalProductId4" type="bytearray">BAUG</value></values>' > "$store/$key/values.xml"
cp -r "$store/LocalMachine" "$before"
run "present values are kept" '[ $status -eq 0 ] && [ -z "$output" ] && diff -r "$before/LocalMachine" "$store/LocalMachine"'

store=$(mktemp -d)
run "missing key is reported" '[ $status -ne 0 ] && [ -n "$output" ] && [ ! -e "$store/$key" ]'

echo "$passed passed, $failed failed"
[ $failed -eq 0 ]
