// Plain stand-in for PowerPoint's COM interop and Office's MsoTriState (the members 046_PDFpagesDLL calls): there is no PowerPoint here, so starting it fails as COM does for an unregistered class.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0,
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    public class Application
    {
        public Application()
        {
            // REGDB_E_CLASSNOTREG: no PowerPoint is installed on this machine.
            throw new COMException("PowerPoint is not installed (stand-in of stubs/Microsoft.Office.Interop.PowerPoint).", unchecked((int)0x80040154));
        }

        public Presentations Presentations { get; private set; }

        public void Quit()
        {
        }
    }

    public class Presentations
    {
        public Presentation Open(string FileName, Microsoft.Office.Core.MsoTriState ReadOnly, Microsoft.Office.Core.MsoTriState Untitled, Microsoft.Office.Core.MsoTriState WithWindow)
        {
            throw new COMException("PowerPoint is not installed (stand-in of stubs/Microsoft.Office.Interop.PowerPoint).");
        }
    }

    public class Slides
    {
        public int Count { get; set; }
    }

    public class Presentation
    {
        public Slides Slides { get; private set; }

        public void Close()
        {
        }
    }
}
