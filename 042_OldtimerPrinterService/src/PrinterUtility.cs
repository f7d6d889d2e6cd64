/*
 * Queries the installed printers and their paper sources through System.Drawing.Printing for the
 * request handler. Each method reads the installed-printer list again on every call, and printer
 * and tray names are matched with exact, case-sensitive string comparison, so a name must be
 * passed exactly as the system reports it.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;

namespace OldtimerPrinterService
{
    static class PrinterUtility
    {
        /// <summary>
        /// Copies the system's installed-printer names into a plain array, in the order the
        /// collection yields them.
        /// </summary>
        public static string[] AllPrinters()
        {
            var collection = PrinterSettings.InstalledPrinters;
            var arr = new string[collection.Count];
            // Through ICollection: Mono does not implement the typed StringCollection.CopyTo(string[], int).
            ((System.Collections.ICollection)collection).CopyTo(arr, 0);
            return arr;
        }

        /// <summary>
        /// Returns the source names of the named printer's paper trays, or null when the printer is
        /// not installed.
        /// </summary>
        public static string[] AllPaperTrayes(string printer)
        {
            var printers = AllPrinters();
            var index = Array.IndexOf(printers, printer);
            if (index != -1)
            {
                var settings = new PrinterSettings();
                // PaperSources describes whichever printer PrinterName selects, so the name must
                // be set before the sources are read.
                settings.PrinterName = printers[index];

                var paperTrays = new string[settings.PaperSources.Count];
                for (int i = 0; i < paperTrays.Length; i++)
                {
                    paperTrays[i] = settings.PaperSources[i].SourceName;
                }
                return paperTrays;
            }
            return null;
        }

        /// <summary>
        /// Returns the first paper source whose name equals paperTray, or null when the printer or
        /// tray is not found; the existence check enumerates printers and sources once before this
        /// second scan.
        /// </summary>
        public static PaperSource PaperSourceByName(string printer, string paperTray)
        {
            if (PaperTrayExists(printer, paperTray))
            {
                var settings = new PrinterSettings();
                settings.PrinterName = printer;
                foreach (PaperSource source in settings.PaperSources)
                {
                    if (source.SourceName.Equals(paperTray))
                    {
                        return source;
                    }
                }
            }
            return null;
        }

        public static bool PrinterExists(string printer)
        {
            return AllPrinters().Contains(printer);
        }

        public static bool PaperTrayExists(string printer, string paperTray)
        {
            var printers = AllPrinters();
            var index = Array.IndexOf(printers, printer);
            if (index != -1)
            {
                var settings = new PrinterSettings();
                settings.PrinterName = printers[index];
                foreach (PaperSource source in settings.PaperSources)
                {
                    if (source.SourceName.Equals(paperTray))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
