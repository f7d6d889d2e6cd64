// Example host for 056's viewer: DorveLioer.Example <file> [page] [zoom%] [screenshot.png] [print] [find=<word>]: opens the
// Word file in a form with DocDocumentViewer, goes to the page, zooms, finds the word through the search bar FindStringPanel
// (Find Next), saves a screenshot, prints to the default printer.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Spire.DorveLioer.Forms;

namespace DorveLioer.Example
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            string find = args.FirstOrDefault(a => a.StartsWith("find="));
            args = args.Where(a => a != find).ToArray();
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
                    if (find != null)
                    {
                        var bar = new FindStringPanel(viewer) { Dock = DockStyle.Top, SearchChar = find.Substring(5) };
                        form.Controls.Add(bar);
                        bar.Controls[0].Controls.OfType<Button>().First(b => b.Text == "Find Next").PerformClick();
                        Console.WriteLine("{0} matches, page {1}", viewer.SearchStringList.StringPosition.Count, viewer.CurrentPageNumber);
                    }
                    Application.DoEvents();
                    if (args.Length > 3)
                        using (var shot = new Bitmap(form.ClientSize.Width, form.ClientSize.Height))
                        {
                            using (Graphics g = Graphics.FromImage(shot))
                                Draw(form, g, Point.Empty);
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

        // Draws a control and then its children over it (a form's DrawToBitmap under Mono draws the form only; as 061's example).
        static void Draw(Control control, Graphics g, Point at)
        {
            if (!control.Visible || control.Width <= 0 || control.Height <= 0)
                return;
            using (var image = new Bitmap(control.Width, control.Height))
            {
                control.DrawToBitmap(image, new Rectangle(Point.Empty, control.Size));
                g.DrawImage(image, at);
            }
            for (int i = control.Controls.Count - 1; i >= 0; i--)
                Draw(control.Controls[i], g, new Point(at.X + control.Controls[i].Left, at.Y + control.Controls[i].Top));
        }
    }
}
