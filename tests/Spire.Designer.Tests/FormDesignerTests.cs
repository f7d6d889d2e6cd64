using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Spire.Designer;
using Xunit;

public class FormDesignerTests
{
    // Controls whose designers this runtime ships (Mono's System.Design has no Button/TextBox designers).
    private static FormDesigner Design(Form form)
    {
        form.Controls.Add(new Panel { Name = "panel1", Location = new Point(10, 10), Size = new Size(40, 20) });
        form.Controls.Add(new Control { Name = "control1", Location = new Point(30, 50), Size = new Size(60, 30) });
        var designer = new FormDesigner();
        designer.DesignedForm = form;
        designer.StartDesign();
        return designer;
    }

    private static Control Find(FormDesigner designer, string name)
    {
        return (Control)designer.Host.Container.Components[name];
    }

    [Fact]
    public void MoveInTransactionIsUndoneAndRedone()
    {
        using (var form = new Form())
        {
            FormDesigner designer = Design(form);
            Control panel = Find(designer, "panel1");
            DesignerTransaction transaction = designer.Host.CreateTransaction("move");
            TypeDescriptor.GetProperties(panel)["Location"].SetValue(panel, new Point(40, 70));
            transaction.Commit();

            Assert.True(designer.Undo());
            Assert.Equal(new Point(10, 10), panel.Location);
            Assert.True(designer.Redo());
            Assert.Equal(new Point(40, 70), panel.Location);
            Assert.False(designer.Redo());
        }
    }

    [Fact]
    public void AlignAndSameSizeFollowThePrimarySelection()
    {
        using (var form = new Form())
        {
            FormDesigner designer = Design(form);
            Control panel = Find(designer, "panel1"), control = Find(designer, "control1");
            designer.SetSelectedComponents(new[] { panel, control });
            Assert.True(designer.IsComponentSelected(control));

            designer.Align(AlignType.AlignLeft);
            designer.SameSize(SameSizeType.Width);

            Assert.Equal(new Point(10, 50), control.Location);
            Assert.Equal(new Size(40, 30), control.Size);
        }
    }

    [Fact]
    public void SerializedFormLoadsBackWithItsControls()
    {
        string path = Path.GetTempFileName();
        try
        {
            using (var form = new Form())
            {
                FormDesigner designer = Design(form);
                // The element that SaveToFile writes; its own wrapper needs a hidden string (see README).
                var doc = new XmlDocument();
                doc.AppendChild(new ControlXmlSerializer().SerializeHostAdapter(doc, (DesignerHost)designer.Host, true));
                doc.Save(path);
                designer.StopDesign();
            }
            using (var form = new Form())
            {
                var designer = new FormDesigner();
                designer.DesignedForm = form;
                designer.LoadFromFile(path);

                Assert.Equal(new[] { "panel1", "control1" }, new[] { form.Controls[0].Name, form.Controls[1].Name });
                Assert.IsType<Panel>(form.Controls[0]);
                Assert.Equal(new Point(30, 50), form.Controls[1].Location);
                Assert.Equal(new Size(60, 30), form.Controls[1].Size);
            }
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void DisposedMirrorNoLongerFollowsItsSource()
    {
        using (var source = new Panel())
        {
            var mirror = new ParentAppearanceMirror();
            mirror.SetSourceControl(source);
            mirror.Dispose();
            source.BackColor = Color.Red;
            Assert.NotEqual(Color.Red, mirror.BackColor);
        }
    }
}
