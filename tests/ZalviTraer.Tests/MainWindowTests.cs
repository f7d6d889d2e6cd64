// Tests of 044's main window: the places its resources give and the list buttons that its texts name.
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ZalviTraer.Tests
{
    public class MainWindowTests
    {
        private static Control Find(Form form, string name)
        {
            return form.Controls.Find(name, true).Single();
        }

        [Fact]
        public void RowsStackFromTheTitleToTheOutputRowAndEachPanelHoldsItsButtons()
        {
            using (var form = new FormMain())
            {
                form.PerformLayout();
                var rows = new[] { "windowTitleBoxes", "panel2", "listViewFiles", "panel3", "progressBar", "panel4" }
                    .Select(name => Find(form, name).Bounds).ToArray();
                for (int i = 1; i < rows.Length; i++)
                {
                    Assert.True(rows[i].Top >= rows[i - 1].Bottom, rows[i] + " under " + rows[i - 1]);
                }
                Assert.True(rows[5].Bottom <= form.ClientSize.Height);
                Assert.True(rows[2].Height > form.ClientSize.Height / 2, "the list takes the room left: " + rows[2]);
                foreach (string panel in new[] { "panel2", "panel3", "panel4" })
                {
                    Control holder = Find(form, panel);
                    foreach (Control child in holder.Controls)
                    {
                        Assert.NotEqual("", child is TextBox ? "box" : child.Text);
                        Assert.True(holder.ClientRectangle.Contains(child.Bounds), child.Name + " " + child.Bounds + " in " + holder.Bounds);
                    }
                }
            }
        }

        [Fact]
        public void MoveAndDeleteButtonsDoWhatTheirTextsSay()
        {
            using (var form = new FormMain())
            {
                var list = (ListView)Find(form, "listViewFiles");
                foreach (string name in new[] { "a", "b", "c" })
                {
                    list.Items.Add(name);
                    form.FileNames.Add(name);
                }
                Func<string> order = () => string.Concat(list.Items.Cast<ListViewItem>().Select(item => item.Text));
                Action<string> click = text =>
                {
                    Button button = Find(form, "panel3").Controls.OfType<Button>().Single(b => b.Text == text);
                    typeof(Button).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
                    Assert.Equal(order(), string.Concat(form.FileNames));
                };

                Assert.NotEqual(IntPtr.Zero, list.Handle);  // the list selects through its window
                list.Scrollable = false;                    // the window is not shown: a hidden list cannot scroll to the moved item
                list.Items[2].Selected = true;
                click("置顶");
                Assert.Equal("cab", order());
                click("下移");
                Assert.Equal("acb", order());
                click("置底");
                Assert.Equal("abc", order());
                click("上移");
                Assert.Equal("acb", order());
                click("删除");
                Assert.Equal("ab", order());
                Assert.Equal("共 [2] 个文件", Find(form, "labelTotal").Text);
                click("全部删除");
                Assert.Equal("", order());
            }
        }
    }
}
