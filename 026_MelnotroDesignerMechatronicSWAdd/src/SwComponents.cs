/*
 * Turns the components of a SolidWorks board assembly into board component types and placed
 * instances, and keeps exported 3D bodies of those types up to date in a folder.
 * GetBoardComponents drives the flow: a first pass groups assembly components into types keyed by
 * a recognition ID, a type property or a file-based name, and a second pass builds one placed
 * BoardComponent per instance with a Z range trimmed or widened by layer thickness. After that
 * each type's body is exported, and enclosure bodies are appended for boards that are not
 * rigid-flex. Export3dBodyPart skips a new export when a .checksum file next to the export still
 * matches a fingerprint built from write time, size and file name. Board outline lookup, mate
 * creation, component removal and matrix-to-rotation helpers round out the work, all acting on the
 * SolidWorks documents passed in.
 */
using System;
using LogEntry = Melnotro.Designer.Mechatronic.Contracts.LogEntry;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Design.Board;
using Melnotro.Designer.Mechatronic.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Plugin.Common;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    /// <summary>
    /// Nearly everything here is static; an instance is only created inside MakeHash so that the
    /// composition container can fill the imported hashing service.
    /// </summary>
    internal class SwComponents
    {
        /// <summary>
        /// Suffix used by GenerateBoardOutlineName: an assembly titled "Main.SLDASM" yields the
        /// part name "Main_BOARD.sldprt", and GetBoardOutlineComponent then looks for instances
        /// whose names start with "Main_BOARD".
        /// </summary>
        public const string BoardOutlineName = "BOARD";
        /// <summary>
        /// IsCopperAssembly tests file names against this prefix and the legacy one with ordinal,
        /// case-sensitive matching; "Copper_Layer_" does not begin with "Layer_", so both checks
        /// are needed.
        /// </summary>
        public const string CopperAssemblyFilePrefix = "Layer_";
        public const string LegacyCopperAssemblyFilePrefix = "Copper_Layer_";
        /// <summary>
        /// The extension picked by useStep becomes part of the export file name and is stored in
        /// ModelFileExtension; SaveAs writes the format that the extension names.
        /// </summary>
        private const string FreeBodyExportExtension = ".x_t";
        private const string FreeBodyExportExtensionStep = ".stp";
        /// <summary>
        /// Filled only through SatisfyImportsOnce in MakeHash; on any instance created another way
        /// it stays null.
        /// </summary>
        [Import]
        private IHashingService hashingService;

        /// <summary>
        /// Adds a distance mate between the first reference plane of the component's part and the
        /// first reference plane of the board part, so the component keeps its current gap above
        /// the top face or below the bottom face. Both parts must already be loaded, because their
        /// model documents are read directly; if either has no reference plane the method returns
        /// without adding a mate and without reporting it.
        /// </summary>
        public static void ConstraintComponent(AssemblyDoc assembly, Component2 component, Component2 boardComponent,
            LinearAlgebra.Matricies.DoubleMatrix componentSwTransformation, BoardZRange mcadBoardZRange, IBoardGeometryService boardGeometryService)
        {
            ModelDoc2 modelDoc2 = (ModelDoc2)assembly;
            ModelDocExtension modelDocExtension = modelDoc2.Extension;

            int status = 0;
            // The board side decides both the measured gap and the mate alignment: on top the gap
            // is taken from ZTop upward, below the board from ZBottom downward. Example: ZTop
            // 0.0016 and a transform Z element of 0.0026 give a distance of 0.001.
            bool componentIsOnTop = boardGeometryService.IsTransformationOnTopOfBoard(componentSwTransformation, mcadBoardZRange);
            // Passed as the alignment argument of AddMate5, where 0 means aligned and 1
            // anti-aligned, so the mate for a bottom-side component is anti-aligned.
            int swOnOffSide = componentIsOnTop ? 0 : 1;
            double zDistance = componentIsOnTop
                ? componentSwTransformation[3, 2] - mcadBoardZRange.ZTop
                : mcadBoardZRange.ZBottom - componentSwTransformation[3, 2];
            // Abs keeps the mate distance non-negative when the transform Z lies on the other side
            // of the face it is measured from; the side is carried by the alignment argument, not
            // by the sign.
            double height = Math.Abs(zDistance);

            string assemblyTitle = Path.GetFileNameWithoutExtension(modelDoc2.GetTitle());
            var componentModelDoc = (ModelDoc2)component.GetModelDoc2();
            Feature componentZUpPlane = componentModelDoc.FindFirstRefPlane();
            var boardModelDoc = (ModelDoc2)boardComponent.GetModelDoc2();
            Feature boardZUpPlane = boardModelDoc.FindFirstRefPlane();

            if (componentZUpPlane == null || boardZUpPlane == null) return;

            // GetNameForSelection gives each plane's feature name, and the strings built below
            // take the form plane@instance@assembly, which SelectByID2 needs to pick a plane
            // inside a component from the top-level assembly.
            string bestComponentPathName = componentZUpPlane.GetNameForSelection(out _);
            string bestBoardPathName = boardZUpPlane.GetNameForSelection(out _);

            string component1Name = bestComponentPathName + "@" + component.Name2 + "@" + assemblyTitle;
            string component2Name = bestBoardPathName + "@" + boardComponent.Name2 + "@" + assemblyTitle;
            // Both selections append to the current selection with mark 1, and AddMate5 uses
            // whatever is selected, so the selection is cleared right after the mate so that it
            // does not carry into the next operation.
            modelDocExtension.SelectByID2(component1Name, "PLANE", 0.0, 0.0, 0.0, true, 1, null, 0);
            modelDocExtension.SelectByID2(component2Name, "PLANE", 0.0, 0.0, 0.0, true, 1, null, 0);

            // The distance and both of its limits are set to the same height; the returned status
            // is not examined.
            assembly.AddMate5((int)swMateType_e.swMateDISTANCE, swOnOffSide, true, height, height, height, 0, 0, 0, 0, 0, false, false, 0, out status);
            modelDoc2.ClearSelection2(true);
        }

        /// <summary>
        /// Looks only at the first MateGroup feature of the document and returns its first mate
        /// that has any entity whose referenced component's designator equals compRef; null means
        /// either no mate group or no such mate.
        /// </summary>
        private static Feature FineMateFeatureForComponentReference(ModelDoc2 model, string compRef)
        {
            Feature mateGroupFeature = model.GetDocumentFeatures().FirstOrDefault(f => "MateGroup" == f.GetTypeName());

            // bail if no mates found
            if (mateGroupFeature == null)
            {
                return null;
            }

            Feature foundMateFeature = mateGroupFeature.GetSubFeatures().FirstOrDefault(subFeat =>
            {
                var mateFeature = subFeat.GetSpecificFeature2() as Mate2;
                if (mateFeature == null)
                {
                    return false;
                }

                // Entity indices run from 0 to count - 1; null entities and entities without a
                // reference component are skipped rather than failing the search.
                foreach (var i in Enumerable.Range(0, mateFeature.GetMateEntityCount()))
                {
                    MateEntity2 mateEntity = mateFeature.MateEntity(i);
                    if (mateEntity?.ReferenceComponent != null && mateEntity.ReferenceComponent.GetDesignator() == compRef)
                    {
                        return true;
                    }
                }
                return false;
            });

            return foundMateFeature;
        }

        /// <summary>
        /// Returns the component's model document, loading it when needed. With force false the
        /// current, possibly null, document is returned as is; with force true a missing document
        /// is fully resolved and fetched again. The result can still be null if resolving does not
        /// produce a document, and a null component gives null.
        /// </summary>
        public static ModelDoc2 EnsureComponentResolved(Component2 component, bool force = true)
        {
            if (component == null) return null;

            ModelDoc2 partDoc = (ModelDoc2)component.GetModelDoc2();

            if (force == false) return partDoc;

            if (partDoc == null)
            {
                // Part windows are hidden while the component resolves so loading does not open
                // visible documents, and the finally block turns visibility back on even when
                // SetSuppression2 throws.
                SwHostingService.SwHostApp.DocumentVisible(false, (int)swDocumentTypes_e.swDocPART);
                try
                {
                    component.SetSuppression2((int)swComponentSuppressionState_e.swComponentFullyResolved);
                }
                finally
                {
                    SwHostingService.SwHostApp.DocumentVisible(true, (int)swDocumentTypes_e.swDocPART);
                }
                partDoc = (ModelDoc2)component.GetModelDoc2();
            }

            return partDoc;
        }

        #region Board outline

        /// <summary>
        /// Prefers a component flagged as the board outline. Failing that, it takes the first
        /// component whose instance name starts with the generated outline name and stamps that
        /// part with the "PCB Outline" custom property. Returns null when the assembly has no
        /// components or nothing matches.
        /// </summary>
        private static Component2 GetBoardOutlineComponent(AssemblyDoc assembly)
        {
            var components = assembly.GetComponents(true) as object[];
            Component2 pcbOutline = components?.OfType<Component2>().FirstOrDefault(c => c.GetIsBoardOutline());

            if (pcbOutline != null)
            {
                return pcbOutline;
            }

            if (assembly is not ModelDoc2 modelDoc2)
            {
                return null;
            }

            // For an assembly titled "Main.SLDASM" the prefix is "Main_BOARD", which matches
            // instance names such as "Main_BOARD-1".
            string boardNamePrefix = Path.GetFileNameWithoutExtension(GenerateBoardOutlineName(modelDoc2));

            if (string.IsNullOrEmpty(boardNamePrefix))
            {
                return null;
            }

            var comp = components?.OfType<Component2>().FirstOrDefault(c => c.Name2.StartsWith(boardNamePrefix));
            // The property is only written when the matched component has a loaded model document;
            // the component itself is returned either way.
            if (comp is Component2 component2 && component2.GetModelDoc2() is ModelDoc2 sldComponentDoc)
            {
                sldComponentDoc.SetDocumentCustomProperty("PCB Outline", bool.TrueString);
            }

            return comp;
        }

        /// <summary>
        /// True means an outline component exists, not that its part is usable: the part output is
        /// null when resolving fails or when the outline is not a part document, so callers must
        /// check it separately. Resolving may load the part as a side effect.
        /// </summary>
        public static bool TryFindBoardOutlinePart(AssemblyDoc assembly, out Component2 boardOutlineComponent, out PartDoc boardOutlinePart)
        {
            boardOutlinePart = null;
            boardOutlineComponent = GetBoardOutlineComponent(assembly);

            if (boardOutlineComponent == null)
            {
                return false;
            }
            boardOutlinePart = EnsureComponentResolved(boardOutlineComponent) as PartDoc;

            return true;
        }

        /// <summary>
        /// Appends to the caller's list every top-level component other than the board outline and
        /// copper layer assemblies. Nothing is added when the assembly has no components or when no
        /// board outline is found, and the list is not cleared first.
        /// </summary>
        public static void CollectAssemblyComponents(AssemblyDoc assembly, List<Component2> otherComponents)
        {
            object[] components = assembly.GetComponents(true) as object[];
            if (components == null)
            {
                return;
            }

            if (TryFindBoardOutlinePart(assembly, out var boardOutlineComponent, out _))
            {
                otherComponents.AddRange(components.Where(c => IsSelectableComponent(assembly, c, boardOutlineComponent)).Select(c => c as Component2));
            }
        }
        #endregion

        #region Components

        /// <summary>
        /// Builds one placed board instance for a SolidWorks component. Its Z extent starts from
        /// the region's or the whole board's extrusion range and is then adjusted by the outer
        /// layer thicknesses. The translation of the component transform is converted to PCB units
        /// before the geometry service applies both to the result. Type lookup and export are left
        /// to the caller.
        /// </summary>
        public static BoardComponent MakeBoardComponentFromSwComponent(
            SwAssemblyComponent boardRegionComponent,
            BoardComponentType componentType,
            SwBoardContext boardContext,
            IEnumerable<BoardCopperLayer> layers,
            BoardZRange singleRegionBoardExtrusionZRange,
            IErrorHandlingService errorHandlingService,
            ServerSettingsLazyCache serverSettingsCache,
            IBoardGeometryService boardGeometryService,
            bool enableCopperCollaboration)
        {
            ISwComponentProxy componentProxy = boardRegionComponent.Component;
            string componentName = componentProxy.Designator;
            // A component that does not take its 3D model from the library uses its own body; this
            // flag later decides which instance's body is exported for the type.
            bool isComponentUsesOwn3dModel = !componentProxy.GetIsUses3dModelFromAdLibrary();
            BodyTransformation compTransformInBoard = BodyTransformation
                .FromTransformationMatrix(componentProxy.Transformation)
                .ConvertTranslation(d => SwUnitConverter.SwToPcb(d));

            BoardZRange compExtrusionZRange = new BoardZRange();
            // Region components take their range from their region part: the RF20 region part
            // looked up by name, or the board outline part on other boards. If no RF20 region part
            // is found a warning is logged and the default range is used.
            if (!string.IsNullOrEmpty(boardRegionComponent.BoardRegionName))
            {
                ModelDoc2 regionPart = null;

                if (boardContext.MultiRegionContext.IsRF20Board)
                {
                    if (boardContext.MultiRegionContext.RegionParts20.TryGetValue(boardRegionComponent.BoardRegionName, out Component2 regionComponent))
                    {
                        regionPart = (regionComponent.GetModelDoc2() as ModelDoc2);
                    }
                    else
                    {
                        errorHandlingService.Logger.Warn($"Component {componentName} is fetched as related to {boardRegionComponent.BoardRegionName} region, but no region part with such name was found.");
                    }
                }
                else
                {
                    regionPart = boardContext.BoardOutlinePart as ModelDoc2;
                }

                if (regionPart != null)
                {
                    compExtrusionZRange = RigidFlexDocFeatures.GetBoardRegionExtrusionZRange(regionPart, boardRegionComponent.BoardRegionName);
                }
                // The region range is shifted so its bottom becomes zero, placing the component on
                // the board's Z scale; a region spanning bottom 2 to top 5 becomes 0 to 3.
                double regionBottom = compExtrusionZRange.ZBottom;
                compExtrusionZRange = compExtrusionZRange.Convert(d => d - regionBottom); // Translate component in region height [top, bottom] to board's Z
            }
            else
            {
                // Components without a region use the whole board extrusion range, converted from
                // SolidWorks to PCB units.
                compExtrusionZRange = singleRegionBoardExtrusionZRange.Convert(d => SwUnitConverter.SwToPcb(d));
            }

            // Without copper collaboration, or for region components, the range shrinks inward by
            // the solder layers; with copper collaboration it grows outward by the outer copper
            // layers. Each predicate reads as (side and kind match) || (platform ID below 1 and
            // name match), since && binds tighter than ||, and a missing layer counts as zero.
            // Example: range top 1600, bottom 0 with 20-thick solder layers becomes 1580 to 20;
            // with 35-thick copper layers it becomes 1635 to -35.
            if (!enableCopperCollaboration || !string.IsNullOrEmpty(boardRegionComponent.BoardRegionName))
            {
                int topSilkLayerThickness = layers.FirstOrDefault(l => l.IsTopLayer() && l.IsSolder() || l.PlatformLayerID < 1 && l.Name == "Top Solder")?.Thickness ?? 0;
                int bottomSilkLayerThickness = layers.FirstOrDefault(l => l.IsBottomLayer() && l.IsSolder() || l.PlatformLayerID < 1 && l.Name == "Bottom Solder")?.Thickness ?? 0;
                compExtrusionZRange = new BoardZRange(compExtrusionZRange.ZTop - topSilkLayerThickness, compExtrusionZRange.ZBottom + bottomSilkLayerThickness);
            }
            else
            {
                int topMetalLayerThickness = layers.FirstOrDefault(l => l.IsTopLayer() && l.IsTrueCopper() ||
                                                                        l.PlatformLayerID < 1 && l.Name == "Top Layer")?.Thickness ?? 0;
                int bottomMetalLayerThickness = layers.FirstOrDefault(l => l.IsBottomLayer() && l.IsTrueCopper() ||
                                                                           l.PlatformLayerID < 1 && l.Name == "Bottom Layer")?.Thickness ?? 0;
                compExtrusionZRange =
                    new BoardZRange(compExtrusionZRange.ZTop + topMetalLayerThickness, compExtrusionZRange.ZBottom -
                        bottomMetalLayerThickness);
            }

            // The instance Id joins the type Id with the designator extracted from the component
            // name; HasConstraints is true only when the component has a live instance with at
            // least one mate.
            var component = new BoardComponent
            {
                ComponentType = componentType,
                Designator = componentName,
                Id = componentType.Id + "_" + BoardVariants.ExtractDesignatorFromReference(componentName, true),
                IsMcadUsesOwn3dBody = isComponentUsesOwn3dModel,
                IsLocked = componentProxy.IsLocked,
                HasConstraints = componentProxy.Instance?.GetMates() is object[] mates && mates.Any(),
                BoardRegionName = boardRegionComponent.BoardRegionName
            };

            boardGeometryService.ConvertTransformAndApplyToComponent(component, compExtrusionZRange, compTransformInBoard);

            return component;
        }

        /// <summary>
        /// Keeps the outline part's current file name, or uses the generated outline name for a
        /// part that has no path yet, then closes the document after saving. Does nothing when the
        /// context holds no outline model document.
        /// </summary>
        public static void CloseOpenParts(SwBoardContext boardContext)
        {
            if (boardContext.BoardOutlinePart is not ModelDoc2 modelDoc)
            {
                return;
            }

            //Ensure part is saved as part in correct folder
            string path = modelDoc.GetPathName();
            string boardOutlineName = string.IsNullOrEmpty(path)
                ? GenerateBoardOutlineName((ModelDoc2)boardContext.Assembly)
                : Path.GetFileName(path);
            modelDoc.SaveAs(Path.Combine(boardContext.BoardFolderPath, boardOutlineName));

            SwHostingService.SwHostApp.CloseDoc(modelDoc.GetTitle());
        }

        /// <summary>
        /// Deletes every document-level custom property of the part except those whose names begin
        /// with "Mechatronic", compared case-insensitively, so properties written under that prefix
        /// survive.
        /// </summary>
        public static void ClearComponentTypeProperties(ModelDoc2 componentPartModelDoc)
        {
            CustomPropertyManager customPropertyManager = componentPartModelDoc.Extension[""];
            foreach (string propertyName in GetComponentTypePropertyNames(componentPartModelDoc))
            {
                customPropertyManager.Delete(propertyName);
            }
        }

        /// <summary>
        /// Returns the top-level components whose document property "Mechatronic Part Type" equals
        /// "CopperLayer" exactly, read through SolidDocManager rather than a loaded model; an empty
        /// array comes back when there is no assembly or it has no components.
        /// </summary>
        public static Component2[] GetCopperLayersSwComponents(SwBoardContext boardContext)
        {
            List<Component2> copperComponents = new List<Component2>();
            AssemblyDoc activeAssemblyDoc = boardContext.Assembly;
            if (activeAssemblyDoc == null)
            {
                return copperComponents.ToArray();
            }

            object[] smtComponents = activeAssemblyDoc.GetComponents(true) as object[];
            if (smtComponents == null)
            {
                return copperComponents.ToArray();
            }
            foreach (Component2 swComponent in smtComponents)
            {
                // The document handle is disposed at the end of each iteration, including
                // iterations that continue.
                using var swDocument = SolidSDK.SolidDocManager.DMApp.GetDocument(swComponent, true);
                string partIdentifier = swDocument.GetProperty("Mechatronic Part Type");
                if (partIdentifier != "CopperLayer")
                {
                    continue;
                }
                copperComponents.Add(swComponent);
            }
            return copperComponents.ToArray();
        }

        /// <summary>
        /// Collects the board component types in four steps. A first pass creates one type per
        /// distinct type ID and reads its model parameters, and a second pass builds the placed
        /// instances. A third step exports each type's own 3D body, and for boards that are not
        /// rigid-flex the enclosure bodies are added as further types. A failure on any component
        /// is rethrown as an InformationMessageException naming it, which aborts the whole
        /// collection.
        /// </summary>
        public static List<BoardComponentType> GetBoardComponents(SwBoardContext boardContext,
            IErrorHandlingService errorHandlingService, ServerSettingsLazyCache serverSettingsCache,
            IDesignChangesPolicy designChangesPolicy, IBoardGeometryService boardGeometryService,
            IDocumentService documentService, ISwSettingselneTra settingselneTra, SerializedSwComponentsStorage componentsStorage)
        {
            using var scopedLogger = new ScopesLogger(MechatronicAddin.ErrorHandlingService, false);

            List<BoardComponentType> componentTypes = new List<BoardComponentType>();
            // Type IDs are compared case-insensitively, so "R0603" and "r0603" share one type.
            var typeIdCache = new Dictionary<string, BoardComponentType>(StringComparer.InvariantCultureIgnoreCase);

            // RF20 boards read copper layers per region in the second pass, so the board-wide list
            // stays empty for them.
            var layers = boardContext.MultiRegionContext.IsRF20Board ? 
                         new List<BoardCopperLayer>() :
                         boardContext.Assembly.GetCopperLayers(false).ToList();

            var assemblyComponents = boardContext.MultiRegionContext.IsRF20Board ? 
                                     boardContext.Assembly.CollectSwAssemblyComponentsRF20(componentsStorage) : 
                                     boardContext.Assembly.CollectSwAssemblyComponents(componentsStorage);

            // RF20 boards get a default range here because their region components compute their
            // own; other boards need the outline part loaded so its extrusion range can be read.
            BoardZRange singleRegionBoardZRange = boardContext.MultiRegionContext.IsRF20Board ? new BoardZRange() :
                                                  ((ModelDoc2)boardContext.BoardOutlinePart).GetBoardExtrusionZRange();

            bool enableCopperCollaboration = settingselneTra.EnableCopperCollaboration;
            // RF20 boards also contribute components that belong to no region; both sequences are
            // walked together in both passes.
            var noRegionAssemblyComponents = boardContext.MultiRegionContext.IsRF20Board ?
                                             boardContext.Assembly.GetNoRegionBoardComponentsForRf20() :
                                             new List<SwAssemblyComponent>();

            foreach (SwAssemblyComponent boardRegionComponent in assemblyComponents.Concat(noRegionAssemblyComponents))
            {
                ISwComponentProxy component = boardRegionComponent.Component;
                try
                {
                    // Rigid region parts of RF20 boards, the board outline and copper layer parts
                    // are not board components and get no type.
                    if (boardContext.MultiRegionContext.IsRF20Board && IsPartRF20Component(boardContext, component) || IsPcbOutlineComponent(boardContext, component))
                    {
                        continue;
                    }

                    if (component.GetProperty("Mechatronic Part Type") == "CopperLayer")
                    {
                        continue;
                    }

                    string componentTypeId = GetBoardComponentTypeId(component, errorHandlingService, serverSettingsCache);
                    // With a company component ID the type ID goes into CompanyComponentId and Id
                    // stays empty; otherwise it becomes the Id. Both calls evaluate the same
                    // recognition, so a non-empty CCID is exactly what GetBoardComponentTypeId
                    // returned.
                    bool componentHasCCID = ComponentHasCCID(component, errorHandlingService, serverSettingsCache);

                    if (!typeIdCache.TryGetValue(componentTypeId, out var componentType))
                    {
                        componentType = new BoardComponentType
                        {
                            BodyShape = MakeDefaultComponentShape(),
                            Id = componentHasCCID ? "" : componentTypeId,
                            CompanyComponentId = componentHasCCID ? componentTypeId : ""
                        };

                        // When native MCAD models are used and the part file lies in a PDM vault,
                        // the type records it as "root:file".
                        if (serverSettingsCache.UseNativeMCADModels && component.Instance is { } instance)
                        {
                            string pdmRoot;
                            string pdmFile;
                            if (SwPDMUtils.IsFileInPdmRoot(instance.GetPathName(), out pdmRoot, out pdmFile))
                            {
                                componentType.DMSComponentName = pdmRoot + ":" + pdmFile;
                                errorHandlingService.Logger.Debug("Component DMS name is " + componentType.DMSComponentName);
                            }
                        }

                        // Model parameters come from whichever instance first introduced the type;
                        // later instances with the same ID do not change them.
                        RetrieveModelParametersFromPart(componentType, component, errorHandlingService, serverSettingsCache);

                        typeIdCache.Add(componentTypeId, componentType);
                        componentTypes.Add(componentType);
                    }
                }
                catch (Exception ex)
                {
                    throw new InformationMessageException(string.Format(LocalizedStrings.Unable_process_sw_component,
                        component.Name, ex.Message), ex);
                }
            }

            foreach (SwAssemblyComponent boardRegionComponent in assemblyComponents.Concat(noRegionAssemblyComponents))
            {
                ISwComponentProxy component = boardRegionComponent.Component;

                // This pass does not repeat the outline and copper checks; components whose type
                // ID was not registered in the first pass are skipped at the cache lookup below.
                if (boardContext.MultiRegionContext.IsRF20Board && IsPartRF20Component(boardContext, component))
                {
                    continue;
                }

                try
                {
                    string componentTypeId = GetBoardComponentTypeId(component, errorHandlingService, serverSettingsCache);

                    if (!typeIdCache.TryGetValue(componentTypeId, out var componentType))
                    {
                        continue;
                    }
                    // RF20 region components use their region part's copper layers. If the region
                    // part is missing, the board-wide list is kept, which is empty on RF20 boards,
                    // so the layer adjustment falls back to zero thickness.
                    List<BoardCopperLayer> regionLayers = layers;
                    if (boardContext.MultiRegionContext.IsRF20Board && !string.IsNullOrEmpty(boardRegionComponent.BoardRegionName))
                    {
                        if (boardContext.MultiRegionContext.RegionParts20.TryGetValue(boardRegionComponent.BoardRegionName, out var regionComponent))
                        {
                            regionLayers = (regionComponent.GetModelDoc2() as ModelDoc2).GetRegionCopperLayers();
                        }
                        else
                        {
                            errorHandlingService.Logger.Warn($"There is no rigid part for region {boardRegionComponent.BoardRegionName}, skipping taking copper layers.");
                        }
                    }
                    var boardComponent = MakeBoardComponentFromSwComponent(boardRegionComponent, componentType, boardContext,
                        regionLayers, singleRegionBoardZRange, errorHandlingService, serverSettingsCache, boardGeometryService, enableCopperCollaboration);
                    boardComponent.Component = component;

                    // Duplicate Ids are checked only within the same type; a later instance with
                    // an existing Id is logged and left out.
                    if (componentType.Components.Any(x => x.Id == boardComponent.Id))
                    {
                        // Skip duplicated components
                        errorHandlingService.LogError(string.Format(LocalizedStrings.Duplicate_component_id_detected__0__for_type__1_,
                            boardComponent.Id, componentType.Id));
                        continue;
                    }
                    componentType.Components.Add(boardComponent);
                    // A component without a designator gets its instance name, with the region
                    // appended when it has one: "Part1-3" in region "Flex1" becomes
                    // "Part1-3_Flex1". The Id and the proxy's designator are updated to match.
                    if (string.IsNullOrEmpty(boardComponent.Designator))
                    {
                        string designator = string.IsNullOrEmpty(component.BoardRegion) ?
                            component.Name : component.Name + "_" + component.BoardRegion;
                        boardComponent.Designator = designator;
                        boardComponent.Id = componentTypeId + "_" + designator;
                        component.Designator = designator;
                    }
                }
                catch (Exception ex)
                {
                    throw new InformationMessageException(string.Format(LocalizedStrings.Unable_process_sw_component, component.Name, ex.Message), ex);
                }
            }

            // One export per type, from the first instance that uses its own 3D body; types whose
            // instances all use library models are not exported. The export fills in the model
            // file path, extension and hash of the type's body data.
            foreach (BoardComponentType shapeType in typeIdCache.Values)
            {
                BoardComponent someInstance = shapeType.Components.FirstOrDefault(component => component.IsMcadUsesOwn3dBody);
                if (someInstance is null)
                {
                    continue;
                }
                Export3dBodyPart(boardContext.ExportedPartsFolderPath, (ISwComponentProxy)someInstance.Component, shapeType.BodyShape.ModelData, shapeType.Id, false);
            }

            // For rigid flex v1.0 and v2.0 there are no components from Enclosures right now. 
            if (!boardContext.MultiRegionContext.IsRF10Board && !boardContext.MultiRegionContext.IsRF20Board)
            {
                List<EnclosureBody> enclosureBodies = documentService.EnclosureModels;

                // Enclosures are placed against the whole board extrusion range in PCB units and
                // share the board-wide layer list.
                var components = GetBoardComponentTypes(enclosureBodies, layers,
                    (boardContext.BoardOutlinePart as ModelDoc2).GetBoardExtrusionZRange().Convert(d => SwUnitConverter.SwToPcb(d)), errorHandlingService, documentService, boardGeometryService);

                componentTypes.AddRange(components);
                foreach (var component in components)
                {
                    // Each enclosure type holds exactly the one component GetBoardComponentTypes
                    // added, so Components[0] is that one; the export passes isEnclosure so the
                    // hash follows the source part file.
                    if (component.Components[0].Component is SwSimpleComponentProxy
                        swSimpleComponentProxy)
                    {
                        Export3dBodyPart(boardContext.ExportedPartsFolderPath, swSimpleComponentProxy.Instance,
                            component.BodyShape.ModelData, component.Id, false, true);
                    }
                }
            }
            return componentTypes;
        }

        /// <summary>
        /// Makes one component type per enclosure body, each with a single locked, constrained
        /// instance whose transform is expressed relative to the board assembly instance. Bodies
        /// without a SolidWorks component are skipped with a warning, and placement failures are
        /// rethrown naming the component.
        /// </summary>
        private static IEnumerable<BoardComponentType> GetBoardComponentTypes(IEnumerable<EnclosureBody> enclosureBodies, IEnumerable<BoardCopperLayer> layers, BoardZRange singleRegionBoardZRange,
            IErrorHandlingService errorHandlingService, IDocumentService documentService, IBoardGeometryService boardGeometryService)
        {
            List<BoardComponentType> componentTypes = new List<BoardComponentType>();

            foreach (var enclosureBody in enclosureBodies)
            {
                if (!(enclosureBody.Component is Component2 swComponent))
                {
                    errorHandlingService.LogWarning(string.Format(Plugin.Common.Properties.LocalizedStrings.Enclosure_cant_be_resolved_0_, enclosureBody.Name));
                    continue;
                }

                SwSimpleComponentProxy enclosureComponent = new SwSimpleComponentProxy(swComponent, null);

                // The type Id is the body name with characters that are illegal in paths removed;
                // it also serves as the fallback export name.
                var componentTypeId = SwDesignUtils.RemoveIllegalPathChars(enclosureBody.Name);

                var componentType = new BoardComponentType
                {
                    BodyShape = MakeDefaultComponentShape(),
                    Id = componentTypeId,
                };
                // The body starts with empty model data; Export3dBodyPart fills it later.
                componentType.BodyShape.ModelData = new Board3dBodyModelData();

                var component = new BoardComponent
                {
                    ComponentType = componentType,
                    Designator = enclosureBody.GetDesignator(),
                    Id = enclosureBody.GetIdentifier().GetHashCode().ToString(),
                    IsMcadUsesOwn3dBody = true,
                    IsLocked = true,
                    HasConstraints = true,
                    PartOfEnclosure = true
                };
                componentType.Components.Add(component);

                try
                {
                    // The board assembly instance is located by its selection path in the active
                    // document.
                    var assemblyComponent = GetComponentByPath(documentService.ActiveProjectContext.AssemblyInstancePath, errorHandlingService);

                    if (assemblyComponent == null)
                    {
                        var assemblyModel = documentService.ActiveProjectContext.RootAssembly as ModelDoc2;

                        var activeModel = SwHostingService.SwHostApp?.SolidActiveDoc?.UnsafeObject;

                        // If no assembly is active and the root assembly has never been saved, an
                        // error is logged and the loop stops, returning only the types gathered so
                        // far; otherwise only this enclosure is skipped.
                        if (!(activeModel is AssemblyDoc) && 
                            string.IsNullOrEmpty(assemblyModel?.GetPathName()))
                        {
                            errorHandlingService.LogError(LocalizedStrings.MessageRootAssemblyIsNotSavedBeforePush);

                            break;
                        }
                        else
                        {
                            errorHandlingService.LogError(string.Format(LocalizedStrings.Unable_process_sw_component, swComponent.Name, ""));

                            continue;
                        }
                    }

                    var originTransform = (assemblyComponent).Transform2.ConvertMathTransformToTransformation();

                    var enclosureTransform = ((swComponent)).Transform2.ConvertMathTransformToTransformation();

                    // Multiplying the inverse of the board instance's transform by the enclosure's
                    // transform expresses the enclosure relative to the board instance; only the
                    // translation is then converted to PCB units.
                    var compTransformInBoard = originTransform.Inversed * enclosureTransform;
                    compTransformInBoard = compTransformInBoard.ConvertTranslation(d => SwUnitConverter.SwToPcb(d));

                    // Same inward solder trim as for board components, applied regardless of the
                    // copper collaboration setting.
                    var topLayerThickness = layers.FirstOrDefault(l => l.IsTopLayer() && l.IsSolder() || l.PlatformLayerID < 1 && l.Name == "Top Solder")?.Thickness ?? 0;
                    var bottomLayerThickness = layers.FirstOrDefault(l => l.IsBottomLayer() && l.IsSolder() || l.PlatformLayerID < 1 && l.Name == "Bottom Solder")?.Thickness ?? 0;

                    BoardZRange compExtrusionZRange = new BoardZRange(singleRegionBoardZRange.ZTop - topLayerThickness, singleRegionBoardZRange.ZBottom + bottomLayerThickness);


                    component.Component = enclosureComponent;

                    boardGeometryService.ConvertTransformAndApplyToComponent(component, compExtrusionZRange, compTransformInBoard);
                }
                catch (Exception ex)
                {
                    throw new InformationMessageException(string.Format(LocalizedStrings.Unable_process_sw_component, swComponent.Name, ex.Message), ex);
                }

                componentTypes.Add(componentType);
            }
            return componentTypes;
        }

        /// <summary>
        /// Finds a component of the active assembly, at any depth, whose selection ID string equals
        /// the first entry of the path; further entries are ignored. Returns null when the path is
        /// empty, its first string is empty, the active document is not an assembly, or nothing
        /// matches; the first three cases also log an error.
        /// </summary>
        public static Component2 GetComponentByPath(List<string> path, IErrorHandlingService errorHandlingService)
        {
            if (path == null || !path.Any())
            {
                errorHandlingService.Logger.Error("Component path list is empty.");
                return null;
            }

            var selectionString = path.First();

            if (string.IsNullOrEmpty(selectionString))
            {
                errorHandlingService.Logger.Error("Selection string is empty.");
                return null;
            }

            if (!(SwHostingService.SwHostApp?.SolidActiveDoc?.UnsafeObject is AssemblyDoc assemblyDoc))
            {
                errorHandlingService.Logger.Error("Active opened document is not assembly");
                return null;
            }

            var components = assemblyDoc.GetComponents(false) as object[];

            if (components == null || !components.Any())
            {
                return null;
            }

            var components2 = components.Cast<Component2>();

            var component = components2.FirstOrDefault(c =>
            {
                var pathString = c.GetSelectByIDString();

                return pathString == selectionString;
            });

            return component;
        }

        /// <summary>
        /// All overloads compare instance names only. This one searches the assembly for the
        /// outline and may resolve its part on every call; the three-argument form skips that
        /// lookup.
        /// </summary>
        public static bool IsPcbOutlineComponent(AssemblyDoc assembly, Component2 component)
        {
            return TryFindBoardOutlinePart(assembly, out var boardOutlineComponent, out _) &&
                AreComponentsEqualByName(boardOutlineComponent, component);
        }

        public static bool IsPcbOutlineComponent(AssemblyDoc assembly, Component2 component, Component2 boardOutlineComponent)
        {
            return AreComponentsEqualByName(boardOutlineComponent, component);
        }

        /// <summary>
        /// A proxy without a live instance is never treated as the outline.
        /// </summary>
        public static bool IsPcbOutlineComponent(SwBoardContext boardContext, ISwComponentProxy component)
        {
            return component.Instance != null && IsPcbOutlineComponent(boardContext, component.Instance);
        }

        /// <summary>
        /// Uses the outline cached in the context when present and searches the assembly only
        /// otherwise.
        /// </summary>
        public static bool IsPcbOutlineComponent(SwBoardContext boardContext, Component2 component)
        {
            if (boardContext.BoardOutlineComponent != null)
            {
                return AreComponentsEqualByName(boardContext.BoardOutlineComponent, component);
            }
            return IsPcbOutlineComponent(boardContext.Assembly, component);
        }

        /// <summary>
        /// A component belongs to an RF20 rigid region part when its instance name begins, by
        /// ordinal comparison, with the RF20 rigid part prefix followed by any region key; a proxy
        /// without an instance never does.
        /// </summary>
        public static bool IsPartRF20Component(SwBoardContext boardContext, ISwComponentProxy component)
        {
            if (component.Instance == null)
            {
                return false;
            }

            return boardContext.MultiRegionContext.RegionParts20.Any(r => component.Instance.Name2.StartsWith(DesignConstants.RF20RigidPartFilePrefix + r.Key, StringComparison.Ordinal));
        }

        /// <summary>
        /// Ordinal, case-sensitive comparison of instance names such as "Board-1"; both components
        /// must be non-null.
        /// </summary>
        private static bool AreComponentsEqualByName(Component2 first, Component2 second)
        {
            return first.Name2.Equals(second.Name2, StringComparison.Ordinal);
        }
        /// <summary>
        /// Exports a component body to exportedPartsFolderPath unless the existing export still
        /// matches its checksum file. Multi-configuration parts, except enclosures, fingerprint the
        /// exported file, so a source part written after the export also forces a new export. Other
        /// parts fingerprint the source part file itself. The resulting hash, path and extension
        /// are written into modelData.
        /// </summary>
        public static void Export3dBodyPart(string exportedPartsFolderPath, Component2 component, Board3dBodyModelData modelData, string fallbackDisplayName, bool useStep, bool isEnclosure = false)
        {
            // An empty display name is replaced by the fallback and written back, and the export
            // and checksum files are named after it: "R0603" gives "R0603.x_t" and
            // "R0603.checksum".
            string modelDisplayName = modelData.ModelDisplayName;
            if (string.IsNullOrEmpty(modelDisplayName))
            {
                modelDisplayName = fallbackDisplayName;
                modelData.ModelDisplayName = modelDisplayName;
            }
            string exportedFileName = SwDesignUtils.RemoveIllegalPathChars(modelDisplayName) + (useStep ? FreeBodyExportExtensionStep : FreeBodyExportExtension);
            string exportedFilePath = Path.Combine(exportedPartsFolderPath, exportedFileName);
            string checkSumFileName = SwDesignUtils.RemoveIllegalPathChars(modelDisplayName) + ".checksum";
            string checkSumFilePath = Path.Combine(exportedPartsFolderPath, checkSumFileName);
            // A missing export or checksum leaves nothing to compare, so the body is exported.
            if (!File.Exists(exportedFilePath) || !File.Exists(checkSumFilePath))
            {
                modelData.ModelFileHash = DoExport(component, exportedFilePath, checkSumFilePath, useStep,isEnclosure);
            }
            else
            {
                // EnsureComponentResolved may load the part here just to count its configurations.
                bool usesExportedFile = EnsureComponentResolved(component).GetConfigurationCount() > 1 && !isEnclosure;
                string computedFileHash = GetFileHash(usesExportedFile ? exportedFilePath : component.GetPathName(), useStep);
                string exportedFileHash = LoadHashFromFile(checkSumFilePath);
                // Example: a multi-configuration part whose exported file still hashes to the
                // stored value is exported again anyway once the source file's write time passes
                // the export's.
                if (computedFileHash != exportedFileHash ||
                    usesExportedFile && File.GetLastWriteTimeUtc(component.GetPathName()) > File.GetLastWriteTimeUtc(exportedFilePath))
                {
                    // The old checksum is removed first so that, if the new export fails, no stale
                    // checksum remains and the next run exports again.
                    File.Delete(checkSumFilePath);
                    modelData.ModelFileHash = DoExport(component, exportedFilePath, checkSumFilePath, useStep,isEnclosure);
                }
                else
                {
                    // Unchanged files reuse the computed hash without exporting.
                    modelData.ModelFileHash = computedFileHash;
                }
            }
            // Path and extension are set even when the export failed.
            modelData.ModelFilePath = exportedFilePath;
            modelData.ModelFileExtension = useStep ? FreeBodyExportExtensionStep : FreeBodyExportExtension;
        }

        /// <summary>
        /// Proxies without a live instance are skipped and modelData is left untouched; isEnclosure
        /// keeps its default of false.
        /// </summary>
        public static void Export3dBodyPart(string exportedPartsFolderPath, ISwComponentProxy componentProxy, Board3dBodyModelData modelData, string fallbackDisplayName, bool useStep)
        {
            if (componentProxy.Instance == null)
            {
                return;
            }
            Export3dBodyPart(exportedPartsFolderPath, componentProxy.Instance, modelData, fallbackDisplayName, useStep);
        }

        /// <summary>
        /// Saves the component's model to exportedFilePath in the format its extension names and
        /// returns the fingerprint hash that describes it. Assembly models are activated for the
        /// save, and the previously active document is reactivated afterwards. If the save fails
        /// and reports errors, it retries under a GUID name in the same folder and moves that file
        /// over the target.
        /// </summary>
        private static string DoExport(Component2 component, string exportedFilePath, string checkSumFilePath, bool useStep = false, bool isEnclosure = false)
        {
            ModelDoc2 partDoc = EnsureComponentResolved(component);

            int errors = 0;
            int warnings = 0;
            // Read before any activation so the original document can be restored; an active
            // document must exist.
            string currentDocPath = SwHostingService.SwHostApp.SolidActiveDoc.PathName;
            if (partDoc.IsAssembly())
            {
                SwHostingService.SwHostApp.ActivateDoc(partDoc.GetPathName(), false);
            }

            bool fileSaved = false;

            IAdvancedSaveAsOptions saveAsOptions = null;
            // From SolidWorks 2020 on, the STEP application protocol is set to 214 and only the
            // component's referenced configuration is exported; that configuration is also shown
            // before saving.
            if (SolidSDK.SolidAddIn.SolidWorksVersion >= 2020)
            {
                SwHostingService.SwHostApp.SetUserPreferenceIntegerValue((int)swUserPreferenceIntegerValue_e.swStepAP, 214);
                SwHostingService.SwHostApp.SetUserPreferenceToggle(787, true);
                saveAsOptions = partDoc.Extension.GetAdvancedSaveAsOptions(7) as IAdvancedSaveAsOptions;
                saveAsOptions.ConfigurationsToSave = partDoc.IGetConfigurationByName(component.ReferencedConfiguration);
                partDoc.ShowConfiguration(component.ReferencedConfiguration);

                fileSaved = partDoc.Extension.SaveAs3(exportedFilePath, (int)swSaveAsVersion_e.swSaveAsCurrentVersion,
                    (int)(swSaveAsOptions_e.swSaveAsOptions_Silent), null,
                    saveAsOptions, ref errors, ref warnings);
            }
            else
            {
                fileSaved = partDoc.Extension.SaveAs(exportedFilePath, (int)swSaveAsVersion_e.swSaveAsCurrentVersion,
                       (int)(swSaveAsOptions_e.swSaveAsOptions_Silent), null, ref errors, ref warnings);
            }


            // A failed save that reports no error code is not retried. Example: if saving
            // "R0603.x_t" fails with an error, the body is saved as "<guid>.x_t", any existing
            // "R0603.x_t" is deleted and the GUID file is renamed to it.
            if (fileSaved == false && errors != 0)
            {
                string exportDir = Path.GetDirectoryName(exportedFilePath);
                string anotherFileName = System.Guid.NewGuid().ToString() + Path.GetExtension(exportedFilePath);
                string tempFilePath = Path.Combine(exportDir, anotherFileName);
                MechatronicAddin.ErrorHandlingService.Logger.Warn("Cannot export to file '" + exportedFilePath + "'.\r\nTrying to export with new name '" + tempFilePath + "'");
                
                if (SolidSDK.SolidAddIn.SolidWorksVersion >= 2020)
                {
                    fileSaved = partDoc.Extension.SaveAs3(tempFilePath, (int)swSaveAsVersion_e.swSaveAsCurrentVersion,
                    (int)(swSaveAsOptions_e.swSaveAsOptions_Silent), null,
                    saveAsOptions, ref errors, ref warnings);
                }
                else
                {
                    fileSaved = partDoc.Extension.SaveAs(tempFilePath, (int)swSaveAsVersion_e.swSaveAsCurrentVersion,
                       (int)(swSaveAsOptions_e.swSaveAsOptions_Silent), null, ref errors, ref warnings);
                }

                if (fileSaved == true)
                {
                    MechatronicAddin.ErrorHandlingService.Logger.Debug("Successfully Exported to file '" + tempFilePath + "'");
                    try
                    {
                        if (File.Exists(exportedFilePath))
                        {
                            File.Delete(exportedFilePath);
                        }
                        File.Move(tempFilePath, exportedFilePath);
                        MechatronicAddin.ErrorHandlingService.Logger.Debug("Renamed file '" + tempFilePath + "' to '" + exportedFilePath + "'");
                    }
                    catch (Exception ex)
                    {
                        // If the rename fails, the temp copy is deleted so GUID-named files do not
                        // pile up. The target may then be missing or old, so the export counts as
                        // failed.
                        fileSaved = false;
                        File.Delete(tempFilePath);
                        MechatronicAddin.ErrorHandlingService.Logger.Error(ex, "Cannot rename file '{0}' to '{1}'", tempFilePath, exportedFilePath);
                    }
                }
            }

            if (fileSaved == false)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error("Failed to export to file '" + exportedFilePath + "'");
            }

            // The hash is stored only when the export succeeded, so a failed export is retried
            // on the next run.
            string hash = GetFileHash(partDoc.GetConfigurationCount() > 1 && !isEnclosure ? exportedFilePath : component.GetPathName(), useStep);
            if (fileSaved)
            {
                SaveHashToFile(checkSumFilePath, hash);
            }
            if (partDoc.IsAssembly())
            {
                SwHostingService.SwHostApp.ActivateDoc(currentDocPath, false);
            }
            // The hash is returned whether or not the export succeeded, and callers store it in
            // ModelFileHash either way.
            return hash;
        }

        /// <summary>
        /// Builds the fingerprint text for a file. Inside a PDM vault it is the vault's last-write
        /// time followed by the local file name the vault reports; if that comes back empty, a
        /// warning is logged and the local file is used instead. Outside the vault it is the
        /// invariant-culture UTC write time followed by the file length in bytes.
        /// </summary>
        private static string GetFileLastWriteTimeUtcAndSize(string partfilePath)
        {
            // in case of PDM we can use edm-last-write + size for definition
            string exportDir;
            string fileName;
            if (SwPDMUtils.IsFileInPdmRoot(partfilePath, out exportDir, out fileName))
            {
                string localFileName;
                string lastWriteUtcAndSize = SwPDMUtils.GetEdmVaultFileLatWriteTime(exportDir, fileName, out localFileName) + localFileName;
                if (!string.IsNullOrEmpty(lastWriteUtcAndSize))
                {
                    return lastWriteUtcAndSize;
                }
                MechatronicAddin.ErrorHandlingService.Logger.Warn("SW PDM hash is not used, so model might be not properly updated on server for '" + partfilePath + "'");
            }

            // without PDM we must use file modify info
            string lastWriteFileTimeUtc = File.GetLastWriteTimeUtc(partfilePath).ToString(System.Globalization.CultureInfo.InvariantCulture);
            // Only the size lookup is guarded: if reading the length fails, the error is logged
            // and the write time alone is returned. File.GetLastWriteTimeUtc does not throw for a
            // missing file but returns a fixed default time.
            try
            {
                return lastWriteFileTimeUtc + new FileInfo(partfilePath).Length;
            }
            catch (System.Exception ex)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error(ex, "Cannot use filesize for " + partfilePath + " to calculate the hash due to " + ex.Message);
            }
            return lastWriteFileTimeUtc;
        }

        /// <summary>
        /// Appends the lower-cased file name and, for STEP exports, the word "step" before hashing,
        /// so a STEP and a Parasolid export of the same part get different hashes and renaming the
        /// file changes the hash. Example: fingerprint "…2048" for "R0603.SLDPRT" hashes
        /// "…2048r0603.sldprt" or "…2048r0603.sldprtstep".
        /// </summary>
        private static string GetFileHash(string partfilePath, bool useStep = false)
        {
            string lastWriteFileTimeUtcAndSize = GetFileLastWriteTimeUtcAndSize(partfilePath);
            lastWriteFileTimeUtcAndSize += Path.GetFileName(partfilePath).ToLower();

            if (useStep)
            {
                lastWriteFileTimeUtcAndSize = lastWriteFileTimeUtcAndSize + "step";
            }

            string hash = MakeHash(lastWriteFileTimeUtcAndSize);
            return hash;
        }

        /// <summary>
        /// Returns null when the path is empty or the file is missing, an empty string when the
        /// file has no lines, and the first line otherwise; a null never equals a computed hash.
        /// </summary>
        private static string LoadHashFromFile(string checkSumFileName)
        {
            if (string.IsNullOrEmpty(checkSumFileName) || !File.Exists(checkSumFileName))
            {
                return null;
            }
            var lines = File.ReadAllLines(checkSumFileName);
            if (lines == null)
            {
                return null;
            }
            return lines.Length == 0 ? "" : lines[0];
        }

        /// <summary>
        /// Overwrites the checksum file with the hash as its only line.
        /// </summary>
        private static void SaveHashToFile(string checkSumFileName, string hash)
        {
            File.WriteAllLines(checkSumFileName, new[] { hash });
        }

        /// <summary>
        /// A fresh instance is composed on every call so its imported hashing service gets filled;
        /// the result is whatever string hash that service computes for the fingerprint.
        /// </summary>
        private static string MakeHash(string str)
        {
            var data = new SwComponents();
            UiFactory.ComponentCompositionServiceInstance.SatisfyImportsOnce(data);
            return data.hashingService.CalculateStringHash(str);
        }

        /// <summary>
        /// Derives a file-based type name. Single-configuration parts use the file name without
        /// extension, so "R0603.sldprt" gives "R0603". Multi-configuration parts use the instance
        /// name plus the referenced configuration, such as "R0603-2_Default", so different
        /// instances yield different names. Returns null without an instance and throws when the
        /// part cannot be loaded.
        /// </summary>
        private static string GetComponentFileName(ISwComponentProxy componentProxy, ServerSettingsLazyCache serverSettingsCache)
        {

            if (componentProxy.Instance == null)
            {
                return null;
            }
            var component = componentProxy.Instance;
            ModelDoc2 partModelDoc = EnsureComponentResolved(component);

            if (partModelDoc == null)
            {
                throw new InformationMessageException("Failed to open component part: " + component.Name2);
            }

            if(partModelDoc.GetConfigurationCount() <= 1)
            {
                return Path.GetFileNameWithoutExtension(partModelDoc.GetPathName());
            }
            else
            {
                return component.Name2 + "_" + component.ReferencedConfiguration; 
            }
        }

        /// <summary>
        /// Type ID precedence: the company component ID from recognition, then the "Mechatronic
        /// Component Type ID" property, then the file-based name, which is null for a proxy without
        /// an instance.
        /// </summary>
        public static string GetBoardComponentTypeId(ISwComponentProxy component, IErrorHandlingService errorHandlingService, ServerSettingsLazyCache serverSettingsCache)
        {
            string compCCID = Get_BoardComponentTypeCCID(component, errorHandlingService, serverSettingsCache); 

            if (!String.IsNullOrEmpty(compCCID))
            {
                return compCCID;
            }

            string compTypeID = component.GetProperty("Mechatronic Component Type ID");

            if (!String.IsNullOrEmpty(compTypeID))
            {
                return compTypeID;
            }

            return GetComponentFileName(component, serverSettingsCache);
        }

        /// <summary>
        /// True exactly when recognition yields a non-empty company component ID.
        /// </summary>
        public static bool ComponentHasCCID(ISwComponentProxy component, IErrorHandlingService errorHandlingService, ServerSettingsLazyCache serverSettingsCache)
        {
            return string.IsNullOrEmpty(Get_BoardComponentTypeCCID(component, errorHandlingService, serverSettingsCache)) ? false : true;
        }

        /// <summary>
        /// Returns null when recognition is disabled or the component uses a library model.
        /// Parameter mode reads the custom property named by the CompanyComponentId setting.
        /// FileName mode uses the loaded part's file name and falls back to that property only when
        /// no model document is loaded. An unset setting name yields null.
        /// </summary>
        private static string Get_BoardComponentTypeCCID(ISwComponentProxy component, IErrorHandlingService errorHandlingService, ServerSettingsLazyCache serverSettingsCache)
        {
            if (!serverSettingsCache.EnableComponentsRecognition || component.GetIsUses3dModelFromAdLibrary())
            {
                return null;
            }

            if (serverSettingsCache.ComponentRecognitionType == ComponentRecognitionType.Parameter)
            {
                if (!string.IsNullOrEmpty(serverSettingsCache.CompanyComponentId))
                {
                    return component.GetProperty(serverSettingsCache.CompanyComponentId);
                }
            }
            else if (serverSettingsCache.ComponentRecognitionType == ComponentRecognitionType.FileName)
            {
                if (component.Instance?.GetModelDoc2() is ModelDoc2 componentModelDoc)
                {
                    string fileName;
                    try
                    {
                        // An ArgumentException from a malformed path is logged as a warning and
                        // gives a null ID instead of failing the component.
                        fileName = Path.GetFileNameWithoutExtension(componentModelDoc.GetPathName());
                    }
                    catch (ArgumentException ex)
                    {
                        fileName = null;
                        errorHandlingService.LogWarning(ex.Message);
                    }
                    return fileName;
                }

                if (!string.IsNullOrEmpty(serverSettingsCache.CompanyComponentId))
                {
                    return component.GetProperty(serverSettingsCache.CompanyComponentId);
                }
            }

            return null;
        }

        /// <summary>
        /// Tested against the file name of the component's path, not against the instance name.
        /// </summary>
        private static bool IsCopperAssembly(Component2 c)
        {
            string fileName = Path.GetFileName(c.GetPathName());
            return fileName.StartsWith(CopperAssemblyFilePrefix, StringComparison.Ordinal) ||
                fileName.StartsWith(LegacyCopperAssemblyFilePrefix, StringComparison.Ordinal);
        }

        /// <summary>
        /// Filter for CollectAssemblyComponents: only Component2 objects that are neither the
        /// outline nor a copper layer assembly pass.
        /// </summary>
        private static bool IsSelectableComponent(AssemblyDoc assembly, object c, Component2 boardOutlineComponent)
        {
            if (c is not Component2 component)
            {
                return false;
            }
            return !IsPcbOutlineComponent(assembly, component, boardOutlineComponent) && !IsCopperAssembly(component);
        }

        /// <summary>
        /// Fills the type's body data from the component's "Mechatronic" properties, copies all
        /// other properties to the type and takes the height from the component. The body counts as
        /// hidden when the proxy has no live instance.
        /// </summary>
        public static void RetrieveModelParametersFromPart(BoardComponentType componentType, ISwComponentProxy component, IErrorHandlingService errorHandlingService, ServerSettingsLazyCache serverSettingsCache)
        {
            componentType.BodyShape.ModelData = new Board3dBodyModelData
            {
                ModelDisplayName = component.GetProperty("Mechatronic Model Display Name"),
                ModelIdOnServer = component.GetProperty("Mechatronic Model ID on Server"),
                ModelFileHash = component.GetProperty("Mechatronic Model File Hash"),
            };
            componentType.BodyShape.Height = component.Height;
            componentType.BodyShape.IsHidden = component.Instance == null;
            // A hash missing under the usual property name is read from the alternative name
            // "Mechatronic Model Model File Hash".
            if (string.IsNullOrEmpty(componentType.BodyShape.ModelData.ModelFileHash))
            {
                componentType.BodyShape.ModelData.ModelFileHash = component.GetProperty("Mechatronic Model Model File Hash");
            }

            var componentProperties = new List<Tuple<string, string>>();
            // Names starting with "Mechatronic" are excluded with the default case-sensitive
            // StartsWith, unlike the case-insensitive filter in GetComponentTypePropertyNames.
            foreach (var componentProperty in component.GetProperties().Where(pair => !pair.Key.StartsWith("Mechatronic")))
            {
                componentProperties.Add(new Tuple<string, string>(componentProperty.Key, componentProperty.Value));
            }
            componentType.Properties = componentProperties.ToArray();

            // The display name falls back to the file-based name; it stays empty only if that is
            // null too.
            if (string.IsNullOrEmpty(componentType.BodyShape.ModelData.ModelDisplayName))
            {
                componentType.BodyShape.ModelData.ModelDisplayName = GetComponentFileName(component, serverSettingsCache);
            }
        }

        /// <summary>
        /// Deletes the given components one at a time, each selected alone and removed together
        /// with its absorbed features and children. Feature tree updates are off during the loop
        /// and are turned back on in finally, even if a deletion throws.
        /// </summary>
        public static void RemoveSwComponentsFromAssembly(AssemblyDoc assembly, IEnumerable<Component2> components)
        {
            (assembly as ModelDoc2).FeatureManager.EnableFeatureTree = false;

            try
            {
                ((ModelDoc2)assembly).ClearSelection2(true);
                foreach (Component2 component in components)
                {
                    component.Select4(false, null, false);
                    ((ModelDoc2)assembly).Extension.DeleteSelection2((int)(swDeleteSelectionOptions_e.swDelete_Absorbed | swDeleteSelectionOptions_e.swDelete_Children));
                }
            }
            finally
            {
                (assembly as ModelDoc2).FeatureManager.EnableFeatureTree = true;
            }
        }
        /// <summary>
        /// Starting shape of every new type here: a square centred on the origin with half-side
        /// 800000 and height 800000, in the same units as BoardPoint. Each call returns a new
        /// instance, so types never share it.
        /// </summary>
        public static ComponentBodyShape MakeDefaultComponentShape()
        {
            int defaultValue = 800000;
            return new ComponentBodyShape
            {
                Shape = new PolylineShape
                {
                    Points = new[]
                    {
                        new BoardPoint(-defaultValue, -defaultValue, 0),
                        new BoardPoint(defaultValue, -defaultValue, 0),
                        new BoardPoint(defaultValue, defaultValue, 0),
                        new BoardPoint(-defaultValue, defaultValue, 0)
                    }
                },
                Height = defaultValue
            };
        }
        /// <summary>
        /// Reads the names of document-level custom properties (configuration name ""), dropping
        /// those that begin with "Mechatronic" in any letter case.
        /// </summary>
        private static string[] GetComponentTypePropertyNames(ModelDoc2 componentPartModelDoc)
        {
            CustomPropertyManager customPropertyManager = componentPartModelDoc.Extension[""];
            return ((object[])customPropertyManager.GetNames()).OfType<string>()
                .Where(x => !x.StartsWith("Mechatronic", StringComparison.OrdinalIgnoreCase)).ToArray();
        }

        /// <summary>
        /// Title without its extension plus "_BOARD.sldprt"; CloseOpenParts uses it when the
        /// outline part has no path yet.
        /// </summary>
        public static string GenerateBoardOutlineName(ModelDoc2 assemblyDoc)
        {
            return Path.GetFileNameWithoutExtension(assemblyDoc.GetTitle()) + "_" + BoardOutlineName + ".sldprt";
        }

        /// <summary>
        /// SolidWorks transform arrays hold the 3×3 rotation in elements 0 to 8 and the translation
        /// from element 9 on, so elements 9 and 10 are the X and Y position.
        /// </summary>
        public static Tuple<double, double> ComponentLocation2d(double[] matrixData)
        {
            var x = matrixData[9];
            var y = matrixData[10];
            return new Tuple<double, double>(x, y);
        }

        /// <summary>
        /// Splits a transform into an in-plane rotation and a board side. An angle near zero from
        /// the acos of element 8 (cosine 1) means top side; anything else means bottom side, where
        /// the rotation is shifted by −π. Example: element 4 = 0 with element 3 = 1 gives acos 0 =
        /// π/2, so rotation is −π/2 on top and −3π/2 on the bottom side.
        /// </summary>
        public static void ComponentRotationRadians(double[] matrixData, out double rotation,
            out BoardComponentPlacement placement)
        {
            // The clamp keeps rounding errors such as 1.0000000002 from making Acos return NaN;
            // the sign of element 2 sets the direction.
            var rotationZ = Math.Acos(SafeLimitIdentity(matrixData[8])) *
                            (matrixData[2] < 0 ? -1 : 1);
            var rotationX = Math.Acos(SafeLimitIdentity(matrixData[4])) *
                            (matrixData[3] < 0 ? -1 : 1);
            rotation = -rotationX;
            // The side test tolerates 1e-05 radians.
            placement = MathUtilities.AreClose(rotationZ, 0, 1e-05) ? BoardComponentPlacement.TopSide : BoardComponentPlacement.BottomSide;
            if (placement == BoardComponentPlacement.BottomSide)
            {
                rotation = rotation - Math.PI;
            }
        }

        /// <summary>
        /// Extracts rotations about X, Y and Z in degrees from the rotation part of a transform
        /// array, normalising the array in place first, which changes the caller's data. When
        /// element 2 is within 1e-6 of ±1, Y is ±90, Z is fixed at 0 and X takes the whole
        /// remaining turn, because X and Z rotations cannot be told apart there.
        /// </summary>
        private static void FreeRotationFromMatrix(out double rotationX, out double rotationY, out double rotationZ, double[] matrix)
        {
            NormalizeSwMatrix(matrix);
            if (matrix[2] > 0.999999)
            {
                rotationY = 90;
                rotationX = MathUtilities.RadiansToDegrees(Math.Atan2(matrix[3], matrix[4]));
                rotationZ = 0;
                return;
            }
            if (matrix[2] < -0.999999)
            {
                rotationY = -90;
                rotationX = MathUtilities.RadiansToDegrees(-Math.Atan2(matrix[3], matrix[4]));
                rotationZ = 0;
                return;
            }
            // General case: Y from the asin of element 2, X from elements 5 and 8, Z from elements
            // 1 and 0. Example: an identity rotation gives 0, 0, 0.
            rotationY = MathUtilities.RadiansToDegrees(Math.Asin(matrix[2]));
            rotationX = MathUtilities.RadiansToDegrees(Math.Atan2(-matrix[5], matrix[8]));
            rotationZ = MathUtilities.RadiansToDegrees(-Math.Atan2(-matrix[1], matrix[0]));
        }

        /// <summary>
        /// Scales each of the triples 0–2, 3–5 and 6–8 to unit length and clamps the results;
        /// elements from 9 on are left alone. A zero-length triple divides zero by zero and yields
        /// NaN, which the clamp passes through.
        /// </summary>
        private static void NormalizeSwMatrix(double[] matrix)
        {
            var norm = Math.Sqrt(matrix[0] * matrix[0] + matrix[1] * matrix[1] + matrix[2] * matrix[2]);
            matrix[0] = SafeLimitIdentity(matrix[0] / norm);
            matrix[1] = SafeLimitIdentity(matrix[1] / norm);
            matrix[2] = SafeLimitIdentity(matrix[2] / norm);
            norm = Math.Sqrt(matrix[3] * matrix[3] + matrix[4] * matrix[4] + matrix[5] * matrix[5]);
            matrix[3] = SafeLimitIdentity(matrix[3] / norm);
            matrix[4] = SafeLimitIdentity(matrix[4] / norm);
            matrix[5] = SafeLimitIdentity(matrix[5] / norm);
            norm = Math.Sqrt(matrix[6] * matrix[6] + matrix[7] * matrix[7] + matrix[8] * matrix[8]);
            matrix[6] = SafeLimitIdentity(matrix[6] / norm);
            matrix[7] = SafeLimitIdentity(matrix[7] / norm);
            matrix[8] = SafeLimitIdentity(matrix[8] / norm);
        }

        /// <summary>
        /// Clamps to [-1, 1] so Acos and Asin stay defined; NaN fails both comparisons and is
        /// returned unchanged.
        /// </summary>
        private static double SafeLimitIdentity(double arg)
        {
            return arg >= 1.0 ? 1.0 : arg <= -1.0 ? -1.0 : arg;
        }
        #endregion
    }
}
