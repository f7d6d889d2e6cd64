/*
 * Spreads hole and cutout work for a rigid-flex board over one SwHoleCollector per region part,
 * built from dictionaries keyed by the same region name. Most public methods just loop over the
 * collectors. EnqueChange is the exception: it picks which collectors receive a design change by
 * testing the changed object's outline against each region's shape. The collector list and the
 * board regions are fixed at construction and shared by every later call.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex.Topology;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using NLog;
using SolidWorks.Interop.sldworks;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex.RigidFlex20
{
    public class SwHoleCollectorRF20
    {
        /// <summary>
        /// Holds one collector per key found in all of regionsParts, assemblyDocs and
        /// regionsComponents, in regionsParts enumeration order.
        /// </summary>
        private readonly List<SwHoleCollector> holeCollectors;
        private readonly IEnumerable<BoardRegion> boardRegions;

        [Import]
        private IBoardGeometryService boardGeometryService;

        public SwHoleCollectorRF20(
            Dictionary<string, Component2> regionsParts,
            Dictionary<string, AssemblyDoc> assemblyDocs, 
            Dictionary<string, Component2> regionsComponents, 
            Dictionary<string, Component2> rigidAssemblies20,
            IEnumerable<BoardRegion> boardRegions)
        {
            this.boardRegions = boardRegions;
            // Resolved here through the composition service; EnqueChange needs it to be non-null.
            boardGeometryService = MechatronicAddin.ComponentCompositionService.TryResolve<IBoardGeometryService>();
            
            holeCollectors = new List<SwHoleCollector>();
            
            // A key missing from assemblyDocs or regionsComponents is logged with all available
            // keys and skipped, so that region gets no collector and later calls leave it out.
            foreach (var kv in regionsParts)
            {
                AssemblyDoc assemblyDoc;
                Component2 regionComponent;
                if (assemblyDocs.TryGetValue(kv.Key, out assemblyDoc) && regionsComponents.TryGetValue(kv.Key, out regionComponent))
                {
                    // Each collector gets its own region's model document plus the full
                    // regionsParts and rigidAssemblies20 maps.
                    holeCollectors.Add(new SwHoleCollector(kv.Value.IGetModelDoc(), assemblyDoc, regionComponent, true, regionsParts, rigidAssemblies20));
                }
                else
                {
                    MechatronicAddin.ErrorHandlingService.Logger.Error("Unable to find assemblyDoc or region component " + kv.Key + 
                        "; Assemblies: " + string.Join(", ", assemblyDocs.Keys) +
                        ". Components: " + string.Join(", ", regionsComponents.Keys));
                }    
            }
        }

        public void Reset(bool deleteSourceFeatures = false)
        {
            foreach (var holeCollector in holeCollectors)
            {
                holeCollector.Reset(deleteSourceFeatures);
            }
        }

        /// <summary>
        /// Routes one design change to the collectors whose region overlaps the changed object,
        /// rewriting it as Recreated when a source feature was deleted or when it is an added
        /// component cutout.
        /// </summary>
        public void EnqueChange(DesignChangeItem item, SwBoardContext context)
        {
            var shapeToCheck = boardGeometryService.GetBoardObjectShape(item.BoardObject, context.BoardData);
            // The shape is moved to the object's location before it is compared with region
            // outlines.
            shapeToCheck.Translate(item.BoardObject.Location.X, item.BoardObject.Location.Y);
            // The start points of the outline's lines serve as its vertices for the
            // point-in-region test below.
            var shapePoints = TopologyHelper.ExtractLines(shapeToCheck, false)
                .Select(s => s.StartPoint).ToArray();

            var boardRegionsUnderItem = new Dictionary<SwHoleCollector, BoardRegion>();

            foreach (var holeCollector in holeCollectors)
            {
                // Names must match exactly; only the first region with the collector's name is
                // used, and collectors without a match drop out here.
                var boardRegion = boardRegions.FirstOrDefault(r => r.Name == holeCollector.GetRegionName(context.ProjectAssemblyFileName));
                if (boardRegion != null)
                {
                    boardRegionsUnderItem[holeCollector] = boardRegion;
                }
            }

            // A region qualifies if its outline crosses the object's outline or contains any of
            // its vertices; the second test catches an object lying wholly inside the region.
            var regionsForItem = boardRegionsUnderItem
                .Where(
                    pair =>
                        TopologyHelper.HasIntersections(pair.Value.Shape, shapeToCheck) ||
                        TopologyHelper.IsAnyPointInComplexShape(pair.Value.Shape, shapePoints)).ToList();

            foreach (var pair in regionsForItem)
            {
                var holeCollector = pair.Key;
                var boardRegion = pair.Value;

                var wasDeleted = false;

                // For a moved hole or an added component cutout, every collector, not only the
                // matched ones, is asked for a hole object tied to the change, and each one
                // returned has its feature deleted.
                if ((item.ChangeType == DataChangeType.Moved && item.ObjectType == DataChangeObjectType.Hole) ||
                    (item.ChangeType == DataChangeType.Added && item.ObjectType == DataChangeObjectType.ComponentCutout))
                {
                    foreach (var hCollector in holeCollectors)
                    {
                        var sourceObject = hCollector.GetHoleObjectForChange(item, context.BoardData);
                        if (sourceObject != null)
                        {
                            sourceObject.DeleteFeature();
                            wasDeleted = true;
                        }
                    }

                    // An added component cutout counts as deleted even when nothing was found, so
                    // it is always enqueued as Recreated.
                    wasDeleted = wasDeleted || (item.ChangeType == DataChangeType.Added &&
                                       item.ObjectType == DataChangeObjectType.ComponentCutout);
                }
                
                var currentItem = item;
                if (wasDeleted)
                {
                    currentItem.ChangeType = DataChangeType.Recreated;
                }

                // When the object spans several regions, a recreated cut tied to a component goes
                // only to that component's region; e.g. a cutout over regions A and B whose
                // component lies in B skips A. With no such component, or no region name on it,
                // every overlapping region gets it.
                if (regionsForItem.Count > 1 && currentItem.ChangeType == DataChangeType.Recreated)
                {
                    var boardCutAbstruct = currentItem.BoardObject as BoardCutAbstruct;
                    if (boardCutAbstruct != null && !string.IsNullOrEmpty(boardCutAbstruct.AssociatedComponentDesignator))
                    {
                        var boardComponent = context.BoardData.GetBoardObjectByDesignator(boardCutAbstruct.AssociatedComponentDesignator) as BoardComponent;
                        if (boardComponent != null && !string.IsNullOrEmpty(boardComponent.BoardRegionName) && boardComponent.BoardRegionName != boardRegion.Name)
                        {
                            //skip, not his item
                            continue;
                        }
                    }
                }

                holeCollector.EnqueChange(currentItem, context.BoardData);
            }
        }

        /// <summary>
        /// Adds every designator from every hole source; the HashSet drops duplicates.
        /// </summary>
        public void CollectDesignators(HashSet<string> uniqueNames)
        {
            foreach (var holeCollector in holeCollectors)
            {
                foreach (var hs in holeCollector.AllHoleSources().SelectMany(hs => hs.Designators))
                {
                    uniqueNames.Add(hs);
                }
            }
        }

        /// <summary>
        /// Hands the same set, for instance one filled by CollectDesignators, to each hole source
        /// of each collector in turn.
        /// </summary>
        public void DesignateUnrecognizedEntities(HashSet<string> uniqueNames)
        {
            foreach (var holeCollector in holeCollectors)
            {
                foreach (var hs in holeCollector.AllHoleSources())
                {
                    hs.DesignateEntities(uniqueNames);
                }
            }
        }

        public void ExecuteRemoving()
        {
            foreach (var swHoleCollector in holeCollectors)
            {
                swHoleCollector.ExecuteRemoving();
            }
        }

        public void ExecuteAddingAndMoving(SwBoardContext context, SerializedSwComponentsStorage componentsStorage)
        {
            foreach (var holeCollector in holeCollectors)
            {
                holeCollector.ExecuteAddingAndMoving(context, componentsStorage);
            }
        }

        public IEnumerable<BoardHole> RetrieveHoles()
        {
            var holes = new List<BoardHole>();
            foreach (var holeCollector in holeCollectors)
            {
                holes.AddRange(holeCollector.RetrieveHoles());
            }

            return holes;
        }

        /// <summary>
        /// Returns one cutout list per collector, so the outer index follows the collector order,
        /// not region names.
        /// </summary>
        public List<List<BoardCutout>> RetrieveCutoutsByParts()
        {
            var partsCutouts = new List<List<BoardCutout>>();

            foreach (var swHoleCollector in holeCollectors)
            {
                partsCutouts.Add(swHoleCollector.RetrieveCutouts(false).ToList());
            }

            return partsCutouts;
        }
    }
}
