// Example host for 061's viewer: OfficobvoVia.Example <file> [type] [page] [zoom%] [shot.png] [print]: opens the file in a form
// with OfficobvoVia (type auto: by extension and content, through LoadFromFile(file); Word, Excel, Ppt, PDF, XPS: through
// LoadFromFile(file, type, null)), waits for DocumentOpened, zooms, goes to the page, saves a screenshot and prints to the
// default printer.
using System;
using System.Drawing;
using System.Windows.Forms;
using Spire.OfficobvoVia.Forms;

namespace OfficobvoVia.Example
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            var form = new Form { Text = "OfficobvoVia example", Width = 900, Height = 700 };
            var viewer = new Spire.OfficobvoVia.Forms.OfficobvoVia { Dock = DockStyle.Fill };
            form.Controls.Add(viewer);
            int code = 1;
            var wait = new Timer { Interval = 30000 };
            wait.Tick += (s, e) => { Console.WriteLine("not opened: {0} pages", viewer.PageCount); form.Close(); };
            viewer.DocumentOpened += (s, e) => form.BeginInvoke(new MethodInvoker(() =>
            {
                wait.Stop();
                try
                {
                    DocumentViewer pages = Find<DocumentViewer>(viewer);
                    Console.WriteLine("opened {0}: {1} pages", viewer.FileName, viewer.PageCount);
                    if (args.Length > 3) pages.ZoomTo(int.Parse(args[3]));
                    if (args.Length > 2) viewer.GoToPage(int.Parse(args[2]));
                    Console.WriteLine("page {0} of {1}", viewer.CurrentPageNumber, viewer.PageCount);
                    Application.DoEvents();
                    if (args.Length > 4)
                        using (var shot = new Bitmap(form.ClientSize.Width, form.ClientSize.Height))
                        {
                            using (Graphics g = Graphics.FromImage(shot))
                                Draw(form, g, Point.Empty);
                            shot.Save(args[4]);
                        }
                    if (args.Length > 5 && args[5] == "print")
                        viewer.PrintDocument.Print();
                    code = 0;
                }
                catch (Exception error)
                {
                    Console.Error.WriteLine(error);
                }
                form.Close();
            }));
            form.Shown += (s, e) =>
            {
                try
                {
                    string type = args.Length > 1 ? args[1] : "auto";
                    if (type == "auto")
                        viewer.LoadFromFile(args[0]);
                    else
                    {
                        // This overload leaves the toolbar alone; it is tied to the viewer as the toolbar's own open does.
                        viewer.LoadFromFile(args[0], (FileType)Enum.Parse(typeof(FileType), type, true), null);
                        Find<DocumentToolbar>(viewer).Initialize(Find<DocumentViewer>(viewer));
                    }
                    wait.Start();
                }
                catch (Exception error)
                {
                    Console.Error.WriteLine(error.GetType().FullName + ": " + error.Message);
                    form.Close();
                }
            };
            Application.Run(form);
            return code;
        }

        // Draws a control and then its children over it (a form's DrawToBitmap under Mono draws the form only).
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
            {
                Control child = control.Controls[i];
                Draw(child, g, new Point(at.X + child.Left, at.Y + child.Top));
            }
        }

        static T Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T found)
                    return found;
                T inner = Find<T>(child);
                if (inner != null)
                    return inner;
            }
            return null;
        }
    }
}
