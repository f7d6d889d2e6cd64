/*
 * Inserts part models into a SolidWorks assembly from a list of component descriptions, fixes
 * those marked as locked on the board, and wraps the results. Paths and transforms go first to one
 * batch AddComponents3 call. If that returns nothing, each path is inserted separately. The
 * current selection is then rebuilt from the locked components and passed to FixComponent. The
 * returned wrappers are matched to componentsInfo by position. Two nested classes carry the
 * per-component input and per-layer image data.
 */
using System;
using Melnotro.Designer.Mechatronic.Contracts.LogEntry;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SolidWorks.Interop.sldworks;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using LinearAlgebra.Matricies;
using Component = SolidWorks.Interop.sldworks.Component2;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal partial class SwFromPcbImporter
    {
        private SwAssemblyComponent[] AddComponentsToAssembly(AssemblyDoc assembly, List<ComponentInfo> componentsInfo)
        {
            // The logger scope wraps the whole insert-and-fix sequence, so every debug message
            // below is written inside it.
            using (var swLogger = new ScopesLogger(MechatronicAddin.ErrorHandlingService, true))
            {
                var paths = componentsInfo.Select(x => x.PartFullPath).OfType<string>().ToArray();
                // Each transform is converted to a MathTransform and its ArrayData is concatenated
                // in component order, so the batch call reads one block of values per path.
                var transforms = componentsInfo.SelectMany(t => 
                    (double[])SwTransform.ConvertDoubleMatrixToMathTransform(t.Transform, 1d).ArrayData).ToArray();

                swLogger.Debug($"Preparing to insert components: {string.Join(",", paths)}");

                var configs = new List<string>();

                // One empty configuration name is added per path, keeping the configuration array
                // the same length as the path array.
                foreach (var i in Enumerable.Range(0, paths.Length))
                {
                    configs.Add("");
                }

                var component2s = (object[])assembly.AddComponents3(paths, transforms, configs.ToArray());
                swLogger.Debug($"AddComponents3 added {component2s?.Length ?? 0} components");
                //At the moment, this method fails in many cases and the reason for this is unknown. Until this is resolved, we have decided to add components one by one.
                if (component2s == null || component2s.Length == 0) //sometimes AddComponents3 returns empty array, trying to add components one by one instead
                {
                    var component2sList = new List<object>();
                    swLogger.Debug(
                        "AddComponents3 failed to insert all the components at once, trying to add them one by one...");
                    // Each path is inserted in its own call, so one model that cannot be placed
                    // does not stop the rest. A failed insert gets a user warning and a null entry
                    // in the result, so the list stays aligned with paths.
                    foreach (var i in Enumerable.Range(0, paths.Length))
                    {
                        swLogger.Debug($"Inserting '{paths[i]}' ...");

                        // Single-element arrays let the same AddComponents3 call insert one model
                        // at a time.
                        var singlePath = new[] {paths[i]};
                        var singleTransform =
                            (double[])SwTransform.ConvertDoubleMatrixToMathTransform(componentsInfo[i].Transform, 1d).ArrayData;
                        var singleConfig = new[] { "" };
                        var singleComponent2 = (object[])assembly.AddComponents3(singlePath, singleTransform, singleConfig);
                        if (singleComponent2 != null && singleComponent2.Length != 0)
                        {
                            // AddRange keeps the returned entries in insertion order, directly
                            // after those of earlier paths.
                            component2sList.AddRange(singleComponent2);
                        }
                        else
                        {
                            component2sList.Add(null);
                            swLogger.Debug($"Failed to insert the component {singlePath[0]}");
                            errorHandlingService.LogWarning($"Unable to place the model for component {Path.GetFileName(singlePath[0])}." +
                                                            $"Please try to replace the model in ECAD in the way described in the documentation for the “broken model“ case.");
                        }
                    }

                    component2s = component2sList.ToArray();
                }
                ((ModelDoc2)boardContext.Assembly).ClearSelection2(true);
                swLogger.Debug("Selecting componens to set fixed state");
                // This flag lets FixComponent run only when at least one locked component was
                // actually selected.
                bool changesMade = false;
                // Index i is used for both arrays, so the nth returned object is paired with the
                // nth ComponentInfo.
                for (int i = 0; i < component2s.Length; i++)
                {
                    ComponentInfo comp = componentsInfo[i];
                    // Null entries from failed inserts fail the type test and are skipped, so they
                    // are never selected.
                    if (component2s[i] is Component component2 && comp != null && comp.IsLockedOnBoard)
                    {
                        swLogger.Debug("Component " + comp.Designator + " to be fixed");
                        // Passing true appends to the current selection, so all locked components
                        // end up selected together.
                        component2.Select(true);
                        changesMade = true;
                    }
                }

                if (changesMade)
                {
                    swLogger.Debug("Fixing state of selected components");
                    // FixComponent acts on whatever is selected, which is why the selection was
                    // cleared before the loop. Clearing it again afterwards leaves no components
                    // selected.
                    assembly.FixComponent();
                    ((ModelDoc2)boardContext.Assembly).ClearSelection2(true);
                }

                // Entries that are not Component2 instances become null here, so the returned array
                // stays aligned with componentsInfo.
                return component2s.Select((c, i) =>
                {
                    if (!(c is Component component2)) return null;

                    // The region name comes from the ComponentInfo at the same index as the
                    // inserted component.
                    return new SwAssemblyComponent(componentsInfo[i].BoardRegionName, assembly, component2);
                }).ToArray();
            }
        }

        /// <summary>
        /// Per-component input for the insert step. The method above reads the path, transform,
        /// lock flag, designator and region name.
        /// </summary>
        private class ComponentInfo
        {
            public string ComponentTypeId { get; set; }
            public string Designator { get; set; }
            public DoubleMatrix Transform { get; set; }
            public string PartFullPath { get; set; }
            public bool IsLockedOnBoard { get; set; }
            public string BoardRegionName { get; set; }
            public bool IsMechanicalComponent { get; set; }
        }

        private class LayerPngData
        {
            /// <summary>
            /// LayerId is computed from Layer on each read rather than stored, so it always matches
            /// the layer passed to the constructor.
            /// </summary>
            public int LayerId => Layer.PlatformLayerID;
            public BoardCopperLayer Layer { get; }
            public Board3dBodyModelData ModelData { get; }
            public string PngFilePath { get; }
            public bool IsUpdatedLayer { get; }

            /// <summary>
            /// The constructor sets the layer, model data and update flag.
            /// </summary>
            public LayerPngData(BoardCopperLayer layer, Board3dBodyModelData modelData, bool isUpdatedLayer)
            {
                Layer = layer;
                ModelData = modelData;
                IsUpdatedLayer = isUpdatedLayer;
            }
        }

    }
}
