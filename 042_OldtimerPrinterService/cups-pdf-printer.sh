#!/bin/sh
# Sets up the local CUPS PDF printer "PDF" the service prints to (needs: apt-get install cups printer-driver-cups-pdf).
# The cups-pdf driver file has no paper tray; the code prints only to a named tray, so one tray ("Tray 1") is added.
# Output: $HOME/PDF of the printing user.
set -e
pgrep -x cupsd >/dev/null || cupsd
for i in 1 2 3 4 5 6 7 8 9 10; do lpstat -r >/dev/null 2>&1 && break; sleep 1; done
ppd=$(mktemp --suffix=.ppd)
sed '/^\*OpenUI \*Resolution/i *OpenUI *InputSlot/Media Source: PickOne\n*OrderDependency: 20 AnySetup *InputSlot\n*DefaultInputSlot: Tray1\n*InputSlot Tray1/Tray 1: ""\n*CloseUI: *InputSlot\n' \
  /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd > "$ppd"
lpadmin -p PDF -v cups-pdf:/ -P "$ppd" -E
rm -f "$ppd"
