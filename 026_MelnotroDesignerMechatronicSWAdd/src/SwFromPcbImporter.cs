/*
 * Builds and tears down the per-region SolidWorks structure of a multi-region (RF20) board. For
 * each board region it creates a part extruded from the region shape to the region's layer
 * thickness. Rigid region parts go into a per-region sub-assembly that is added to the board
 * assembly once. Flex region parts are converted to sheet metal and added straight to the board
 * assembly. Teardown suppresses bends, clears part items and deletes the components, saving each
 * region's copper layer storage property by region name in a dictionary that the create methods
 * accept to write it back. The boardContext field and the optional progressData counter are shared
 * by these methods.
 */
using System;
using static Melnotro.Designer.Mechatronic.Contracts.Design.Board.MultiRegionUtils;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SWAddIn;

internal partial class SwFromPcbImporter
{
    /// <summary>
    /// Container-injected services are the [Import] fields; the others are set elsewhere in this
    /// partial class.
    /// </summary>
    private readonly ServerSettingsLazyCache serverSettingsCache;

    private readonly bool isRF20ModelFromEcad;

    [Import]
    private IDesignShapeService designShapeService;

    [Import]
    private ISwHostingService hostingService;

    private bool isMultiRegion;
    private List<DesignChangeItem> boardOutlineChangeItems;

    private SwBoardContext boardContext;

    [Import]
    private ISwSettingselneTra settingselneTra;

    [Import]
    private ISwBoardDesignService designService;

    [Import]
    private IBoardGeometryService boardGeometryService;

    [Import]
    private IErrorHandlingService errorHandlingService;

    [Import]
    private IDesignChangeDetectionService designChangeDetectionService;

    [Import]
    private IAnalyticselneTra analyticselneTra;

    [Import]
    private IMeasurementUnitselneTra measurementUnitselneTra;

    [Import]
    private ISketchSmartModificationService sketchSmartModificationService;

    private bool changeBoardOutlineThickness;
    /// <summary>
    /// Optional: every use goes through ?. so a null value just skips progress steps.
    /// </summary>
    private UiProgressData progressData;
    private BoardRect boardOutlineBBox;
    private List<RegionObjectInfo> regionObjects;
    private SerializedSwComponentsStorage serializedComponentsStorage;
    private ProcessType processType;
    private bool wasMultiregional;
    private bool nowMultiregional;
    private bool forceBoardCoreThicknessUpdate;

    /// <summary>
    /// Creates one region part, adds it to subAssembly and returns its description, or null if the
    /// part cannot be retrieved or added. asmFileName is non-empty only when subAssembly already
    /// exists and must be activated before components can be added.
    /// </summary>
    private RegionObjectInfo CreateRegion(SwBoardContext boardContext,
        AssemblyDoc subAssembly,
        BoardRegion region, bool isFlex,
        IErrorHandlingService errorHandlingService,
        string asmFileName = "")
    {
        var prefix = isFlex
            ? DesignConstants.RF20FlexPartFilePrefix
            : DesignConstants.RF20RigidPartFilePrefix;
        // Example: region "R1" in project "Board" gives BoardFolderPath\ + prefix + "R1_Board" +
        // part extension, so names are unique per region and project.
        var fileName = boardContext.BoardFolderPath + @"\" + prefix + region.Name + @"_" +
                       boardContext.ProjectAssemblyFileName +
                       DesignConstants.PartFileNameExtension;
        var partObject = RetrievePart(fileName);
        if (partObject == null)
        {
            errorHandlingService.LogError(string.Format(LocalizedStrings.MessageUnableToCreatePart, region.Name));
            return null;
        }

        ModelDoc2 partDoc = partObject as ModelDoc2;
        // The region name stored here is the same custom property CreateRegionRF20 sets on rigid
        // sub-assemblies.
        SwDocumentService.SetDocumentCustomProperty(partDoc, "Region Components Assembly", region.Name);

        //create extrusion
        Feature extrusion = SwParts.AddExtrusionToPart(partDoc, region.Shape, 0,
            region.RegionLayerZTop - region.RegionLayerZBottom, out var outlineSketch);

        // Tags the outline sketch with the multi-region board outline attribute in all
        // configurations, so it can be found again by that attribute.
        if (outlineSketch != null)
        {
            SwHostingService.RegisteredAttributes.MultiRegionBoardOutlineSketchFeatureAttributeDef
                .UnsafeObject.CreateInstance5(partDoc, outlineSketch,
                    "MultiRegionBoardOutline", 0,
                    (int)swInConfigurationOpts_e.swAllConfiguration);
        }

        // A missing extrusion is only logged; the part is still added to the assembly and
        // returned, with a null Extrusion.
        if (extrusion != null)
        {
            MarkTopBottomFaces(partDoc, extrusion, true);
        }
        else
        {
            errorHandlingService.LogError(string.Format(LocalizedStrings.MessageUnableToBuildRFExtrusion, region.Name));
        }

        // Flex parts get sheet metal material values; rigid parts get values built from the region
        // colour and fixed numbers.
        partObject.MaterialPropertyValues =
            isFlex
                ? SwMaterialUtil.GetSheetMetalMaterial(region.Color)
                : SwMaterialUtil.MaterialPropertyValuesToArray(region.Color, 1, 1, 0.01,
                    0.01, 0, 0);

        // Adding the component runs inside SwFeatureManagerEnabler, the same wrapper
        // CreateRigidFlexAssembly uses around its AddComponent5 call.
        using (new SwFeatureManagerEnabler(partDoc))
        {
            if (!string.IsNullOrEmpty(asmFileName))
            {
                SwHostingService.SwHostApp.ActivateDocSilent(asmFileName);
            }

            var comp = subAssembly.AddComponent5(fileName, (int)swAddComponentConfigOptions_e.swAddComponentConfigOptions_CurrentSelectedConfig,
                "", false, "", 0, 0, 0);
            if (comp == null)
            {
                ModelDoc2 subAsmDoc = subAssembly as ModelDoc2;
                errorHandlingService.LogError(string.Format(LocalizedStrings.MessageCantAddComponentPartToAssembly, region.Name, subAsmDoc.GetTitle()));
                return null;
            }
                
            // The identity transform places the part at the assembly origin, which works because
            // the region geometry already holds board coordinates.
            comp.Transform2 = SwTransform.EmptyMathTransform;
            SwHostingService.SwHostApp.CloseDoc(fileName);

            progressData?.IncProgress();

            int longstatus = 0, longwarnings = 0;
            partDoc.Save3(1, ref longstatus, ref longwarnings);

            //convert to sheet metal
            RegionObjectInfo regionInfo = new RegionObjectInfo
            {
                RegionPart = partDoc, BoardRegion = region, Extrusion = extrusion,
                RegionContour = RigidFlexDocFeatures.GetSketchRegionContour((GeometricShape)region.Shape)
            };
            // Only flex regions become sheet metal; rigid regions keep the plain extrusion.
            if (isFlex)
            {
                RegionsImporter.ConvertToSheetMetal(partDoc, regionInfo); 
            }

            // Attributes are set after any sheet metal conversion, so they are applied to the part
            // in its final form.
            RegionsImporter.SetAttributesForRegionObject(partDoc, regionInfo);

            return regionInfo;
        }
    }

    /// <summary>
    /// Used to create a base assembly for RF2.0 designs
    /// </summary>
    /// <param name="baseAssemblyDoc">the active Solidworks document</param>
    /// <param name="asmFileName">the path and name of the new assembly file</param>
    private void CreateRigidFlexAssembly(AssemblyDoc baseAssemblyDoc, string asmFileName, ModelDoc2 assemblyDoc)
    {
        using (new SwFeatureManagerEnabler(assemblyDoc))
        {
            int status = 0, warnings = 0;
            // Saves the new sub-assembly to disk before AddComponent5 references it by file name.
            assemblyDoc.Save3(1, ref status, ref warnings);

            var comp = baseAssemblyDoc.AddComponent5(asmFileName,
                (int)swAddComponentConfigOptions_e.swAddComponentConfigOptions_CurrentSelectedConfig,
                "", false, "", 0, 0, 0);

            if (comp == null)
            {
                ModelDoc2 baseAsmDoc = baseAssemblyDoc as ModelDoc2;
                errorHandlingService.LogError(string.Format(LocalizedStrings.MessageCantAddComponentPartToAssembly, asmFileName, baseAsmDoc.GetTitle()));
                return;
            }

            // The new component is selected and moved to the origin, as region parts are in
            // CreateRegion.
            comp.Select4(false, null, false);
            comp.Transform2 = SwTransform.EmptyMathTransform;
        }
    }

    /// <summary>
    /// Replaces every incoming cutout, hole and board area change with one AttributeValue change
    /// per such object now in BoardData, so all of them are reprocessed whether or not they
    /// changed. Example: 4 incoming changes (1 hole, 3 others) with 2 holes and 1 cutout on the
    /// board give 3 kept + 1 cutout + 2 holes = 6 items. Board areas carry no associated component
    /// designator.
    /// </summary>
    private IEnumerable<DesignChangeItem> ReAddBoardObjectChanges(IEnumerable<DesignChangeItem> changes)
    {
        List<DesignChangeItem> updateItems =
            changes.Where(c => c.ObjectType != DataChangeObjectType.Cutout &&
                               c.ObjectType != DataChangeObjectType.Hole &&
                               c.ObjectType != DataChangeObjectType.BoardArea).ToList();
        updateItems.AddRange(boardContext.BoardData.Cutouts.Select(cutout => new DesignChangeItem
        {
            ObjectDesignator = cutout.Designator,
            ObjectType = DataChangeObjectType.Cutout,
            BoardObject = cutout,
            ChangeType = DataChangeType.AttributeValue,
            AssociatedComponentDesignator = cutout.AssociatedComponentDesignator,
        }));
        updateItems.AddRange(boardContext.BoardData.Holes.Select(hole => new DesignChangeItem
        {
            ObjectDesignator = hole.Designator,
            ObjectType = DataChangeObjectType.Hole,
            BoardObject = hole,
            ChangeType = DataChangeType.AttributeValue,
            AssociatedComponentDesignator = hole.AssociatedComponentDesignator,
        }));

        updateItems.AddRange(boardContext.BoardData.BoardAreas.Select(boardArea => new DesignChangeItem
        {
            ObjectDesignator = boardArea.Designator,
            ObjectType = DataChangeObjectType.BoardArea,
            BoardObject = boardArea,
            ChangeType = DataChangeType.AttributeValue,
        }));
        return updateItems;
    }

    /// <summary>
    /// Saves the part's copper layer storage property under the region name before the part's items
    /// are cleared; an empty or missing value leaves the dictionary unchanged, and a repeated name
    /// overwrites the earlier entry.
    /// </summary>
    public void ClearRF20Items(string name, Component2 component, Dictionary<string, string> copperLayersByRegion)
    {
        var copperLayerDM = SwDocumentService.GetDocumentCustomProperty(component.GetModelDoc2() as ModelDoc2,
            "Mechatronic CopperLayer Storage");
        if (!string.IsNullOrEmpty(copperLayerDM))
        {
            copperLayersByRegion[name] = copperLayerDM;
        }

        RigidFlexHelper.ClearMultiRegionBoardPartItems(component.IGetModelDoc() as PartDoc, true);
    }

    /// <summary>
    /// Deletes a region component from the current assembly, together with its rigid sub-assembly
    /// when the region has one. The part is saved first, and in every case its document is closed
    /// and progress advanced.
    /// </summary>
    public void RemoveRF20Region(string name, Component2 comp)
    {
        SwComponents.EnsureComponentResolved(comp, true);
        ModelDoc2 multiRegionModelDoc = hostingService.GetCurrentAssembly() as ModelDoc2;
        string assemblyFileName = Path.GetFileNameWithoutExtension(multiRegionModelDoc.GetTitle());
        ModelDoc2 doc = (ModelDoc2)comp.GetModelDoc2();
        doc.Save2(true);
        var fileName = doc.GetPathName();
        try
        {
            var keys = boardContext.MultiRegionContext.RigidAssemblies20.Keys;
            string selectionString;
            // Regions without a rigid sub-assembly are flex parts placed directly in the top
            // assembly, so a one-level "component@assembly" path selects them.
            if (!keys.Contains(name))
            {
                selectionString = comp.Name + "@" + assemblyFileName;
            }
            else
            {
                // Rigid parts are nested, so the path goes through the sub-assembly instance:
                // "sub@top/part@" + rigid prefix + name + "_" + project.
                selectionString = boardContext.MultiRegionContext.RigidAssemblies20[name].Name2 + "@" + assemblyFileName + "/"
                    + comp.Name + "@" + DesignConstants.RF20RigidAssemblyFilePrefix + name + "_" +
                    boardContext.ProjectAssemblyFileName;
            }
            // A failed selection is skipped silently; only a failed delete of a selected component
            // logs a warning.
            if (multiRegionModelDoc.Extension.SelectByID2(selectionString, "COMPONENT", 0, 0, 0,
                    false, 0, null, (int)swSelectOption_e.swSelectOptionDefault) &&
                !multiRegionModelDoc.Extension.DeleteSelection2((int)(swDeleteSelectionOptions_e.swDelete_Absorbed | swDeleteSelectionOptions_e.swDelete_Children)))
                MechatronicAddin.ErrorHandlingService.Logger.Warn("Can't remove region part: " + name);
            // After the part is gone, the region's rigid sub-assembly instance is deleted from the
            // top assembly as well.
            if (keys.Contains(name)
                && multiRegionModelDoc.Extension.SelectByID2(boardContext.MultiRegionContext.RigidAssemblies20[name].Name2 + @"@" + assemblyFileName,
                    "COMPONENT", 0, 0, 0, false, 0, null, (int)swSelectOption_e.swSelectOptionDefault)
                    && !multiRegionModelDoc.Extension.DeleteSelection2((int)(swDeleteSelectionOptions_e.swDelete_Absorbed | swDeleteSelectionOptions_e.swDelete_Children)))
                MechatronicAddin.ErrorHandlingService.Logger.Warn("Can't remove region assembly: " + name);
        }
        finally
        {
            SwHostingService.SwHostApp.CloseDoc(fileName);
            progressData?.IncProgress();
        }
    }

    /// <summary>
    /// Removes every region part and rigid sub-assembly from the board, filling
    /// copperLayersByRegion along the way. The steps run in a set order: bends are suppressed and
    /// rebuilt before sketches are un-derived, and all storages are read before any component is
    /// deleted.
    /// </summary>
    public void ClearRF20MultiRegionEntities(SwBoardContext boardContext,
        Dictionary<string, string> copperLayersByRegion)
    {
        var regions = boardContext.MultiRegionContext.RegionParts20;

        foreach (var region in regions)
        {
            var modelDoc = region.Value.IGetModelDoc();
            var bendFeatures = RigidFlexDocFeatures.GetBendFeatures(modelDoc);
            foreach (var feat in bendFeatures)
            {
                // Suppressing bend features and rebuilding each part flattens the sheet metal
                // before its sketch items are un-derived.
                feat.SetSuppression((int)swFeatureSuppressionAction_e.swSuppressFeature);
            }
            modelDoc.Rebuild((int)swRebuildOptions_e.swRebuildAll);
        }

        var currentAssembly = hostingService.GetCurrentAssembly() as ModelDoc2;
        // The assembly is rebuilt so it reflects the suppressed bends before UnDerivedSketchItems
        // runs.
        currentAssembly.Rebuild((int)swRebuildOptions_e.swRebuildAll);

        RigidFlexHelper.UnDerivedSketchItems(boardContext);

        foreach (var region in regions)
        {
            ClearRF20Items(region.Key, region.Value, copperLayersByRegion);
        }

        // Removal is a separate pass, so every region's items are cleared before any component is
        // deleted.
        foreach (var region in regions)
        {
            RemoveRF20Region(region.Key, region.Value);
        }

        // The RegionParts20 dictionary is emptied only after removal, because the removal loop
        // enumerates it.
        regions.Clear();
        boardContext.MultiRegionContext.SwBoardAssemblyRF20.HoleCollector.Reset(true);
    }

    /// <summary>
    /// Creates the part for one region, reusing or creating its rigid sub-assembly as needed, and
    /// writes back any saved copper layer storage for the region name. This method reads the
    /// boardContext field, not a parameter.
    /// </summary>
    public RegionObjectInfo CreateRegionRF20(BoardRegion boardRegion,
        Dictionary<string, string> copperLayerDmStorages)
    {
        var assemblyFileName = boardContext.ProjectAssemblyFileName;

        if (!boardRegion.IsFlex)
        {
            var subAsmName = boardContext.BoardFolderPath + @"\" + DesignConstants.RF20RigidAssemblyFilePrefix +
                             boardRegion.Name + "_" + assemblyFileName + DesignConstants.AssemblyFileNameExtension;
            var found = false;
            var postfix = "_" + boardContext.ProjectAssemblyFileName;
            // Recovers the region key from the sub-assembly file name: "<prefix>R1_Board" loses
            // the prefix (all occurrences), then the last "_Board", giving "R1".
            var current = Path.GetFileNameWithoutExtension(subAsmName).Replace(DesignConstants.RF20RigidAssemblyFilePrefix, string.Empty);
            var analyzeName = current.Remove(current.LastIndexOf(postfix), postfix.Length);
            AssemblyDoc subAssembly;
            // An existing rigid sub-assembly is reused, and its file name is passed so
            // CreateRegion activates it before adding the part.
            if (boardContext.MultiRegionContext.RigidAssemblies20.TryGetValue(analyzeName, out var component))
            {
                found = true;
                subAssembly = component.IGetModelDoc() as AssemblyDoc;
            }
            else
            {
                subAssembly = RetrieveSubAssembly(subAsmName);
            }
           
            SwDocumentService.SetDocumentCustomProperty(subAssembly as ModelDoc2, "Region Components Assembly", boardRegion.Name);
            if (subAssembly == null)
            {
                errorHandlingService.LogError(string.Format(
                    LocalizedStrings.MessageUnableToCreateRFAssembly, DesignConstants.RF20RigidPartFilePrefix + boardRegion.Name));
                return null;
            }

            RegionObjectInfo result = CreateRegion(boardContext, subAssembly, boardRegion, false, errorHandlingService,
                found ? subAsmName : string.Empty);
            // A new sub-assembly is added to the board assembly only after it holds the region
            // part.
            if (!found)
            {
                // add sub assembly with new components to base assembly
                CreateRigidFlexAssembly(boardContext.Assembly, subAsmName,
                    subAssembly as ModelDoc2);
            }

            // Stored copper layer data is restored only when the part exists and a non-empty value
            // is saved for the region name.
            if (result?.RegionPart != null && result.BoardRegion != null &&
                copperLayerDmStorages.TryGetValue(result.BoardRegion.Name, out var sdmStorage) && !string.IsNullOrEmpty(sdmStorage))
            {
                SwDocumentService.SetDocumentCustomProperty(result.RegionPart,
                    "Mechatronic CopperLayer Storage", sdmStorage);
            }

            // Closes the sub-assembly document once the region has been placed.
            SwHostingService.SwHostApp.CloseDoc(subAsmName);

            return result;
        }

        // Flex regions skip the sub-assembly step and are added to the board assembly without
        // document activation.
        var regionInfo = CreateRegion(boardContext, boardContext.Assembly, boardRegion, true, errorHandlingService);
        if (regionInfo?.RegionPart != null && regionInfo.BoardRegion != null &&
            copperLayerDmStorages.TryGetValue(regionInfo.BoardRegion.Name, out var sdmStorageValue) &&
            !string.IsNullOrEmpty(sdmStorageValue))
        {
            SwDocumentService.SetDocumentCustomProperty(regionInfo.RegionPart,
                "Mechatronic CopperLayer Storage", sdmStorageValue);
        }

        return regionInfo;
    }

    /// <summary>
    /// Creates parts for all regions in the flattened region tree order. Regions that fail are
    /// logged and left out, so the list can be shorter than the tree. The boardContext parameter
    /// supplies the tree, while CreateRegionRF20 reads the field of the same name.
    /// </summary>
    public List<RegionObjectInfo> CreateRf20BoardOutline(SwBoardContext boardContext,
        Dictionary<string, string> copperLayerDmStorages,
        IErrorHandlingService errorHandlingService)
    {
        List<RegionObjectInfo> result = new List<RegionObjectInfo>();
        foreach (RegionInfo region in boardContext.BoardData.GetFlattenRegionTree())
        {
            RegionObjectInfo regionPart = CreateRegionRF20(region.BoardRegion, copperLayerDmStorages);
            if (regionPart == null)
            {
                errorHandlingService.Logger.Error($"RF20 can't create region: {region.BoardRegion.Name}");
            }
            else
            {
                result.Add(regionPart);
            }
        }

        return result;
    }
}
