// PdfDocument.PrintSettings and Print(), called by the batch printing program: the pages chosen
// in the settings (all pages when none are chosen) are rendered and printed one a sheet, each
// fitted into the printable area, on the printer the settings name.
using System;
using System.Drawing;
using System.Drawing.Printing;
using LanvoDex.Print;

namespace LanvoDex
{
    public partial class PdfDocument
    {
        private PdfPrintSettings printSettings;

        /// <summary>
        /// Gets the print settings: printer, document name, pages.
        /// </summary>
        public PdfPrintSettings PrintSettings
        {
            get
            {
                if (printSettings == null)
                    printSettings = new PdfPrintSettings();
                return printSettings;
            }
        }

        /// <summary>
        /// Prints the document with the print settings.
        /// </summary>
        public void Print()
        {
            int[] pages = PrintSettings.PrintPages;
            if (pages == null || pages.Length == 0)
            {
                pages = new int[Pages.Count];
                for (int i = 0; i < pages.Length; i++)
                    pages[i] = i + 1;
            }
            foreach (int number in pages)
            {
                if (number < 1 || number > Pages.Count)
                    throw new ArgumentOutOfRangeException("pages", number, "The page number is outside the document.");
            }
            if (pages.Length == 0)
                return;

            PrintDocument document = PrintSettings.PrintDocument;
            int next = 0;
            PrintEventHandler begin = delegate(object sender, PrintEventArgs e) { next = 0; PrintSettings.OnBeginPrint(sender, e); };
            PrintEventHandler end = delegate(object sender, PrintEventArgs e) { PrintSettings.OnEndPrint(sender, e); };
            QueryPageSettingsEventHandler query = delegate(object sender, QueryPageSettingsEventArgs e) { PrintSettings.OnQueryPageSettings(sender, e); };
            PrintPageEventHandler print = delegate(object sender, PrintPageEventArgs e)
            {
                using (Image image = SaveAsImage(pages[next] - 1))
                {
                    Rectangle area = e.MarginBounds;
                    float scale = Math.Min(area.Width / (float)image.Width, area.Height / (float)image.Height);
                    float width = image.Width * scale;
                    float height = image.Height * scale;
                    e.Graphics.DrawImage(image, area.X + (area.Width - width) / 2f, area.Y + (area.Height - height) / 2f, width, height);
                }
                PrintSettings.OnPrintPage(sender, e);
                next++;
                e.HasMorePages = next < pages.Length;
            };
            document.BeginPrint += begin;
            document.EndPrint += end;
            document.QueryPageSettings += query;
            document.PrintPage += print;
            try
            {
                document.Print();
            }
            finally
            {
                document.BeginPrint -= begin;
                document.EndPrint -= end;
                document.QueryPageSettings -= query;
                document.PrintPage -= print;
            }
        }
    }
}
