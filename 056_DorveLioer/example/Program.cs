// Example host for 056's viewer: DorveLioer.Example <file> [page] [zoom%] [screenshot.png] [print]: opens the Word file in a
// form with DocDocumentViewer, goes to the page, zooms, saves a screenshot, prints to the default printer.
using System;
using System.Drawing;
using System.Windows.Forms;
using Spire.DorveLioer.Forms;

namespace DorveLioer.Example
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            var form = new Form { Text = "DorveLioer example", Width = 900, Height = 700 };
            var viewer = new DocDocumentViewer { Dock = DockStyle.Fill };
            form.Controls.Add(viewer);
            int code = 0;
            form.Shown += (s, e) =>
            {
                try
                {
                    viewer.LoadFromFile(args[0]);
                    if (args.Length > 1) viewer.GoToPage(int.Parse(args[1]));
                    if (args.Length > 2) viewer.ZoomTo(int.Parse(args[2]));
                    Console.WriteLine("page {0} of {1}, zoom {2}%", viewer.CurrentPageNumber, viewer.PageCount, viewer.ZoomPercent);
                    Application.DoEvents();
                    if (args.Length > 3)
                        using (var shot = new Bitmap(form.Width, form.Height))
                        {
                            form.DrawToBitmap(shot, new Rectangle(Point.Empty, form.Size));
                            shot.Save(args[3]);
                        }
                    if (args.Length > 4 && args[4] == "print")
                        viewer.Print();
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
    }
}
