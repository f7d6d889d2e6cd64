/*
 * Extension methods that locate copper layer components and features in a board assembly, toggle
 * their suppression and decal visibility, and read and merge copper layer data stored as JSON in
 * document properties. Layer components and features are matched by a name prefix of "Layer_" or
 * "Copper_Layer_" followed by an optional layer name. Stored layer data is collected by
 * AllCopperLayerStorage, which walks region sub-assemblies recursively, and is merged by
 * GetCopperLayers and GetCopperLayersZOffsets. Board thickness changes are made by editing the
 * board outline extrusion, and the part records whether solder layers are included.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Design;
using Melnotro.Designer.Mechatronic.SolidSDK;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Newtonsoft.Json;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static Melnotro.Designer.Mechatronic.SWAddIn.Design.SwDocFeatures;
using Feature = SolidWorks.Interop.sldworks.Feature;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Extensions
{
    public static class AssemblyDocExtensions
    {
        /// <summary>
        /// Collects the top-level children of every matching layer component. A layer component
        /// whose model is not an assembly contributes nothing.
        /// </summary>
        public static List<Component2> GetCopperLayerPartComponents(this AssemblyDoc rootAssembly, string layerName = "")
        {
            var layerParts = new List<Component2>();

            var copperLayerComponents = rootAssembly.GetCopperLayerComponents(layerName);

            foreach (var layer in copperLayerComponents)
            {
                if (layer.GetModelDoc2() is AssemblyDoc layerAsm)
                {
                    if (layerAsm.GetComponents(true) is object[] parts)
                    {
                        foreach (var part in parts)
                        {
                            if (part is Component2 layerPart)
                            {
                                layerParts.Add(layerPart);
                            }
                        }
                    }
                }
            }

            return layerParts;
        }

        public static IEnumerable<Component2> GetCopperLayerComponents(this AssemblyDoc assembly, string layerName = "")
        {
            // A null assembly, or one with no components, gives an empty list.
            var parts = assembly?.GetComponents(true) as object[];
            // The match is a case-insensitive prefix test on the file name, so an empty layerName
            // matches every layer file. "Top" would also match "Layer_Top2". The query is deferred
            // and runs again on each enumeration.
            return parts == null || !parts.Any()
                ? new List<Component2>()
                : parts.Select(o => o as Component2).Where(c =>
                    Path.GetFileName(c.GetPathName()).StartsWith("Layer_" + layerName, StringComparison.CurrentCultureIgnoreCase)
                    || Path.GetFileName(c.GetPathName()).StartsWith("Copper_Layer_" + layerName, StringComparison.CurrentCultureIgnoreCase)
               );
        }

        public static IEnumerable<Feature> GetCopperLayerFeatures(this AssemblyDoc assembly, string layerName = "")
        {
            // Applies the same prefix rule as GetCopperLayerComponents, but to feature names in
            // the assembly's own feature tree.
            return ((ModelDoc2)assembly).GetDocumentFeatures().Where(f =>
                f.Name.StartsWith("Layer_" + layerName, StringComparison.CurrentCultureIgnoreCase)
                || f.Name.StartsWith("Copper_Layer_" + layerName, StringComparison.CurrentCultureIgnoreCase)
           );
        }

        public static void SetSuppressionForTrueCopperLayers(this AssemblyDoc assembly, bool suppress, IUserActionselneTra userActionService, string name = "")
        {
            // Materialized so that the emptiness check and the loop work on the same snapshot of
            // components.
            var copperLayerComponents = assembly.GetCopperLayerComponents(name).ToList();

            // When unsuppressing and no layer components match, the visibility request goes to the
            // user action service.
            if (!suppress && !copperLayerComponents.Any())
            {
                userActionService.ApplyCopperVisibility();
            }

            foreach (var component2 in copperLayerComponents)
            {
                component2.SetSuppressionExtended(suppress,assembly);
            }

            // Decals on the board outline are made visible whether suppressing or unsuppressing.
            assembly.ApplyDecalsVisibility(true);
        }

        public static bool IsAnyTrueCopperLayerExistsAndNotSuppressed(this AssemblyDoc assembly, string assemblyName = "", string partName = "")
        {
            // Only when both names are given does the search go one level deeper, into layer
            // components inside the matching sub-assemblies. In that branch any match returns
            // true, and suppression is not checked.
            if (!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(partName))
            {
                foreach (var copperRegionRigidFlexAssembly in assembly.GetCopperLayerComponents(assemblyName))
                {
                    if (copperRegionRigidFlexAssembly.IGetModelDoc() is AssemblyDoc rigidFlexAssemby)
                    {
                        if (rigidFlexAssemby.GetCopperLayerComponents(partName).Any())
                            return true;
                    }
                }

                return false;
            }

            // If either name is missing, both are ignored. The result is whether any top-level
            // layer component is not suppressed.
            return assembly.GetCopperLayerComponents("").ToList().Any(c => !c.IsSuppressed());
        }

        public static void ApplyDecalsVisibility(this AssemblyDoc assembly, bool isVisible, List<RegionObjectInfo> regionObjects = null)
        {
            // Without region objects, only the board outline part is affected. If no outline part
            // is found, the call does nothing.
            if (regionObjects == null)
            {
                if (!assembly.TryFindBoardOutlinePart(out _, out var partDoc))
                {
                    return;
                }

                ApplyModelDocDecalsVisibility((ModelDoc2)partDoc, isVisible);
 
                return;
            }

            regionObjects.ForEach(r => ApplyModelDocDecalsVisibility(r.RegionPart, isVisible));
        }

        public static IEnumerable<BoardCopperLayer> GetCopperLayerFromStorage(this string s)
        {
            var layers = new List<BoardCopperLayer>();
            // Null JSON content, or a missing Layers array, yields an empty list. Null entries are
            // skipped.
            var storage = JsonConvert.DeserializeObject<CopperLayerDM_Storage>(s);

            foreach (var dmlayer in storage?.Layers ?? new CopperLayerDM_Layer[0])
            {
                if (dmlayer == null)
                    continue;

                var models = dmlayer.Models.Select(m => new Board3dBodyModelData
                {
                    ModelDisplayName = m.Name,
                    ModelFileHash = m.Hash,
                    ModelFileExtension = m.FileExt,
                    Color = m.Color,
                    Opacity = m.Opacity
                });


                // Entries with the same Name are merged. The first entry supplies the platform
                // layer id and the thickness. Later entries add only their models.
                var layer = layers.FirstOrDefault(l => l.Name == dmlayer.Name);
                if (layer == null)
                {
                    layer = new BoardCopperLayer(dmlayer.Name, dmlayer.PlatformLayerId, dmlayer.Thickness, null,
                        models);
                    layers.Add(layer);
                }
                else
                {
                    layer.Models.AddRange(models);
                }
            }

            return layers;
        }

        public static IEnumerable<BoardCopperLayer> GetCopperLayers(this AssemblyDoc assembly, bool isRigidFlex = false)
        {
            var layers = new List<BoardCopperLayer>();

            // Across storages, layers are merged by PlatformLayerID rather than by name. If two
            // region parts each store layer id 1, the result holds one layer whose Models contains
            // both sets.
            foreach (var s in AllCopperLayerStorage(assembly, isRigidFlex))
            {
                var copperLayers = GetCopperLayerFromStorage(s);

                foreach (var copperLayer in copperLayers)
                {
                    if (copperLayer == null)
                        continue;

                    var layer = layers.FirstOrDefault(layer => layer.PlatformLayerID == copperLayer.PlatformLayerID);
                    if (layer != null)
                    {
                        layer.Models.AddRange(copperLayer.Models);
                    }
                    else
                    {
                        layers.Add(copperLayer);
                    }
                }
            }

            return layers;
        }

        public static Dictionary<string, int> GetCopperLayersZOffsets(this AssemblyDoc assembly, bool isRigidFlex = false)
        {
            var layersZOffsets = new Dictionary<string, int>();

            foreach (var s in AllCopperLayerStorage(assembly, isRigidFlex))
            {
                var storage = JsonConvert.DeserializeObject<CopperLayerDM_Storage>(s);
                var layers = storage?.Layers;

                if (layers == null)
                    continue;

                foreach (var layer in layers)
                {
                    if (layer == null)
                        continue;

                    // When a name appears again, its ZOffset replaces the earlier value, so the
                    // last storage read wins.
                    layersZOffsets[layer.Name] = layer.ZOffset;
                }
            }

            return layersZOffsets;
        }

        /// <summary>
        /// Lazy iterator over the raw JSON strings. Components whose GetModelDoc2 is not a
        /// ModelDoc2 are skipped.
        /// </summary>
        private static IEnumerable<string> AllCopperLayerStorage(AssemblyDoc assembly, bool isRigidFlex)
        {
            if (!(assembly.GetComponents(true) is object[] parts))
                 yield break;

            var subAssemblies = parts.Select(o => o as Component2).Where(c => c != null)
                            .Select(c => c.GetModelDoc2() as ModelDoc2).Where(m => m != null);

            foreach (var m in subAssemblies)
            {
                // Assemblies marked with the "Region Components Assembly" property are searched
                // recursively with the same isRigidFlex flag. Other documents are read directly.
                if (m.IsAssembly() && !string.IsNullOrEmpty(m.GetDocumentCustomProperty("Region Components Assembly")))
                {
                    var subAssemblyLayerStorages = AllCopperLayerStorage((AssemblyDoc) m, isRigidFlex);

                    foreach (var subStorage in subAssemblyLayerStorages)
                    {
                        yield return subStorage;
                    }
                }
                else
                {
                    // Without the rigid-flex flag every non-region document is read. With the
                    // flag, only region entities are read.
                    if (!isRigidFlex || isRigidFlex && m.IsRegionEntity())
                    {
                        // The document manager handle is disposed once the consumer resumes after
                        // the yield, or when enumeration ends early.
                        using (var mdoc = SolidDocManager.DMApp.GetDocument(m, true))
                        {
                            var storage = mdoc?.GetProperty("Mechatronic CopperLayer Storage");
                            if (!string.IsNullOrEmpty(storage))
                            {
                                yield return storage;
                            }
                        }
                    }
                }
            }
        }

        public static void SetSuppressionForViasCuts(this AssemblyDoc assembly, bool suppress)
        {
            var features = assembly.GetCopperLayerFeatures(DesignConstants.ViaLayerName);

            foreach (var feature in features)
            {
                // Skips a feature already in the requested state and goes on with the via cut
                // features after it.
                if (feature.IsSuppressed() == suppress)
                {
                    continue;
                }

                // Maps the flag to the feature suppression action that SetSuppression expects.
                var suppressValue = suppress ? (int)swFeatureSuppressionAction_e.swSuppressFeature : (int)swFeatureSuppressionAction_e.swUnSuppressFeature;

                feature.SetSuppression(suppressValue);
            }
        }

        private static void ApplyModelDocDecalsVisibility(ModelDoc2 modelDoc, bool isVisible)
        {
            // A null modelDoc, or one with no decals, leaves nothing to change.
            if (modelDoc?.Extension.GetDecals() is object[] cosmetics)
            {
                foreach (var cosmetic in cosmetics)
                {
                    if (cosmetic is Decal decal)
                    {
                        decal.Hidden = !isVisible;
                    }
                }
            }
        }

        public static void ApplyBoardThicknessIncludesSolder(this AssemblyDoc assembly, bool includeSolder)
        {
            if (!assembly.TryFindBoardOutlinePart(out _, out var partDoc))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error($"Failed to retrieve board outline component and part, while applying board thickness with/without solder");
                return;
            }

            if (!(partDoc is ModelDoc2 modelDoc))
                return;

            // The range is converted to PCB units so that it can be combined with the integer
            // layer thicknesses below.
            var extrusionZRange = modelDoc.GetBoardExtrusionZRange().Convert(SwUnitConverter.SwToPcb);

            // Returns early when the part already records the requested state. This relies on
            // SetBoardIncludesSolder being stored after each change.
            if (modelDoc?.GetBoardIncludesSolder() == includeSolder)
            {
                return;
            }

            // Convert.ToInt32 rounds to the nearest integer, so fractional PCB values are rounded
            // before the arithmetic.
            int bottomZ = Convert.ToInt32(extrusionZRange.ZBottom), thickness = Convert.ToInt32(extrusionZRange.Thickness);

            assembly.GetCopperLayers(false).GetCollaborationLayersThickness(out var coverCoating, out var coverLayer, out var coreLayer, out var coreCoating);

            if (includeSolder)
            {
                // The bottom drops by the core layer and its coating, and the thickness grows by
                // all four values, so the top rises by the cover layer and its coating. With
                // bottom 0, thickness 1600 and values 10, 20, 30 and 5, this gives bottom -35 and
                // thickness 1665. The top moves from 1600 to 1630.
                bottomZ -= coreLayer + coreCoating;
                thickness += coverCoating + coverLayer + coreLayer + coreCoating;
            }
            else
            {
                // The exact inverse of the including branch, so repeated toggling returns to the
                // same extrusion.
                bottomZ += coreLayer + coreCoating;
                thickness -= coverCoating + coverLayer + coreLayer + coreCoating;
            }

            // bottomZ becomes the start offset of the extrusion, and thickness becomes its depth,
            // both back in SolidWorks units.
            var topZOffset = SwUnitConverter.PcbToSw.Invoke(bottomZ);
            var extrusionDepth = SwUnitConverter.PcbToSw.Invoke(thickness);

            ((ModelDoc2)assembly).ClearSelection2(true);

            // The part is active only while its extrusion definition is modified. The activator is
            // disposed before the assembly rebuild.
            using (new SwDocumentActivator(modelDoc?.GetPathName()))
            {
                var extrusionFeature = modelDoc.GetBoardExtrusionFeature();
                var extrusionParameters = (ExtrudeFeatureData2)extrusionFeature.GetDefinition();

                extrusionParameters.SetDepth(true, extrusionDepth);
                extrusionParameters.FromOffsetDistance = topZOffset;

                extrusionFeature.ModifyDefinition(extrusionParameters, modelDoc, null);
                // Stores the new state in the part, which the early-return check reads on the next
                // call.
                modelDoc.SetBoardIncludesSolder(includeSolder);
            }

            assembly.ForceRebuild2(false);
        }

        public static IEnumerable<BoardCutout> GetRouteToolPathCutouts(this AssemblyDoc assemblyDoc)
        {
            // The cutouts are stored as JSON in an assembly custom property named after
            // RouteToolPathCutouts. A blank or missing property gives an empty list.
            var cutoutsJson = (assemblyDoc as ModelDoc2).GetDocumentCustomProperty(nameof(RouteToolPathSwPluginProxy.RouteToolPathCutouts));
            if (string.IsNullOrWhiteSpace(cutoutsJson))
                return new List<BoardCutout>();

            var cutouts = cutoutsJson.Deserialize<BoardCutout>();
            foreach (var cutout in cutouts)
            {
                // Every cutout that is read back is flagged as not applied, whatever state it was
                // saved with.
                cutout.NotApplied = true;
            }

            return cutouts;
        }

        public static void SetRouteToolPathCutouts(this AssemblyDoc assemblyDoc, IEnumerable<BoardCutout> cutouts)
        {
            // Writes to the same property that GetRouteToolPathCutouts reads.
            var json = cutouts.ToList().Serialize();
            (assemblyDoc as ModelDoc2).SetDocumentCustomProperty(nameof(RouteToolPathSwPluginProxy.RouteToolPathCutouts), json);
        }
    }
}
