/*
 * Holds the state of one board being worked on in the host: design data, board assembly, outline
 * part and component, active configuration and the folder paths used for parts and models. The
 * multi-region context is created once in the constructor with a reference back to this object and
 * cannot be replaced.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using SolidWorks.Interop.sldworks;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    public class SwBoardContext 
    {
        public SwBoardContext()
        {
            MultiRegionContext = new SwMultiRegionBoardContext(this);
        }
        public BoardDesignData BoardData { get; set; }

        public SwBoardAssembly SwBoard { get; set; }

        public PartDoc BoardOutlinePart { get; set; }
        public Component2 BoardOutlineComponent { get; set; }
        public AssemblyDoc Assembly { get; set; }
        public SwDesigndataConfiguration Configuration { get; set; }
        public string BoardFolderPath { get; set; }
        public string PartsFolderPath { get; set; }
        public string DownloadedModelsFolderPath { get; set; }
        public string DownloadedProjectModelsFolderPath { get; set; }
        public string ExportedPartsFolderPath { get; set; }
        public string ProjectAssemblyFileName { get; set; }

        // MultiRegion
        public SwMultiRegionBoardContext MultiRegionContext { get; }
        
        /// <summary>
        /// False when BoardData is null; otherwise the design data decides.
        /// </summary>
        public bool IsRF20Model => BoardData?.IsRf20Model() ?? false;
    }
}
