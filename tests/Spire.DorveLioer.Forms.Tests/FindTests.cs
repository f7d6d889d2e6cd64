// Tests of 056's find text through the viewer and its search bar.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Spire.DorveLioer.Forms;
using Xunit;

namespace Spire.DorveLioer.Forms.Tests
{
    public class FindTests
    {
        [Fact]
        public void FindNextStepsThroughTheMatchesAndBackAtTheEnd()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllLines(path, Enumerable.Range(1, 120).Select(i => "Line " + i + (i == 6 || i == 101 ? " Zebra" : "") + " of the sample."));
            using (var form = new Form { Width = 900, Height = 700 })
            {
                var viewer = new DocDocumentViewer { Dock = DockStyle.Fill };
                form.Controls.Add(viewer);
                var bar = new FindStringPanel(viewer) { Dock = DockStyle.Top, SearchChar = "zebra" };
                form.Controls.Add(bar);
                form.Show();
                viewer.LoadFromFile(path);
                Button next = bar.Controls[0].Controls.OfType<Button>().First(b => b.Text == "Find Next");
                Func<string> mark = () => viewer.Controls[0].Controls.Find("lblFindPos", true).Single().Bounds.ToString();

                next.PerformClick();
                var found = viewer.SearchStringList;
                Assert.Equal(new[] { 1, 3 }, found.StringPosition.Select(p => p.PageNum));
                string first = mark();
                next.PerformClick();
                string second = mark();
                Assert.NotEqual(first, second);
                next.PerformClick();            // past the last match: the direction turns, the mark stays
                Assert.Equal(second, mark());
                next.PerformClick();            // and steps back to the first
                Assert.Equal(first, mark());

                bar.CaseSensitive = true;       // the bar passes the case option: "zebra" is not in the text
                next.PerformClick();
                Assert.Empty(viewer.SearchStringList.StringPosition);
                Assert.Throws<ArgumentNullException>(() => viewer.FindChar(" ", false));
            }
        }
    }
}
