/*
 * Syncs a board's copper layers into the CAD documents. It orders copper layers by kind and
 * computes each board layer's Z offset from the stack thicknesses. It also keeps a JSON record of
 * layers and their models in the outline document's "Mechatronic CopperLayer Storage" custom
 * property. UpdateCopper3DModelsAndDecals drives the flow: it first strips removed decals or
 * layers from that record, then (outside multi-region mode) adds decals and copper layer parts,
 * refreshes each layer's stored metadata, and inserts the parts into the assembly in one batch.
 * ApplyLayerDecalModel sizes and places decals from boardOutlineBBox, which
 * ProcessBoardOutlineChange recomputes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Plugin.Common;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using SolidWorks.Interop.sldworks;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    partial class SwFromPcbImporter
    {
        /// <summary>
        /// Returns null for null input; otherwise builds a new list in five passes so true copper
        /// comes first and silkscreen last. A layer matching none of the five checks is left out,
        /// and one matching several appears once per match; within each group the input order is
        /// kept.
        /// </summary>
        private List<BoardCopperLayer> GetOrderedCopperLayers(List<BoardCopperLayer> layers)
        {
            if (layers == null)
                return null;

            var result = new List<BoardCopperLayer>();

            // New order of the copper layers
            // True Copper first, then Paste and Solder.  This way copper layers
            //    should not overlap the paste / solder layers
            // Silkscreen is last so it appears above paste / solder / bikini layers
            result.AddRange(layers.Where(l => l.IsTrueCopper()));
            result.AddRange(layers.Where(l => l.IsPaste()));
            result.AddRange(layers.Where(l => l.IsSolder()));
            result.AddRange(layers.Where(l => l.IsBikiniCoverlay()));
            result.AddRange(layers.Where(l => l.IsSilkscreen()));
            return result;
        }
        /// <summary>
        /// Maps each board layer name to the Z of its lower face, measured up from the bottom of
        /// the stack, treating the list as ordered top to bottom. The running total starts at the
        /// full stack height and drops by each layer's thickness before it is stored; for
        /// thicknesses 10, 20, 30 the offsets are 50, 30 and 0. A repeated name keeps the offset of
        /// its last occurrence, and a null list gives an empty map.
        /// </summary>
        private Dictionary<string, int> GetBoardLayersOffsets(List<BoardLayer> layers)
        {
            if (layers == null)
            {
                return new Dictionary<string, int>();
            }
            var layersOffsets = new Dictionary<string, int>();
            int idx = 0;
            int currentZ = layers.Sum(x => x.Thickness);
            foreach(var item in layers)
            {
                // idx advances in step with the foreach, so layers[idx] is always the current
                // item.
                currentZ -= layers[idx].Thickness;
                ++idx;
                layersOffsets[item.Name] = currentZ;
            }
            return layersOffsets;
        }
        private List<string> UpdateCopper3DModelsAndDecals()
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, false))
            {
                var convertedModelFiles = new List<string>();

                // Only copper layer, decal and 3D model changes matter here; with none added or
                // removed the method returns an empty list without touching the document.
                var addedObjectsToProcess = addedObjects.Where(x => new HashSet<DataChangeObjectType>
                {
                    DataChangeObjectType.CopperLayer,
                    DataChangeObjectType.CopperDecal,
                    DataChangeObjectType.Copper3DModel,
                }.Contains(x.ObjectType)).ToList();

                var removedObjectsToProcess = removedObjects.Where(x => new HashSet<DataChangeObjectType>
                {
                    DataChangeObjectType.CopperLayer,
                    DataChangeObjectType.CopperDecal,
                    DataChangeObjectType.Copper3DModel
                }.Contains(x.ObjectType)).ToList();

                if (addedObjectsToProcess.Count < 1 && removedObjectsToProcess.Count < 1)
                    return convertedModelFiles;

                var pathsToInsert = new List<Tuple<string, double[], string>>();
                // prevLayers is the design already stored in the configuration and drives removal,
                // while orderedCopperLayers comes from the incoming board data and drives
                // additions.
                var prevLayers = boardContext.Configuration?.CurrentDesign?.CopperLayers;
                var orderedCopperLayers = GetOrderedCopperLayers(boardContext.BoardData?.CopperLayers);

                var modelsDeleted = false;
                if (prevLayers != null)
                {
                    foreach (var layer in prevLayers)
                    {
                        // OR-accumulates, so one layer whose decals or stored entry were removed
                        // is enough to set modelsDeleted, which is then passed to
                        // AddDecalsForLayers.
                        modelsDeleted |= RemoveCopperLayerDecalModelsFromStorage(boardContext.BoardOutlinePart as ModelDoc2, layer, removedObjectsToProcess);

                        //Set current progress step for the current layer decals and models processing
                        progressData?.IncProgress();
                    }
                }

                if (orderedCopperLayers == null)
                    return convertedModelFiles;

                var layersOffsets = GetBoardLayersOffsets(boardContext.BoardData.BoardLayers);
                //For Multi-Region, SW doesn't need these 3d models to optimize which should be rendered as the 3d models are not put in
                //its part/Assembly at all
                if (!isMultiRegion)
                {
                    convertedModelFiles.AddRange(AddDecalsForLayers(boardContext.BoardOutlinePart as ModelDoc2, orderedCopperLayers, modelsDeleted, layersOffsets, false, null));

                    foreach (var layer in orderedCopperLayers)
                    {
                        var copperLayerParts = AddCopperLayerParts(layer);

                        foreach (var copperLayerPart in copperLayerParts)
                        {
                            // Every part gets the same transform, built from the board origin
                            // converted from PCB to SolidWorks units.
                            var originTransform = SwTransform.GetMathTransform(0, 0, 0,
                                SwUnitConverter.PcbToSw(boardContext.BoardData.BoardOrigin.X),
                                SwUnitConverter.PcbToSw(boardContext.BoardData.BoardOrigin.Y),
                                SwUnitConverter.PcbToSw(boardContext.BoardData.BoardOrigin.Z),
                                1);
                            
                            // Item3 keeps the layer name so the inserted component can take it as
                            // its designator after insertion.
                            pathsToInsert.Add(new Tuple<string, double[], string>(copperLayerPart, originTransform.ArrayData, layer.Name));
                        }

                        //Set current progress step for the next layer processing
                        progressData?.IncProgress();
                    }
                }             

                foreach(var layer in orderedCopperLayers)
                {
                    int layerZ;
                    // A layer missing from the offsets map gets a Z of 0, since TryGetValue leaves
                    // layerZ at its default.
                    layersOffsets.TryGetValue(layer.Name, out layerZ);
                    // Runs for every ordered layer, even in multi-region mode; with no model and
                    // an empty extension only the layer's thickness, Z offset and platform id are
                    // created or refreshed in the stored record.
                    AddCopperModelToDocStorage(boardContext.BoardOutlinePart as ModelDoc2, layer, null, "", layerZ);
                }

                if (pathsToInsert.Any())
                {
                    // Paths and transforms are flattened in the same order, so the i-th path pairs
                    // with the i-th block of transform values.
                    var temp = pathsToInsert.Select(x => x.Item1).OfType<string>().ToArray();
                    var mathTransfrom = new List<double>();

                    foreach (var item in pathsToInsert)
                    {
                        foreach(var math in item.Item2)
                        {
                            mathTransfrom.Add(math);
                        }
                    }
                    
                    // One empty color string per path keeps the colors array the same length as
                    // the paths array.
                    var colors = new List<string>();
                    for(int i1 = 0; i1<temp.Length; ++i1)
                    {
                        colors.Add("");
                    }
                    var arr = colors.ToArray();
                    var resultModels = AddComponentsToAssembly(boardContext.Assembly, temp, mathTransfrom.ToArray(), arr);

                    // Each returned component gets its designator from pathsToInsert at the same
                    // index, which relies on the results coming back in input order.
                    for(int i = 0; i < resultModels.Length; ++i)
                    {
                        ((Component2)resultModels[i]).SetDesignator(pathsToInsert[i].Item3);

                        //Set current progress step for the next 3D model processing
                        progressData?.IncProgress();
                    }
                }

                return convertedModelFiles;
            }
        }
        /// <summary>
        /// Loads the JSON record, finds the layer entry, drops the models the predicate accepts and
        /// saves the record back. An entry whose stored PlatformLayerId is unset is matched by
        /// name, any other by platform id; the first match in list order wins. When the filter
        /// leaves no models the whole layer entry is removed, so passing x =&gt; true deletes the
        /// layer from the record. An empty property, a null result or no matching layer leaves the
        /// property untouched.
        /// </summary>
        private void RemoveModelFromDocStorage(ModelDoc2 doc, BoardCopperLayer layer, Func<CopperLayerDM_Model, bool> predicate)
        {
            var v = SwDocumentService.GetDocumentCustomProperty(doc, "Mechatronic CopperLayer Storage");
            if (String.IsNullOrEmpty(v))
                return;

            var storage = Newtonsoft.Json.JsonConvert.DeserializeObject<CopperLayerDM_Storage>(v);
            if (storage == null)
                return;

            CopperLayerDM_Layer copperLayerDm = null;
            foreach (var item in storage.Layers)
            {
                if (item.PlatformLayerId == BoardCopperLayer.UnsetLayerId)
                {
                    if (item.Name != layer.Name) continue;
                    copperLayerDm = item;
                    break;
                }
                else if (item.PlatformLayerId == layer.PlatformLayerID)
                {
                    copperLayerDm = item;
                    break;
                }
            }

            if (copperLayerDm == null)
                return;

            copperLayerDm.Models = copperLayerDm.Models.Where(x => !predicate(x)).ToArray();
            if (!copperLayerDm.Models.Any())
            {
                var updatedLayerList = storage.Layers.ToList();
                updatedLayerList.Remove(copperLayerDm);
                storage.Layers = updatedLayerList.ToArray();
            }

            v = Newtonsoft.Json.JsonConvert.SerializeObject(storage);
            SwDocumentService.SetDocumentCustomProperty(doc, "Mechatronic CopperLayer Storage", v);
        }
        /// <summary>
        /// Creates or updates the stored entry for a layer and optionally one of its models, then
        /// writes the record back. A null document does nothing; an empty property starts a fresh
        /// record with no layers, since deserializing an empty string yields null. The layer entry
        /// is matched as in RemoveModelFromDocStorage, and a name-matched entry receives the
        /// layer's platform id here, so later lookups go by id.
        /// </summary>
        private void AddCopperModelToDocStorage(ModelDoc2 doc, BoardCopperLayer layer, Board3dBodyModelData model, string extension, int z)
        {
            if (doc == null)
                return;

            // Models are keyed by display name plus extension without its leading dot, so ".step"
            // and "step" give the same key; a found model only has its hash, color and opacity
            // replaced.
            var ext = extension.StartsWith(".") ? extension.Substring(1) : extension;
            var v = SwDocumentService.GetDocumentCustomProperty(doc, "Mechatronic CopperLayer Storage");
            if (String.IsNullOrEmpty(v))
            {
                v = "";
            }

            var storage = Newtonsoft.Json.JsonConvert.DeserializeObject<CopperLayerDM_Storage>(v);
            if (storage == null)
            {
                storage = new CopperLayerDM_Storage
                {
                    Layers = new CopperLayerDM_Layer[0]
                };
            }

            CopperLayerDM_Layer copperLayerDm = null;
            foreach (var item in storage.Layers)
            {
                if (item.PlatformLayerId == BoardCopperLayer.UnsetLayerId)
                {
                    if (item.Name != layer.Name) continue;
                    copperLayerDm = item;
                    break;
                }
                else if (item.PlatformLayerId == layer.PlatformLayerID)
                {
                    copperLayerDm = item;
                    break;
                }
            }

            if (copperLayerDm == null)
            {
                var updatedLayerList = storage.Layers.ToList();
                copperLayerDm = new CopperLayerDM_Layer()
                {
                    PlatformLayerId = layer.PlatformLayerID,
                    Thickness = layer.Thickness,
                    ZOffset = z,
                    Name = layer.Name,
                    Models = new CopperLayerDM_Model[0]
                };
                updatedLayerList.Add(copperLayerDm);
                storage.Layers = updatedLayerList.ToArray();
            }
            else
            {
                copperLayerDm.Thickness = layer.Thickness;
                copperLayerDm.ZOffset = z;
                copperLayerDm.PlatformLayerId = layer.PlatformLayerID;
            }

            if (model != null)
            {
                var modelList = copperLayerDm.Models.ToList();
                var found = modelList.Where(m => m.Name == model.ModelDisplayName && m.FileExt == ext).FirstOrDefault();
                if (found == null)
                    modelList.Add(new CopperLayerDM_Model
                    {
                        Name = model.ModelDisplayName,
                        Hash = model.ModelFileHash,
                        FileExt = ext,
                        Color = model.Color,
                        Opacity = model.Opacity
                    });
                else
                {
                    found.Hash = model.ModelFileHash;
                    found.Color = model.Color;
                    found.Opacity = model.Opacity;
                }

                copperLayerDm.Models = modelList.ToArray();
            }

            v = Newtonsoft.Json.JsonConvert.SerializeObject(storage);
            SwDocumentService.SetDocumentCustomProperty(doc, "Mechatronic CopperLayer Storage", v);
        }
        /// <summary>
        /// Returns true when something was removed, telling the caller that decals must be rebuilt.
        /// A removed decal whose designator equals a decal model's display name clears every decal
        /// model entry of the layer and returns at once, before the layer-removal check. A removed
        /// layer deletes all decals in the document, not only this layer's, and empties the layer's
        /// stored entry, which drops it from the record. A document without an extension gives
        /// false.
        /// </summary>
        private bool RemoveCopperLayerDecalModelsFromStorage(ModelDoc2 modelDoc, BoardCopperLayer layer, List<DesignChangeItem> removedObjects)
        {
            var modelDocExtension = modelDoc?.Extension;
            if (modelDocExtension == null)
                return false;

            foreach (var model in layer.Models)
            {                
                var removedObject = removedObjects.FirstOrDefault(x => x.ObjectDesignator == model.ModelDisplayName && x.ObjectType == DataChangeObjectType.CopperDecal);                
                if (removedObject != null && model.IsDecalModel())
                {
                    RemoveModelFromDocStorage(modelDoc, layer, x => x.IsDecal);
                    return true;
                }                
            }

            var removedLayer = removedObjects.FirstOrDefault(x => x.ObjectDesignator == layer.Name && x.ObjectType == DataChangeObjectType.CopperLayer);
            if (removedLayer != null)
            {
                modelDocExtension.DeleteAllDecals();
                RemoveModelFromDocStorage(modelDoc, layer, x => true);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Opens a new hidden part and returns null when it is not a ModelDoc2. Sketch entities are
        /// added straight to the database without solving, inference or display, and the feature
        /// tree is switched off, so later geometry goes in without those extra steps.
        /// </summary>
        private PartDoc CreatePart()
        {
            var part = SwParts.CreateAndOpenNewPart();
            if (!(part is ModelDoc2 part2))
                return null;

            part2.Visible = false;

            var sketchMgr = part2.SketchManager;
            sketchMgr.AddToDB = true;
            sketchMgr.AutoSolve = false;
            sketchMgr.AutoInference = false;
            sketchMgr.DisplayWhenAdded = false;
            part2.FeatureManager.EnableFeatureTreeWindow = false;
            part2.FeatureManager.EnableFeatureTree = false;

            return part;
        }

        /// <summary>
        /// Returns null when no document comes back or it is not an assembly; for an assembly the
        /// feature tree and the first view's graphics updates are switched off.
        /// </summary>
        private AssemblyDoc CreateAssembly()
        {
            var assembly = SwHostingService.SwHostApp.AddNewAssembly()?.UnsafeObject as AssemblyDoc;

            if (assembly is ModelDoc2 modelDoc2)
            {
                modelDoc2.FeatureManager.EnableFeatureTreeWindow = false;
                modelDoc2.FeatureManager.EnableFeatureTree = false;

                if (modelDoc2.GetFirstModelView() is ModelView modelView)
                {
                    modelView.EnableGraphicsUpdate = false;
                }
            }

            return assembly;
        }

        /// <summary>
        /// Puts one decal on each selectable board face of the requested side, sized to the board
        /// outline bounding box, so boardOutlineBBox must be current before this runs. RF20 boards
        /// get their faces from the document's side query, others from FindBoardFaces; a null list
        /// ends the call.
        /// </summary>
        private void ApplyLayerDecalModel(
            ModelDoc2 modelDoc,
            string resultImageFileName,
            McadDecalType decalType,
            bool hideDecal = false)
        {
            if (!(modelDoc?.Extension is ModelDocExtension modelExtension))
                return;

            List<Face2> boardFaces = boardContext.MultiRegionContext.IsRF20Board
                ? modelDoc.GetListOfFacesBySide(decalType.IsTop())
                : FindBoardFaces(modelDoc, decalType.IsTop());

            if (boardFaces == null)
                return;

            foreach (var boardFace in boardFaces)
            {
                // Faces that are not entities or cannot be selected are skipped; the selection is
                // cleared right after, and the face is then attached to the decal through
                // AddEntity.
                if (!(boardFace is Entity entity) || !entity.Select4(false, null))
                    continue;

                modelDoc.ClearSelection2(true);

                var swDecal = modelExtension.CreateDecal();
                swDecal.MaskType = 3;

                if (swDecal is RenderMaterial renderMaterial)
                {
                    if (renderMaterial.AddEntity(entity))
                    {
                        // Only the file name is set here, not the full path.
                        renderMaterial.TextureFilename = Path.GetFileName(resultImageFileName);
                        renderMaterial.MappingType = 1;
                        renderMaterial.ProjectionReference = 0;
                        renderMaterial.FixedAspectRatio = false;
                        renderMaterial.FitHeight = false;
                        renderMaterial.FitWidth = false;
                        renderMaterial.Width = SwUnitConverter.PcbToSw(boardOutlineBBox.Size.X);
                        renderMaterial.Height = SwUnitConverter.PcbToSw(boardOutlineBBox.Size.Y);

                        //Location of the bottom left corner of the board shape bounding box
                        renderMaterial.XPosition = SwUnitConverter.PcbToSw(boardOutlineBBox.Location.X) + renderMaterial.Width / 2;
                        // Adding half the size moves the position from the corner to the box
                        // centre; a box at Y 10 with height 40 gives a position of 30.
                        renderMaterial.YPosition = SwUnitConverter.PcbToSw(boardOutlineBBox.Location.Y) + renderMaterial.Height / 2;
                        renderMaterial.HeightMirror = false;
                        renderMaterial.WidthMirror = false;

                        // The integer AddDecal hands back through errorNumber is the value
                        // HideDecal receives, so a hidden decal is still added first.
                        if (modelExtension.AddDecal(swDecal, out int errorNumber))
                        {
                            if (hideDecal)
                                modelExtension.HideDecal(errorNumber, true);
                        }
                    }
                }
            }
        }

        private void ProcessLayerStackChanges()
        {
            var changedLayerList = addedObjects.Where(x => x.ObjectType == DataChangeObjectType.CopperLayer).ToList();

            foreach (var dep in changedLayerList)
            {
            }
        }



        /// <summary>
        /// Always refreshes boardOutlineBBox first, even when nothing changed; ApplyLayerDecalModel
        /// reads it for decal size and position. With no outline change items and no forced core
        /// thickness update it only logs a missing outline part and returns true. Otherwise it
        /// reports progress, applies the change and returns that result; an exception is logged and
        /// also yields true.
        /// </summary>
        private bool ProcessBoardOutlineChange()
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, true))
            {
                boardOutlineBBox = boardGeometryService.GetShapeBoundingBox2(boardContext.BoardData.BoardOutline, true);

                if (!boardOutlineChangeItems.Any() && !forceBoardCoreThicknessUpdate)
                {
                    if (boardContext.BoardOutlinePart == null)
                    {
                        errorHandlingService.LogError("Board outline part wasn't found");
                    }

                    return true;
                }
                try
                {
                    progressData?.Update("Processing board outline change...");
                    var result = ApplyBoardOutlineChange();
                    //Set current progress step for this particular change processing
                    progressData?.IncProgress();
                    return result;

                }
                catch (Exception e)
                {
                    errorHandlingService.LogError(e.Message, e);
                    return true;
                }
            }
        }
    }
}
