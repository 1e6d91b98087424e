#!/bin/bash
# Builds the solution and runs every test project under Xvfb; ends with "N passed, N failed".
cd "$(dirname "$0")"
rm -rf TestResults
export MONO_IOMAP=all
xvfb-run -a -s "-screen 0 1280x1024x24 +extension GLX" dotnet test WinFormsPrograms.sln --logger trx --results-directory TestResults; rc=$?
p=0; f=0
for t in TestResults/*.trx; do
    [ -f "$t" ] || continue
    c=$(grep -o '<Counters [^>]*>' "$t" | head -1)
    p=$((p + $(sed -E 's/.* passed="([0-9]+)".*/\1/' <<<"$c")))
    f=$((f + $(sed -E 's/.* failed="([0-9]+)".*/\1/' <<<"$c")))
done
echo "$p passed, $f failed"
exit $rc
