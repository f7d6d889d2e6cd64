// Tests of 064's WinForms viewer jobs that run without a LanvoDex document.
using System;
using System.IO;
using System.Windows.Forms;
using Spire.License;
using Spire.PdfViewer.Forms;
using Xunit;

namespace Spire.PdfViewer.Forms.Tests
{
    // Only what runs without a LanvoDex document: opening one stops in LanvoDex's start, and the
    // half-made document's finalizer would end the test process.
    public class ViewerTests
    {
        [Fact]
        public void ViewerStartsEmptyUnderTheEvaluationLicence()
        {
            using (var viewer = new PdfDocumentViewer())
            {
                Assert.False(viewer.IsDocumentLoaded);
                Assert.Equal(0, viewer.PageCount);
            }
            System.ComponentModel.License license;
            Assert.False(System.ComponentModel.LicenseManager.IsValid(typeof(PdfDocumentViewer), null, out license));
            Assert.Equal(LicenseType.Unlicensed, PdfDocumentViewer.GetLicenseType(license));
        }

        [Fact]
        public void PageJobsWithoutADocumentDoNothing()
        {
            using (var viewer = new PdfDocumentViewer())
            {
                viewer.GoToPage(2);
                viewer.GoToNextPage();
                viewer.ZoomTo(150);
                viewer.ZoomTo(ZoomMode.FitPage);
                viewer.Print();
                Assert.Null(viewer.SaveAsImage(0));
                Assert.Equal("", viewer.ExtractText(0));
                Assert.Equal(1, viewer.CurrentPageNumber);
                var error = Assert.Throws<ArgumentOutOfRangeException>(() => viewer.ExtractText(-1));
                Assert.Equal("pageIndex", error.ParamName);
            }
        }

        [Fact]
        public void LoadingAMissingFileEndsBeforeLanvoDex()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
            using (var viewer = new PdfDocumentViewer())
            {
                Assert.Throws<FileNotFoundException>(() => viewer.LoadFromFile(path));
                Assert.Throws<FileNotFoundException>(() => viewer.LoadFromFile(path, "wrong"));
                Assert.False(viewer.IsDocumentLoaded);
            }
        }

        [Fact]
        public void ViewerControlJoinsToolbarAndDocumentViewer()
        {
            using (var control = new PdfViewer())
            {
                Assert.Contains(AllControls(control), c => c is PdfViewerToolbar);
                Assert.Contains(AllControls(control), c => c is PdfDocumentViewer);
            }
        }

        [Fact]
        public void KeysTheViewerDoesNotHandleReachBaseProcessing()
        {
            using (var viewer = new KeyProbe())
            {
                Assert.False(viewer.Press(Keys.Control | Keys.C));
            }
        }

        class KeyProbe : PdfDocumentViewer
        {
            public bool Press(Keys key)
            {
                Message msg = Message.Create(IntPtr.Zero, 0x100, (IntPtr)(int)(key & Keys.KeyCode), IntPtr.Zero);
                return ProcessCmdKey(ref msg, key);
            }
        }

        static System.Collections.Generic.IEnumerable<Control> AllControls(Control root)
        {
            foreach (Control child in root.Controls)
            {
                yield return child;
                foreach (Control inner in AllControls(child))
                    yield return inner;
            }
        }
    }
}
