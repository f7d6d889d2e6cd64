/*
 * Pairs a component with the name of its board region. It is built either from a live assembly
 * component, which is wrapped in a proxy tagged with the region name, or from a serialized
 * component that already acts as the proxy and carries its own region.
 */
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using SolidWorks.Interop.sldworks;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    public class SwAssemblyComponent
    {
        public SwAssemblyComponent(string boardRegionName, AssemblyDoc boardRegionAssembly, Component2 component)
        {
            BoardRegionName = boardRegionName;
            BoardRegionAssembly = boardRegionAssembly;
            Component = new SwSimpleComponentProxy(component, boardRegionName);
        }

        public SwAssemblyComponent(SerializedSwComponent component)
        {
            BoardRegionName = component.BoardRegion;
            // A serialized component has no live assembly behind it, so readers of
            // BoardRegionAssembly must allow for null here.
            BoardRegionAssembly = null;
            Component = component;
        }

        public string BoardRegionName { get; }

        public AssemblyDoc BoardRegionAssembly { get; }

        public ISwComponentProxy Component { get; }
    }
}
