// Missing part of the harness design service: the services its partial files use, filled by MEF when the
// add-in composes its parts.
using System.ComponentModel.Composition;
using Melnotro.Designer.Mechatronic.Contracts;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness
{
    public partial class HarnessDesignService
    {
        [Import]
        private IErrorHandlingService errorHandlingService;

        [Import]
        private ISwDocumentService documentServiceSW;

        [Import]
        private IUiService uiService;

        [Import]
        private IServerSettingselneTra serverSettingselneTra;

        [Import]
        private IServerConnectionService serverConnectionService;

        [Import]
        private IRepositoryService repositoryService;

        [Import]
        private IMeasurementUnitselneTra measurementUnitselneTra;
    }
}

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using SolidWorks.Interop.sldworks;
    using SolidWorks.Interop.SWRoutingLib;

    public partial class HarnessDesignService
    {
        /// <summary>
        /// The harness context of the project: its assembly and harness component, and the library files and
        /// model folders beside the project file. With reuseLibraries, the libraries already read are kept.
        /// </summary>
        private HarnessContext CreateHarnessContext(string projectFullPath, bool reuseLibraries, bool isEmptyDesign,
            ServerSettingsLazyCache serverSettingsCache)
        {
            string folder = System.IO.Path.GetDirectoryName(projectFullPath) ?? string.Empty;
            var assembly = documentServiceSW.ActiveProjectContext?.ProjectAssembly as AssemblyDoc ?? context?.Assembly;
            var newContext = new HarnessContext
            {
                Assembly = assembly,
                Harness = assembly?.GetHarnessComponent(),
                ModlesImportFolder = System.IO.Path.Combine(folder, "Models"),
                ComponentsRoot = System.IO.Path.Combine(folder, "Components"),
                ComponentsLibraryPath = System.IO.Path.Combine(folder, "components.xml"),
                CablesLibraryPath = System.IO.Path.Combine(folder, "cables.xml"),
                IdToSketchSegmentMap = new Dictionary<int, List<SketchSegment>>()
            };
            System.IO.Directory.CreateDirectory(newContext.ModlesImportFolder);
            System.IO.Directory.CreateDirectory(newContext.ComponentsRoot);

            if (reuseLibraries && context != null)
            {
                newContext.CablesLibrary = context.CablesLibrary;
                newContext.ComponentsLibrary = context.ComponentsLibrary;
            }
            else
            {
                newContext.CablesLibrary = new CablesLibrary(newContext, measurementUnitselneTra, errorHandlingService);
                newContext.ComponentsLibrary = new ComponentsLibrary(newContext, measurementUnitselneTra, documentServiceSW,
                    serverSettingsCache, errorHandlingService);
            }

            return newContext;
        }

        /// <summary>The harness sub-assembly's document, or null when there is no harness.</summary>
        private AssemblyDoc GetHarnessAssembly()
        {
            return context?.Harness?.GetModelDoc2() as AssemblyDoc;
        }

        /// <summary>Makes the harness sub-assembly the one edited in context of the top assembly.</summary>
        private void EditHarness()
        {
            if (context?.Harness == null)
                return;
            context.Harness.Select(false);
            GetAssemblyDocForSketchOperations()?.EditAssembly();
        }

        /// <summary>True when one of the component's features is a routing connection point.</summary>
        private bool HasHarnessConnectionPoint(Component2 component)
        {
            for (var feature = component.FirstFeature(); feature != null; feature = (Feature)feature.GetNextFeature())
            {
                if (feature.GetTypeName2() == "ConnectionPoint")
                    return true;
            }

            return false;
        }

        private WireProperty GetWireProperty(object wire)
        {
            return ((IWire)wire).GetWireProperty();
        }

        /// <summary>The IDs of the route segments the wire runs through, or null when it has none.</summary>
        private int[] GetRouteSegmentIDs(object wire)
        {
            return (((IWire)wire).GetRouteSegmentIDs() as IEnumerable)?.Cast<int>().ToArray();
        }

        /// <summary>Maps each route segment ID to the segments of the harness sketch that carry it.</summary>
        private void RebuildSketchSegmentsMap(ISketch sketch, ElectricalRoute route)
        {
            var map = new Dictionary<int, List<SketchSegment>>();
            if (sketch?.GetSketchSegments() is object[] segments && route != null)
            {
                foreach (var segment in segments.OfType<SketchSegment>())
                {
                    int id = route.GetRouteSegmentID(segment);
                    if (!map.TryGetValue(id, out var list))
                        map[id] = list = new List<SketchSegment>();
                    list.Add(segment);
                }
            }

            context.IdToSketchSegmentMap = map;
        }
    }
}
