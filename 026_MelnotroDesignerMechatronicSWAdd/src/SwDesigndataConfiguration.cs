/*
 * Holds one design session's settings: parts library folder, project, current board design and a
 * test-mode flag that starts off.
 */
using Melnotro.Designer.Mechatronic.Contracts;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    public class SwDesigndataConfiguration
    {
        public string PartsLibraryFolderPath { get; set; }
        public ProjectData Project { get; set; }
        public bool LocalFilesTestMode { get; set; } = false;

        public SwBoardDesignData CurrentDesign { get; set; }
    }
}
