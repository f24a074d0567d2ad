#!/usr/bin/env bash
# Starts the built launcher in fresh copies of stubs/, types its input and checks what it prints
# and the files it leaves. Run from the repository root after `dotnet build src`.
root=$(pwd)
dll="$root/src/bin/Debug/net10.0/Loader.dll"
passed=0 failed=0

fresh() {
    dir=$(mktemp -d)
    cp -r "$root/stubs/." "$dir"
    rm -f "$dir/UserData/data.txt" "$dir/loader_disable.txt"
}

# run INPUT: starts the launcher in $dir, typing INPUT; every menu input ends on a choice that exits.
run() {
    out=$(cd "$dir" && printf "$1" | timeout 60 dotnet "$dll" 2>&1)
    rc=$?
}

# has TEXT...: the output holds each TEXT, in this order.
has() {
    local rest=$out
    for text; do
        [[ $rest == *"$text"* ]] || return 1
        rest=${rest#*"$text"}
    done
}

check() {
    if eval "$2"; then
        passed=$((passed + 1))
    else
        failed=$((failed + 1))
        printf 'FAIL: %s (exit code %s)\n%s\n' "$1" "$rc" "$out"
    fi
}

fresh; run 'Ann\n4\n'
check "first start asks, stores and greets" \
    'has "Please enter your username" "Hello, Ann!" "[4] Exit" "Exiting..." && [ $rc = 1 ] && [ "$(cat "$dir/UserData/data.txt")" = Ann ]'

printf '  Bob \n' > "$dir/UserData/data.txt"; run '4\n'
check "later start greets the stored name" '! has "Please enter" && has "Hello, Bob!" && [ $rc = 1 ]'
: > "$dir/UserData/data.txt"; run 'Cy\n4\n'
check "empty data file asks again" 'has "Please enter your username" "Hello, Cy!"'

fresh; run 'Ann\n1\n\n4\n'
check "[1] runs lib.bat" \
    'has "lib.bat stand-in ran" "Successfully installed libraries." "Press Enter to continue..." "[4] Exit" "Exiting..." && [ $(grep -c "\[4\] Exit" <<< "$out") = 2 ]'
printf '#!/bin/sh\nexit 3\n' > "$dir/lib.bat"; run '1\n\n4\n'
check "[1] reports a failed install" '! has "Successfully" && has "Failed to install libraries." "Press Enter to continue..." "Exiting..."'

fresh; run 'Ann\n2\n'
check "[2] starts the tool" 'has "Starting Anonim tool..." && has "Process.exe stand-in ran" && [ $rc = 1 ]'

fresh; run 'Ann\n3\n2\n2\n1\n1\n9\n3\n9\n4\n'
check "settings toggle the loader" \
    'has "Loader disabled." "Loader is already disabled." "Loader enabled." "Loader is already enabled." "Please enter 1, 2, or 3." "[4] Exit" "Please enter 1, 2, 3, or 4." "Exiting..." && [ ! -e "$dir/loader_disable.txt" ]'

run '3\n2\n3\n4\n'; run ''
check "disabled loader starts the tool at once" \
    '[ -e "$dir/loader_disable.txt" ] && ! has "Hello" && ! has "[4] Exit" && has "Process.exe stand-in ran" && [ $rc = 1 ]'

echo "$passed passed, $failed failed"
[ $failed = 0 ]
