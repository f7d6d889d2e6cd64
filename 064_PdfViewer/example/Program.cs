// Example host for 064's viewer: PdfViewerExample <file.pdf> [page] [zoom%] [screenshot.png] [print]: opens the file in a
// form with PdfViewer, goes to the page, zooms, prints the page text, saves a screenshot, prints to the default printer.
using System;
using System.Drawing;
using System.Windows.Forms;
using Spire.PdfViewer.Forms;

namespace PdfViewer.Example
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            var form = new Form { Text = "PdfViewer example", Width = 900, Height = 700 };
            var viewer = new Spire.PdfViewer.Forms.PdfViewer { Dock = DockStyle.Fill };
            form.Controls.Add(viewer);
            int code = 0;
            form.Shown += (s, e) =>
            {
                try
                {
                    PdfDocumentViewer pages = FindViewer(viewer);
                    pages.LoadFromFile(args[0]);
                    if (args.Length > 1) pages.GoToPage(int.Parse(args[1]));
                    if (args.Length > 2) pages.ZoomTo(int.Parse(args[2]));
                    Console.WriteLine("page {0} of {1}", pages.CurrentPageNumber, pages.PageCount);
                    Console.WriteLine(pages.ExtractText(pages.CurrentPageNumber - 1));
                    Application.DoEvents();
                    if (args.Length > 3)
                        using (var shot = new Bitmap(form.Width, form.Height))
                        {
                            using (var g = Graphics.FromImage(shot))
                                g.CopyFromScreen(form.Location, Point.Empty, form.Size);
                            shot.Save(args[3]);
                        }
                    if (args.Length > 4 && args[4] == "print")
                        pages.PrintDocument.Print();
                }
                catch (Exception error)
                {
                    Console.Error.WriteLine(error);
                    code = 1;
                }
                form.Close();
            };
            Application.Run(form);
            return code;
        }

        static PdfDocumentViewer FindViewer(Control root)
        {
            foreach (Control child in root.Controls)
            {
                if (child is PdfDocumentViewer found) return found;
                found = FindViewer(child);
                if (found != null) return found;
            }
            return null;
        }
    }
}
