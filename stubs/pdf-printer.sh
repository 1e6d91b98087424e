#!/bin/bash
# Stand-in for a real printer (a device these machines lack): starts CUPS with a cups-pdf queue
# "PDF" as the default printer, so that printing from the label printer writes one PDF per job
# into the folder given as the first argument (default: ./printed). Used by the README's start
# command and by .ci/run. With a command after the folder, runs it and stops CUPS afterwards;
# without one, leaves CUPS running.
#   stubs/pdf-printer.sh [OUTDIR] [COMMAND ARGS...]
OUT=$(realpath -m "${1:-printed}"); shift
mkdir -p "$OUT"; chmod 777 "$OUT"
sed -i "s#^Out .*#Out $OUT#" /etc/cups/cups-pdf.conf
# cups-pdf writes as the job's user; root jobs land in Out as well when AnonDirName is not used
if ! lpstat -r 2>/dev/null | grep -q "is running"; then
    /usr/sbin/cupsd -f & CUPSD_PID=$!
    until lpstat -r 2>/dev/null | grep -q "is running"; do sleep 0.1; done
fi
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -E -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd
lpadmin -d PDF
if [ $# -gt 0 ]; then
    "$@"; rc=$?
    [ -n "$CUPSD_PID" ] && kill $CUPSD_PID
    exit $rc
fi
