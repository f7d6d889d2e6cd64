/*
 * Gathers the board outline part, its component and a hole collector from a board context. When
 * the context has no assembly, every property stays null.
 */
using SolidWorks.Interop.sldworks;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    public class SwBoardAssembly
    {        
        public PartDoc OutlinePart { get; private set; }
        public Component2 OutlineComponent { get; private set; }
        public SwHoleCollector HoleCollector { get; private set; }
        public SwBoardAssembly(SwBoardContext context)
        {
            if (context.Assembly == null)
                return;

            OutlinePart = context.BoardOutlinePart;
            OutlineComponent = context.BoardOutlineComponent;
            // The collector gets the outline part and the assembly. The outline component ties
            // hole positions to the outline's placement in the assembly.
            HoleCollector = new SwHoleCollector(context.BoardOutlinePart as ModelDoc2, context.Assembly, OutlineComponent, false, null, null);
        }   
    }
}
