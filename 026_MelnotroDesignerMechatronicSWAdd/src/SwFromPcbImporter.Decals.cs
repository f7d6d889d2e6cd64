/*
 * Builds, restores and clears the copper and silkscreen decal images on board documents, and
 * prepares the copper layer parts, sub-assemblies and parts that an import writes into.
 * AddDecalsForLayers collects the decal models of top and bottom layers and uses the addedObjects
 * change list to decide whether the decals need rebuilding. When they do, it removes the old
 * decals and their image files, merges the per-layer PNGs into one image per side through
 * CombineImages, and applies the result. RestoreExistingDecalsRf20 skips any merging and reapplies
 * images whose names are held in rf20DecalsCache for a region. Both paths, and CombineImages,
 * overwrite the shared boardOutlineBBox field before decals are applied.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Core.Utils;
using Melnotro.Designer.Mechatronic.Plugin;
using Melnotro.Designer.Mechatronic.Plugin.Common;
using Melnotro.Designer.Mechatronic.SolidSDK;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using Newtonsoft.Json;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using ILog = Melnotro.Designer.Mechatronic.Plugin.Common.Sw.ILog;
using Color = System.Drawing.Color;
using Component2 = SolidWorks.Interop.sldworks.Component2;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal partial class SwFromPcbImporter
    {
        /// <summary>
        /// Puts back the cached decals for one region. isSolderDecal picks the side: true means
        /// BottomCooper plus BottomSilk, and false means TopCooper plus TopSilk. The document is
        /// activated, its existing decals of both types are deleted, the cached images are
        /// reapplied, and the document is rebuilt, saved and closed.
        /// </summary>
        private void RestoreExistingDecalsRf20(ModelDoc2 modelDoc, bool isSolderDecal, BoardRegion region)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                SwHostingService.SwHostApp.ActivateDoc(modelDoc.GetPathName());
                // The finally block closes the document whether the steps below return early,
                // finish or throw.
                try
                {
                    var modelDocExtension = modelDoc?.Extension;
                    if (modelDocExtension == null)
                        return;

                    var decalType = isSolderDecal ? McadDecalType.BottomCooper : McadDecalType.TopCooper;
                    var downLayerDecalType = isSolderDecal ? McadDecalType.BottomSilk : McadDecalType.TopSilk;

                    // Both existing decals are deleted first so that reapplying does not stack a
                    // second decal of the same type on the model.
                    if (modelDoc.TryGetDecalInfo(decalType, out _, out _, out var decalIndex))
                    {
                        modelDocExtension.DeleteDecal(decalIndex, true);
                    }

                    if (modelDoc.TryGetDecalInfo(downLayerDecalType, out _, out _, out var downLayerDecalIndex))
                    {
                        modelDocExtension.DeleteDecal(downLayerDecalIndex, true);
                    }

                    // The region's bounding box is stored in the shared boardOutlineBBox field
                    // before any decal is applied; CombineImages writes the same field.
                    var boardRect = boardGeometryService.GetShapeBoundingBox2(region.Shape);
                    boardOutlineBBox = boardRect;

                    // The key is built from the region name and the decal type. A missing or empty
                    // cached name skips that layer, so only images that were cached are reapplied.
                    if (rf20DecalsCache.TryGetValue(GetRf20DecalsCacheKey(region.Name, decalType),
                            out var topDecalName) && !string.IsNullOrEmpty(topDecalName))
                    {
                        // Cached names are relative to the board folder and are joined to it here.
                        var topDecalImagePath = Path.Combine(boardContext.BoardFolderPath, topDecalName);

                        ApplyLayerDecalModel(modelDoc, topDecalImagePath, decalType, region.IsFlex);
                    }

                    if (rf20DecalsCache.TryGetValue(GetRf20DecalsCacheKey(region.Name, downLayerDecalType),
                            out var botDecalName) && !string.IsNullOrEmpty(botDecalName))
                    {
                        var botDecalImagePath = Path.Combine(boardContext.BoardFolderPath, botDecalName);

                        ApplyLayerDecalModel(modelDoc, botDecalImagePath, downLayerDecalType, region.IsFlex);
                    }

                    // The document is rebuilt and saved before the finally block closes it, so the
                    // reapplied decals persist.
                    modelDocExtension.Rebuild((int)swRebuildOptions_e.swRebuildAll);
                    modelDoc.Save();
                }
                finally
                {
                    SwHostingService.SwHostApp.CloseDoc(modelDoc.GetPathName());
                }
            }
        }

        /// <summary>
        /// Returns the full paths of the combined decal images written in this call. The list is
        /// empty when nothing changed and no update was forced, or when the document has no
        /// extension. Only top and bottom layers are considered.
        /// </summary>
        private List<string> AddDecalsForLayers(ModelDoc2 modelDoc, List<BoardCopperLayer> layers, bool forceUpdateDecals,
            Dictionary<string, int> layerOffsets, bool isSolderDecal, BoardRegion region = null)
        {
            using (var log = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                var layersData = new List<LayerPngData>();

                var usedImages = new List<string>();

                foreach (var layer in layers.Where(layer => layer.IsTopLayer() || layer.IsBottomLayer()))
                {
                    // A layer missing from layerOffsets gets the default offset of 0.
                    layerOffsets.TryGetValue(layer.Name, out var cooperOffset);

                    foreach (var model in layer.Models.Where(data => data.IsDecalModel()))
                    {
                        // Get Added layer data
                        var layerData = addedObjects.FirstOrDefault(x =>
                            x.ObjectDesignator == model.ModelDisplayName &&
                            x.ObjectType == DataChangeObjectType.DecalModel);

                        // A decal model counts as updated when it appears in addedObjects as a
                        // DecalModel, or when its whole layer appears there as a CopperLayer.
                        var updatedLayerBodyModel = layerData != null;

                        updatedLayerBodyModel |=
                            addedObjects.Any(x =>
                                x.ObjectType == DataChangeObjectType.CopperLayer &&
                                x.ObjectDesignator == layer.Name);

                        // Every decal model is recorded, changed or not, because the merged image
                        // for a side is drawn from all of that side's layers.
                        layersData.Add(new LayerPngData(layer, model, updatedLayerBodyModel));

                        // Only changed models, or all models when forced, are written to document
                        // storage as PNG with the layer's offset.
                        if (forceUpdateDecals || updatedLayerBodyModel)
                        {
                            AddCopperModelToDocStorage(modelDoc, layer, model, ".png", cooperOffset);
                        }
                    }
                }

                // Nothing is regenerated unless an update is forced or at least one layer changed.
                // In that case an empty list is returned and the existing decals stay.
                var doRegenDecalTopAndBottom = forceUpdateDecals || layersData.Any(data => data.IsUpdatedLayer);

                if (!doRegenDecalTopAndBottom)
                {
                    return usedImages;
                }

                var modelDocExtension = modelDoc?.Extension;

                if (modelDocExtension == null)
                {
                    return usedImages;
                }

                // Non-solder decals get the board core colour, falling back to the board colour.
                // Solder decals get a transparent base.
                var baseFillColor = !isSolderDecal ?
                    ColorUtils.GetColorFromRgb(boardContext.BoardData.BoardCoreColor ??
                                               boardContext.BoardData.BoardColor) :
                    Color.Transparent;

                // New indices start at 0 when no previous decal of the type is known.
                int newTopDecalIndex = 0;
                int newBottomDecalIndex = 0;
                var topDecalType =
                    isSolderDecal ? McadDecalType.BottomCooper : McadDecalType.TopCooper;
                var bottomDecalType =
                    isSolderDecal ? McadDecalType.BottomSilk : McadDecalType.TopSilk;

                string oldImage;
                int index;

                // The cache is consulted only when the document has no decal of this type. The new
                // index is one past the old one, so an old index of 2 gives a file ending in
                // _3.png and the new name differs from the old image's name.
                if (modelDoc.TryGetDecalInfo(topDecalType, out index, out oldImage, out _) ||
                    copperCollaborationDecalsCache.TryGetValue(topDecalType.ToDecalName(), out index))
                {
                    newTopDecalIndex = index + 1;

                    log.Debug($"Old top decal image of type {topDecalType} found, new top decal index = {newTopDecalIndex}");
                }
                else
                {
                    log.Debug($"Could not find top decal image of type {topDecalType}, new top decal index = {newTopDecalIndex}");
                }

                if (modelDoc.TryGetDecalInfo(bottomDecalType, out index, out oldImage, out _) ||
                    copperCollaborationDecalsCache.TryGetValue(bottomDecalType.ToDecalName(), out index))
                {
                    newBottomDecalIndex = index + 1;

                    log.Debug($"Old bottom decal image of type {bottomDecalType} found, new bottom decal index = {newBottomDecalIndex}");
                }
                else
                {
                    log.Debug($"Could not find bottom decal of type {bottomDecalType} image, new bottom decal index = {newBottomDecalIndex}");
                }

                // RemoveDecal looks up each old image through TryGetDecalInfo, so it must run
                // before DeleteAllDecals below removes the decals that hold those names.
                RemoveDecal(modelDoc, topDecalType);
                RemoveDecal(modelDoc, bottomDecalType);

                // Delete potential other used decals.
                modelDocExtension.DeleteAllDecals();

                // The flex flag is set only for RF20 models from ECAD with a flex region; a null
                // region gives false.
                var isDecalForFlexRegion = isRF20ModelFromEcad && region?.IsFlex == true;

                var topData = layersData.Where(data => BoardCopperLayer.IsTopLayer(data.LayerId)).ToList();

                if (topData.Any())
                {
                    var topNewDecalName = Path.Combine(boardContext.BoardFolderPath,
                        GenerateDecalName(boardContext.ProjectAssemblyFileName, topDecalType, newTopDecalIndex, region?.Name));
                    log.Debug("New top decal image path is " + topNewDecalName);

                    // A null region passes a null shape, which makes CombineImages merge full-size
                    // images without region placement.
                    CombineImages(topData, topNewDecalName, baseFillColor, region?.Shape);

                    ApplyLayerDecalModel(modelDoc, topNewDecalName, topDecalType, isDecalForFlexRegion);

                    // The duplicate check keeps each path in the returned list once.
                    if (!usedImages.Contains(topNewDecalName))
                    {
                        usedImages.Add(topNewDecalName);
                    }
                }

                var bottomData = layersData.Where(data => BoardCopperLayer.IsBottomLayer(data.LayerId)).ToList();

                if (bottomData.Any())
                {
                    var bottomNewDecalName = Path.Combine(boardContext.BoardFolderPath,
                        GenerateDecalName(boardContext.ProjectAssemblyFileName, bottomDecalType, newBottomDecalIndex, region?.Name));
                    log.Debug("New bottom decal image path is " + bottomNewDecalName);

                    CombineImages(bottomData, bottomNewDecalName, baseFillColor, region?.Shape);

                    ApplyLayerDecalModel(modelDoc, bottomNewDecalName, bottomDecalType, isDecalForFlexRegion);

                    if (!usedImages.Contains(bottomNewDecalName))
                    {
                        usedImages.Add(bottomNewDecalName);
                    }
                }

                // Both sides are rebuilt together. This method does not save;
                // RestoreExistingDecalsRf20 does.
                modelDocExtension.Rebuild((int)swRebuildOptions_e.swRebuildAll);

                return usedImages;
            }
        }

        /// <summary>
        /// Deletes only the image file behind an existing decal of the given type; the decal itself
        /// stays on the model. It returns silently when there is no such decal or the file is gone,
        /// and a failed delete is logged as a warning instead of thrown.
        /// </summary>
        private void RemoveDecal(ModelDoc2 outlineDoc, McadDecalType decalType)
        {
            using (var log = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                if (!outlineDoc.TryGetDecalInfo(decalType, out _, out var oldImageName, out _))
                {
                    return;
                }

                var oldImageFileName = Path.Combine(boardContext.BoardFolderPath, oldImageName);

                if (!File.Exists(oldImageFileName))
                {
                    return;
                }

                log.Debug("Remove old decal image " + oldImageFileName);

                try
                {
                    File.Delete(oldImageFileName);
                }
                catch (Exception ex)
                {
                    MechatronicAddin.ErrorHandlingService.Logger.Warn(
                        $"Failed to delete decal image {oldImageFileName}, reason: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Merges the layer images of one side into a single PNG. Each layer SVG is converted to
        /// PNG, the images are combined in layer order, and the intermediate PNGs are deleted. An
        /// empty list does nothing.
        /// </summary>
        private void CombineImages(List<LayerPngData> imageDataList, string resultImageFileName, Color baseFillColor, ComplexShape shape = null)
        {
            using (var log = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                if (!imageDataList.Any())
                {
                    return;
                }

                // Layers are sorted by LayerId. If the first silkscreen layer then sits before the
                // first solder layer, the two swap places. For example, silkscreen at position 0
                // and solder at position 2 end up reversed, so silkscreen follows solder in the
                // list.
                var orderedImageDataList = imageDataList.OrderBy(data => data.LayerId).ToList();

                var silkscreenLayerIndex = orderedImageDataList.FindIndex(data => BoardCopperLayer.IsSilkscreen(data.LayerId));
                var solderLayerIndex = orderedImageDataList.FindIndex(data => BoardCopperLayer.IsSolder(data.LayerId));

                if (silkscreenLayerIndex != -1 && solderLayerIndex != -1 && silkscreenLayerIndex < solderLayerIndex)
                {
                    orderedImageDataList.Swap(silkscreenLayerIndex, solderLayerIndex);
                }

                var layerImages = new List<string>();

                foreach (var imageData in orderedImageDataList)
                {
                    var imageFilePath = Path.Combine(boardContext.BoardFolderPath,
                        GetCopperLayerModelFileName(imageData.ModelData, ".png"));

                    log.Trace("Creating layer png: source - " + imageData.ModelData.ModelFilePath + ", result image - " +
                              imageFilePath);

                    // convertIfAlreadyExist is false, so an existing PNG at that path is reused
                    // rather than regenerated.
                    SVGModelFactory.ConvertLayerModelSvgToPng(imageData.ModelData, imageData.Layer, imageFilePath, convertIfAlreadyExist: false,
                        errorHandlingService: errorHandlingService);

                    layerImages.Add(imageFilePath);
                }

                // An older result file is deleted before the new one is written.
                if (File.Exists(resultImageFileName))
                {
                    File.Delete(resultImageFileName);
                }

                log.Debug(
                    $"Combining decal images in result image {resultImageFileName}, base color: A = {baseFillColor.A}, R = {baseFillColor.R}, G = {baseFillColor.G}, B = {baseFillColor.B}");

                // Without a region shape the images are combined at full size; with a shape they
                // are placed inside the region's area of the board.
                if (shape == null)
                {
                    ImagingUtils.CombineImages(layerImages, baseFillColor, resultImageFileName, errorHandlingService);
                }
                else
                {
                    // The start position for rigid-flex comes from the first layer bitmap, the
                    // whole-board outline box and the region box.
                    var boardBoundingBox = boardGeometryService.GetShapeBoundingBox2(boardContext.BoardData.BoardOutline);
                    var bounding_box = boardGeometryService.GetShapeBoundingBox2(shape);
                    var imagefirst = layerImages.FirstOrDefault();
                    // If the first layer PNG is missing, the method warns and returns. No result
                    // is written and the intermediate PNGs are not deleted.
                    if (!File.Exists(imagefirst))
                    {
                        errorHandlingService.Logger.Warn("File does not exists: " + imagefirst);
                        return;
                    }
                    var baseBitmap = new Bitmap(imagefirst);
                    var startDecalsPosition =
                        ImagingUtils.GetStartDecalsPositionForRigidFlex(baseBitmap, boardBoundingBox, bounding_box);

                    // boardImageSizeInPx takes the region width (X) and boardImageSizeInMm takes
                    // the height (Y), each divided by 10000 with integer division. A region of
                    // 500000 by 300000 gives a 50 by 30 rectangle, and 123456 truncates to 12.
                    var boardImageSizeInMm = (bounding_box.Size.Y / 10000);
                    var boardImageSizeInPx = (bounding_box.Size.X / 10000);
                    var sourceObjectDimensions =
                        new Rectangle(
                            0,
                            0,
                            boardImageSizeInPx,
                            boardImageSizeInMm);

                    // The destination has the same size as the source rectangle but is offset by
                    // the computed start position; the source starts at the origin.
                    var drawLocation = new Rectangle(
                        startDecalsPosition.X,
                        startDecalsPosition.Y,
                        boardImageSizeInPx,
                        boardImageSizeInMm);

                    // The region box replaces the shared boardOutlineBBox that later decal
                    // placement reads.
                    boardOutlineBBox = bounding_box;
                    ImagingUtils.CombineImages(layerImages, baseFillColor, resultImageFileName, drawLocation, sourceObjectDimensions, errorHandlingService);

                    baseBitmap.Dispose();
                }

                // Intermediate layer PNGs are deleted after merging; a failed delete only logs a
                // warning.
                foreach (var layerImage in layerImages)
                {
                    try
                    {
                        File.Delete(layerImage);
                    }
                    catch (Exception ex)
                    {
                        errorHandlingService.Logger.Warn(
                            $"Failed to delete decal image {layerImage}, exception thrown {ex.GetType()}: {ex.Message}");
                    }
                }
            }
        }

        /// <summary>
        /// For project "Board", region "R1" and index 3, the result is "Board_R1_" plus the decal
        /// type's name plus "_3.png". A null or empty region name drops the region segment, which
        /// covers callers passing region?.Name.
        /// </summary>
        private string GenerateDecalName(string projectName, McadDecalType decalType, int index, string regionName = "")
        {
            if (!string.IsNullOrEmpty(regionName))
            {
                return $"{projectName}_{regionName}_{decalType.ToDecalName()}_{index}{".png"}";
            }

            return $"{projectName}_{decalType.ToDecalName()}_{index}{".png"}";
        }

        /// <summary>
        /// Lazy iterator: each part is checked or imported only when the caller enumerates to it,
        /// and the logging scope lasts until enumeration ends. The path is yielded for existing
        /// parts as well as new ones; a model whose import returns null is skipped and not yielded.
        /// </summary>
        private IEnumerable<string> AddCopperLayerParts(BoardCopperLayer layer)
        {
            using (var log = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                foreach (var layerModel in layer.Models.Where(data => !data.IsDecalModel()))
                {
                    var layerModelPath = Path.Combine(boardContext.PartsFolderPath,
                        GetCopperLayerModelFileName(layerModel, ".sldprt"));

                    // Any session document with this file name is closed first, so the file can be
                    // read and, if needed, overwritten.
                    if (File.Exists(layerModelPath))
                    {
                        SwHostingService.SwHostApp.CloseDoc(Path.GetFileName(layerModelPath));
                    }

                    var isLayerPartExistAndContainsFeatures = File.Exists(layerModelPath);

                    if (isLayerPartExistAndContainsFeatures)
                    {
                        using (var document =
                               SolidDocManager.DMApp.GetDocument(layerModelPath, true, false))
                        {
                            var properties = document.GetProperties(false);
                            // An existing file with no custom properties is treated as empty and
                            // reimported. Parts saved by this method always carry the "Mechatronic
                            // Part Type" property set below, so they pass this check.
                            if (properties.Length < 1) //GetProperties works for SLDPRT
                            {
                                isLayerPartExistAndContainsFeatures = false;
                            }
                        }
                    }

                    if (!isLayerPartExistAndContainsFeatures)
                    {
                        log.Trace("Importing 3d Model: " + layerModelPath);

                        var layerModelComponent = SwParts.Import3dModelIntoPart(
                            layerModel,
                            layerModelPath,
                            swSaveAsmAsPartOptions_e.swSaveAsmAsPart_ExteriorComponents,
                            null,
                            0,
                            false,
                            null);
                        if (layerModelComponent == null)
                        {
                            continue;
                        }

                        var layerModelComponentModelDoc = (ModelDoc2)layerModelComponent;
                        SwDocumentService.SetDocumentCustomProperty(layerModelComponentModelDoc,
                            "Mechatronic Part Type", "CopperLayer");

                        // Read-only is cleared so the SaveAs can overwrite the file at the part
                        // path.
                        layerModelComponentModelDoc.SetReadOnlyState(false);
                        layerModelComponentModelDoc.SaveAs(layerModelPath);
                    }

                    yield return layerModelPath;
                }
            }
        }

        /// <summary>
        /// Deletes an old copper layer's components from the root assembly when its first model was
        /// removed as a Board3dBodyModel or the layer was removed as a CopperLayer. Every layer
        /// with models is also removed when the outline thickness or silkscreen changed. Layers
        /// without models are skipped.
        /// </summary>
        private void RemoveCopperParametricLayers(List<BoardCopperLayer> oldCopperLayers, ModelDoc2 rootAssembly,
            string mainAsmTitle)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                foreach (var layer in oldCopperLayers)
                {
                    var layerModel = layer.Models.FirstOrDefault();

                    if (layerModel == null)
                        continue;

                    // && binds tighter than ||, so either the model/Board3dBodyModel pair or the
                    // layer/CopperLayer pair matches.
                    var removedLayerModelBodyChange = removedObjects.FirstOrDefault(x =>
                        x.ObjectDesignator == layerModel.ModelDisplayName &&
                        x.ObjectType == DataChangeObjectType.Board3dBodyModel ||
                        x.ObjectDesignator == layer.Name &&
                        x.ObjectType == DataChangeObjectType.CopperLayer);

                    if (removedLayerModelBodyChange == null && !changeBoardOutlineThickness &&
                        !IsSilkscreenChanged())
                        continue;

                    var boardLayerComponentsCollection =
                        boardContext.Assembly.GetCopperLayerComponents(CopperLayerUtils.GetUiFriendlyName(layer));

                    foreach (var boardLayerComponent in boardLayerComponentsCollection)
                    {
                        var boardLayerComponentModelDoc = (ModelDoc2)boardLayerComponent.GetModelDoc2();

                        // Each component's document is saved and its path is read before deletion,
                        // because the path is needed afterwards to close it.
                        boardLayerComponentModelDoc.Save2(true);
                        var layerModelPath = boardLayerComponentModelDoc.GetPathName();

                        var partName = $"{boardLayerComponent.Name}@{mainAsmTitle}";

                        // Components are selected by "name@assembly title" and deleted together
                        // with absorbed features and children.
                        if (rootAssembly.Extension.SelectByID2(partName, "COMPONENT", 0, 0, 0, false, 0, null, 0))
                        {
                            rootAssembly.Extension.DeleteSelection2((int)swDeleteSelectionOptions_e.swDelete_Absorbed |
                                                                    (int)swDeleteSelectionOptions_e.swDelete_Children);
                        }

                        SwHostingService.SwHostApp.CloseDoc(layerModelPath);

                        progressData?.IncProgress();
                    }
                }
            }
        }

        /// <summary>
        /// True when the layer was added as a CopperLayer, or when a non-empty model name was added
        /// as a Board3dBodyModel.
        /// </summary>
        private bool IsExistAddCopperChangeItemForLayer(string copperLayerName, string layerModelDisplayName)
        {
            var isLayerChanged = addedObjects.FirstOrDefault(x =>
                x.ObjectDesignator == copperLayerName &&
                x.ObjectType == DataChangeObjectType.CopperLayer) != null;

            if (isLayerChanged)
            {
                return true;
            }

            var isLayerModelChanged = !string.IsNullOrEmpty(layerModelDisplayName) &&
                                      addedObjects.FirstOrDefault(x =>
                                          x.ObjectDesignator == layerModelDisplayName &&
                                          x.ObjectType == DataChangeObjectType.Board3dBodyModel) != null;

            return isLayerModelChanged;
        }


        /// <summary>
        /// Reuses a sub-assembly already open in the session after deleting all its "Reference"
        /// features and saving silently. Otherwise it creates a new assembly and saves it under the
        /// given name. Creation or save failure throws InformationMessageException.
        /// </summary>
        private AssemblyDoc RetrieveSubAssembly(string asmFileName)
        {
            var subAsm = (AssemblyDoc)SwHostingService.FindDocumentInSessionDocuments(asmFileName);
            if (subAsm != null)
            {
                // The document is taken by name from the host, or opened if the host has no entry
                // under that name.
                var assemblyDoc = SwHostingService.SwHostApp.DocumentByName(asmFileName)?.UnsafeObject ??
                                  (ModelDoc2)SwHostingService.SwHostApp.OpenDoc(asmFileName, 1, 1, "");

                assemblyDoc.ClearSelection2(true);

                var features = assemblyDoc.GetDocumentFeatures().Where(x => x.GetTypeName2() == "Reference");

                assemblyDoc.ClearSelection2(true);

                foreach (var feature in features)
                {
                    // Select2 with true appends to the selection, so all reference features are
                    // removed in one delete call.
                    feature.Select2(true, -1);
                }

                assemblyDoc.Extension.DeleteSelection2((int)swDeleteSelectionOptions_e.swDelete_Absorbed |
                                                       (int)swDeleteSelectionOptions_e.swDelete_Children);

                var errors = 0;
                var warnings = 0;
                assemblyDoc.Save3((int)(swSaveAsOptions_e.swSaveAsOptions_Silent),
                    ref errors,
                    ref warnings);

                // The session document found at the start is returned, not the ModelDoc2 used for
                // cleanup.
                return subAsm;
            }

            subAsm = CreateAssembly();
            if (subAsm == null)
            {
                throw new InformationMessageException("Can't create subassembly with name: " + asmFileName);
            }

            if (!((ModelDoc2)subAsm).SaveAs(asmFileName))
            {
                throw new InformationMessageException("Can't save subassembly with name: " + asmFileName);
            }

            return subAsm;
        }

        /// <summary>
        /// Reuses a part already open in the session. It is activated, its feature tree is enabled,
        /// and its "Extrusion" features and all decals are removed before a silent save. Otherwise
        /// a new part is created and saved under the given name; failures throw
        /// InformationMessageException.
        /// </summary>
        private PartDoc RetrievePart(string partFileName)
        {
            var ret = (PartDoc)SwHostingService.FindDocumentInSessionDocuments(partFileName);
            if (ret != null)
            {
                var partDoc = SwHostingService.SwHostApp.DocumentByName(partFileName)?.UnsafeObject ??
                              (ModelDoc2)SwHostingService.SwHostApp.OpenDoc(partFileName, 1, 1, "");

                SwHostingService.SwHostApp.ActivateDoc(partFileName);
                partDoc.FeatureManager.EnableFeatureTreeWindow = true;
                partDoc.FeatureManager.EnableFeatureTree = true;

                var features = partDoc.GetDocumentFeatures().Where(x => x.GetTypeName2() == "Extrusion");

                partDoc.ClearSelection2(true);

                foreach (var feature in features)
                {
                    // Top and bottom face attributes are stripped from each extrusion before it is
                    // selected for deletion.
                    feature.DeleteTopBottomFaceAttributesFromFeature();
                    feature.Select2(true, -1);
                }

                partDoc.Extension.DeleteSelection2((int)swDeleteSelectionOptions_e.swDelete_Absorbed |
                                                   (int)swDeleteSelectionOptions_e.swDelete_Children);

                partDoc.Extension?.DeleteAllDecals();

                int errors = 0;
                int warnings = 0;
                partDoc.Save3((int)swSaveAsOptions_e.swSaveAsOptions_Silent, ref errors, ref warnings);
            }
            else
            {
                ret = CreatePart();
                if (ret == null)
                {
                    throw new InformationMessageException("Can't create sub part");
                }

                if (!((ModelDoc2)ret).SaveAs(partFileName))
                {
                    throw new InformationMessageException("Can't create sub part with name: " + partFileName);
                }
            }

            return ret;
        }
    }
}
