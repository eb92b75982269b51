#!/bin/sh
# Stand-in for the printer (a device): Debian's CUPS PDF printer. When no printer is installed, starts the
# CUPS scheduler if it is not running and adds the queue "PDF" (cups-pdf) as the default printer; cups-pdf
# writes each printed job as a PDF file into ~/PDF of the user who printed. Needs root and the packages
# cups and printer-driver-cups-pdf; does nothing when a printer is there already or CUPS is missing.
command -v lpadmin >/dev/null 2>&1 || { echo "printer: CUPS is not installed, printing is not set up"; exit 0; }
if ! lpstat -r 2>/dev/null | grep -q "is running"; then
    cupsd
    i=0
    until lpstat -r 2>/dev/null | grep -q "is running" || [ $i -ge 20 ]; do i=$((i + 1)); sleep 0.5; done
fi
lpstat -v 2>/dev/null | grep -q . && exit 0
lpadmin -p PDF -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd -E 2>/dev/null
lpadmin -d PDF
echo "printer: PDF (cups-pdf), printed jobs land in ~/PDF"
