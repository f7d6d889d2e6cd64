/*
 * Reads and edits rigid-flex board data held in a SolidWorks part. It finds region extrusions,
 * which are extrusions whose sub features, or the parents of those, reach a profile feature tagged
 * with an attribute named "MultiRegionBoardOutline". It turns the attributes, custom properties
 * and geometry of each region extrusion into a BoardRegion, computes Z ranges and thicknesses, and
 * removes sketched bends together with their profile sketches. Feature queries go through
 * SwDocFeatures and are filtered by GetTypeName2 or by attached attributes. GetRegions calls
 * FillBoardRegionByExtrusion once per region extrusion, and that method pulls in the name
 * resolver, the layer list and the sheet-metal test. All members are static, keep no state, and
 * read the document again on each call.
 */
namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex
{
    using Melnotro.Designer.Mechatronic.Contracts;
    using Melnotro.Designer.Mechatronic.Contracts.Utilities;
    using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
    using SolidWorks.Interop.sldworks;
    using SolidWorks.Interop.swconst;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Attribute = SolidWorks.Interop.sldworks.Attribute;

    public static class RigidFlexDocFeatures
    {
        /// <summary>
        /// Passed with the name parameter value to StringUtilities.CutStart in
        /// GetRegionNameForExtrusion.
        /// </summary>
        private const string REGION_BLOCK_PREFIX = "Region_";
        /// <summary>
        /// Passed with the feature name to StringUtilities.CutStart when no usable name parameter
        /// exists.
        /// </summary>
        private const string EXTRUSION_FEATURE_PREFIX = "RFRegion_";

        /// <summary>
        /// Filtered lazily, so each enumeration of the result runs the document scan and the
        /// board-sketch test again.
        /// </summary>
        public static IEnumerable<Feature> GetRegionExtrusionFeatures(this ModelDoc2 modelDoc)
        {
            return SwDocFeatures.GetDocumentFeatures(modelDoc).Where(x => IsRegionExtrusionFeature(x));
        }

        public static IEnumerable<Feature> GetBendFeatures(this ModelDoc2 modelDoc)
        {
            // ToList materializes the bends here, unlike the other type-name queries, so
            // DeleteBend and DeleteBends can call Any and then iterate without querying twice.
            return SwDocFeatures.GetDocumentFeaturesByTypeName2(modelDoc, "SM3dBend").ToList();
        }

        public static IEnumerable<Feature> GetUnfoldFeatures(ModelDoc2 modelDoc)
        {
            return SwDocFeatures.GetDocumentFeaturesByTypeName2(modelDoc, "UnFold");
        }

        public static IEnumerable<Feature> GetGroupFeatures(ModelDoc2 modelDoc)
        {
            return SwDocFeatures.GetDocumentFeaturesByTypeName2(modelDoc, "MateGroup");
        }

        public static IEnumerable<Feature> GetSheetMetalFeatures(ModelDoc2 modelDoc)
        {
            return SwDocFeatures.GetDocumentFeaturesByTypeName2(modelDoc, "SheetMetal");
        }

        /// <summary>
        /// Reads the flat pattern folder rather than scanning by type name; a missing folder or
        /// list gives an empty list, and entries that are not Feature are skipped.
        /// </summary>
        public static IEnumerable<Feature> GetFlatPatternFeatures(ModelDoc2 modelDoc)
        {
            var result = new List<Feature>();
            var flatPatternFolder = modelDoc.FeatureManager.GetFlatPatternFolder() as IFlatPatternFolder;
            dynamic flatPatterns = flatPatternFolder?.GetFlatPatterns();
            if (flatPatterns is not null)
            {
                var enumerable = (IEnumerable)flatPatterns;
                foreach (var feature in enumerable)
                {
                    var fp = feature as Feature;
                    if (fp is not null)
                    {
                        result.Add(fp);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Only a profile feature can match; it matches when one of its sub features is an
        /// attribute whose definition is the registered cutout attribute definition.
        /// </summary>
        public static bool IsMultiRegionBoardCutoutSketchFeature(this Feature feature)
        {
            if (feature.GetTypeName2() != "ProfileFeature") return false;

            foreach (var feature2 in feature.GetSubFeatures())
            {
                dynamic dyn = feature2;
                Attribute attr = dyn.GetSpecificFeature() as Attribute;
                if (attr is not null)
                {
                    dynamic def = attr.GetDefinition();
                    if ((AttributeDef)def == SwHostingService.RegisteredAttributes.MultiRegionBoardCutoutSketchFeatureAttributeDef.UnsafeObject) { return true; }
                }
            }
            return false;
        }

        /// <summary>
        /// Needs both the hole attribute and a sketch sub feature; a tagged feature without a
        /// sketch returns false.
        /// </summary>
        public static bool IsCutAndHoleSketchFeature(this Feature f)
        {
            bool result = f.GetSpecificAttribute(attr => attr.GetDefinition() == SwHostingService.RegisteredAttributes.HoleExtrudedCutFeatureAttributeDef.UnsafeObject) != null;
            if (result)
            {
                if (f.GetSketchSubFeature() != null) return true;
            }
            return false;
        }

        /// <summary>
        /// Matches by the exact feature name "BOARD_OUTLINE"; FillBoardRegionByExtrusion uses this
        /// to check a component assembly's model.
        /// </summary>
        public static IEnumerable<Feature> GetOutlineDerivedSketchFeatures(this ModelDoc2 modelDoc)
        {
            return SwDocFeatures.GetProfileFeatures(modelDoc).Where(x => x.Name == "BOARD_OUTLINE");
        }

        /// <summary>
        /// IsBoardSketchFeature also walks parents, so an extrusion qualifies when any sub feature
        /// is, or derives from, a tagged outline sketch.
        /// </summary>
        public static bool IsRegionExtrusionFeature(this Feature feature)
        {
            if (!feature.IsExtrusionFeature()) { return false; }

            if (feature.GetSubFeatures().Any(x => IsBoardSketchFeature(x)))
            {
                return true;
            }

            return false;
        }

        public static Feature GetBoardSketchFeature(ModelDoc2 modelDoc)
        {
            // First match in document order, or null when the part has no board sketch.
            return SwDocFeatures.GetDocumentFeatures(modelDoc).FirstOrDefault(x => IsBoardSketchFeature(x));
        }

        public static Sketch? GetBoardSketch(ModelDoc2 modelDoc)
        {
            Feature feature = GetBoardSketchFeature(modelDoc);
            // converting ISketch to Sketch
            dynamic dynFeature = feature?.GetSpecificFeature2();
            return (Sketch?)dynFeature;
        }

        /// <summary>
        /// Builds a shape from the edges of the region's first loop only and returns the first
        /// sub-contour; indexing [0] requires Contours to produce at least one.
        /// </summary>
        public static Contour GetSketchRegionContour(SketchRegion sketchRegion)
        {
            Loop2 l = sketchRegion.GetFirstLoop();
            dynamic dynShape = SwShapeFactory.GetSketchShape(l.GetEdges());
            GeometricShape shape = (GeometricShape)dynShape;
            return new Contours(shape).SubContours[0];
        }

        public static Contour GetSketchRegionContour(this GeometricShape shape)
        {
            return new Contours(shape).SubContours[0];
        }

        /// <summary>
        /// Null returns false, because null?.GetTypeName2() is null. Any non-profile feature also
        /// returns false at once, which stops the recursion through parents.
        /// </summary>
        public static bool IsBoardSketchFeature(this Feature? feature)
        {
            if (feature?.GetTypeName2() != "ProfileFeature") return false;

            foreach (var f in feature.GetSubFeatures())
            {
                dynamic dyn = f;
                var attr = dyn.GetSpecificFeature() as Attribute;
                if ((attr is not null) && (attr.GetName() == "MultiRegionBoardOutline")) return true;
            }

            // Parents are checked only after no sub feature carries the outline attribute; each
            // parent goes through the same test, so a chain of profile features is followed
            // upward.
            dynamic dynp = feature.GetParents();
            if (dynp is not null)
            {
                var p = (IEnumerable)dynp;
                foreach (var f in p)
                {
                    if (IsBoardSketchFeature(f as Feature)) return true;
                }
            }
            return false;
        }

        public static IEnumerable<Feature> GetRefPlaneFeatures(ModelDoc2 modelDoc)
        {
            return SwDocFeatures.GetDocumentFeatures(modelDoc).Where(x => IsRefPlaneFeature(x));
        }

        public static IEnumerable<Feature> GetCoordinateSystemFeatures(ModelDoc2 modelDoc)
        {
            return SwDocFeatures.GetDocumentFeatures(modelDoc).Where(x => IsCoordinateSystemFeature(x));
        }

        public static bool IsCoordinateSystemFeature(this Feature? feature)
        {
            return feature?.GetTypeName2() == "CoordSys";
        }

        public static bool IsRefPlaneFeature(this Feature? feature)
        {
            return feature?.GetTypeName2() == "RefPlane";
        }

        /// <summary>
        /// Uses GetTypeName, while IsConvertedSolidFeature checks the same type name through
        /// GetTypeName2.
        /// </summary>
        public static bool IsSheetMetalFeature(this Feature? feature)
        {
            return feature?.GetTypeName() == "SolidToSheetMetal";
        }
        /// <summary>
        /// Returns true when any child feature passes IsSheetMetalFeature. Otherwise it compares
        /// the extrusion's material property values with a reference array element by element,
        /// using exact double equality.
        /// </summary>
        public static bool IsSheetMetalExtrusion(Feature? extrusion)
        {
            if (extrusion is null) { return false; }
            dynamic children = extrusion.GetChildren();

            if (children is not null)
            {
                var enumerable2 = (IEnumerable)children;
                foreach (var feature2 in enumerable2)
                {
                    if (IsSheetMetalFeature(feature2 as Feature)) { return true; }
                }
            }

            // The reference array comes from SwMaterialUtil for the fixed code passed here.
            var rightMaterial = SwMaterialUtil.GetSheetMetalMaterial(173817u);

            // A non-double[] result or a length mismatch gives false; matching requires every
            // element to be equal.
            if (extrusion.GetMaterialPropertyValues() is double[] extrusionMaterialProperties && 
                extrusionMaterialProperties.Length == rightMaterial.Length)
            {
                for (int i = 0; i < extrusionMaterialProperties.Length; i++)
                {
                    if (extrusionMaterialProperties[i] != rightMaterial[i])
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        public static IEnumerable<Feature> GetConvertedSolidFeatures(ModelDoc2 modelDoc)
        {
            return SwDocFeatures.GetDocumentFeatures(modelDoc).Where(x => IsConvertedSolidFeature(x));
        }

        public static bool IsConvertedSolidFeature(this Feature? feature)
        {
            return feature?.GetTypeName2() == "SolidToSheetMetal";
        }

        public static IEnumerable<Feature> GetSpliLineFeatures(this ModelDoc2 modelDoc)
        {
            return SwDocFeatures.GetDocumentFeatures(modelDoc).Where(x => IsSpliLineFeature(x));
        }

        public static bool IsSpliLineFeature(this Feature? feature)
        {
            return feature?.GetTypeName2() == "PLine";
        }

        /// <summary>
        /// Region extrusions for which FillBoardRegionByExtrusion returns null are left out; each
        /// key is a newly built BoardRegion mapped to its own extrusion.
        /// </summary>
        public static Dictionary<BoardRegion, Feature> GetRegions(
            AssemblyDoc? baseAssembly,
            ModelDoc2? part,
            Dictionary<string, Component2> componentAssemblies,
            bool isRF20)
        {
            var result = new Dictionary<BoardRegion, Feature>();

            foreach (var region in GetRegionExtrusionFeatures(part))
            {
                var brd = FillBoardRegionByExtrusion(baseAssembly, part, componentAssemblies, region, isRF20);
                if (brd is not null)
                {
                    result.Add(brd, region);
                }
            }

            return result;
        }

        public static Feature? GetRegionExtrusionFeature(this ModelDoc2 outlinePart, string boardRegionName)
        {
            // Compares against the resolved region name, after prefix handling, with an exact
            // case-sensitive match; returns null if no extrusion matches.
            return GetRegionExtrusionFeatures(outlinePart).FirstOrDefault(x => boardRegionName == GetRegionNameForExtrusion(x));
        }

        /// <summary>
        /// Only the first attribute that has a region name parameter decides. A non-empty value is
        /// used after CutStart with "Region_". An empty value, or no such parameter at all, falls
        /// back to the feature name with "RFRegion_".
        /// </summary>
        private static string GetRegionNameForExtrusion(Feature? extrusion)
        {
            foreach (var feature in extrusion.GetSubFeatures())
            {
                dynamic dyn = feature;
                if (dyn.GetSpecificFeature() is Attribute memopPjAttr)
                {
                    Parameter p = (Parameter)memopPjAttr.GetParameter("MelnotroMechatronic_MultiRegionBoard_Region_Name");
                    if (p is not null)
                    {
                        string name = p.GetStringValue();
                        if (string.IsNullOrEmpty(name))
                        {
                            break;
                        }
                        return StringUtilities.CutStart(name, REGION_BLOCK_PREFIX);
                    }
                }
            }
            return StringUtilities.CutStart(extrusion.Name, EXTRUSION_FEATURE_PREFIX);
        }

        private static BoardRegion? FillBoardRegionByExtrusion(
            AssemblyDoc baseAssembly,
            ModelDoc2? modelDoc,
            Dictionary<string, Component2> componentAssemblies,
            Feature extrusion,
            bool isRF20)
        {
            // Casting a null assembly gives null, so the check below covers a missing assembly as
            // well.
            var assemblyModelDoc = (ModelDoc2)baseAssembly;
            if (modelDoc == null || assemblyModelDoc is null)
            {
                return null;
            }
            bool locked3d = false;
            int bottom = 0;
            var memopPjAttr = extrusion.GetSpecificAttribute(attr => attr.GetDefinition() == SwHostingService.RegisteredAttributes.MultiRegionBoardRegionAttributeDef.UnsafeObject);
            if (memopPjAttr is not null)
            {
                // The bottom offset is read only for RF20 projects and stays 0 otherwise.
                // Convert.ToInt32 rounds to the nearest even integer on ties, for example 2.5
                // gives 2 and 3.5 gives 4.
                bottom = (!isRF20) ? 0 : Convert.ToInt32(((Parameter)memopPjAttr.GetParameter("MelnotroMechatronic_MultiRegionBoard_Region_LayerZBottom")).GetDoubleValue());
                // The flag is stored as a double; any value above 0.5, such as 1.0, counts as
                // locked.
                locked3d = (((Parameter)memopPjAttr.GetParameter("MelnotroMechatronic_MultiRegionBoard_Region_IsLocked3d")).GetDoubleValue() > 0.5);
            }

            // Each Z value is converted to PCB units first and then shifted by the bottom offset,
            // so with a bottom of 3 a converted 10 becomes 13.
            var extrusionZRange = extrusion.GetExtrusionZRange().Convert(d => SwUnitConverter.SwToPcb(d) + bottom);
            var layers = GetRegionBoardLayers(modelDoc);
            var flex = IsSheetMetalExtrusion(extrusion);
            // A region extrusion without the region attribute is always marked for rebuild.
            var rebuildNeeded = memopPjAttr == null;
            // Runs only for rigid regions that have the attribute, in non-RF20 projects. The
            // checks run in order and each one runs only if the ones before it passed. The first
            // is a mate named region + "_MATE" in the first mate group that reports OK; when no
            // mate group exists this check is skipped. Then a coordinate system for the region
            // must exist and be OK. Finally, a component assembly keyed by the region name must
            // exist and its model must have a BOARD_OUTLINE profile feature.
            if (!flex && !rebuildNeeded && !isRF20)
            { // For RF old projects
                var groupFeature = GetGroupFeatures(assemblyModelDoc).FirstOrDefault();
                if (groupFeature != null)
                {
                    var mateName = GetComponentAssemblyMateName(GetRegionNameForExtrusion(extrusion));
                    if (!groupFeature.GetSubFeaturesByName(mateName).Any(x => x.IsOK()))
                    {
                        rebuildNeeded = true;
                    }
                }
                if (!rebuildNeeded)
                {
                    Feature? coordinateSystemFeature = CoordinateSystemHelper.GetCoordinateSystemForRegion(
                        baseAssembly,
                        modelDoc,
                        GetRegionNameForExtrusion(extrusion));
                    rebuildNeeded = (coordinateSystemFeature == null || !coordinateSystemFeature.IsOK());
                    if (!rebuildNeeded)
                    {
                        componentAssemblies.TryGetValue(GetRegionNameForExtrusion(extrusion), out var comp);
                        rebuildNeeded = (comp == null);
                        if (!rebuildNeeded)
                        {
                            rebuildNeeded = !GetOutlineDerivedSketchFeatures(comp.GetModelDoc() as ModelDoc2).Any();
                        }
                    }
                }
            }

            uint color = extrusion.GetExtrusionColor();
            // When the extrusion reports this fixed colour value, the colour is taken from the
            // document's material property values instead.
            if (color == 4286611584u)
            {
                color = (uint)SwDocFeatures.GetMaterialPropertyValuesFromArray(modelDoc.MaterialPropertyValues);
            }

            // Z values are rounded to int with Convert.ToInt32; Layers is the same list, read from
            // the document, for every region of the part.
            return new BoardRegion
            {
                Name = GetRegionNameForExtrusion(extrusion),
                IsFlex = flex,
                RegionLayerZTop = Convert.ToInt32(extrusionZRange.ZTop),
                RegionLayerZBottom = Convert.ToInt32(extrusionZRange.ZBottom),
                IsLocked3d = locked3d,
                IsRebuildNeeded = rebuildNeeded,
                Color = color,
                Layers = layers
            };
        }

        /// <summary>
        /// Layers are JSON in the "Region Board Layers" custom property; a null document or an
        /// empty property gives an empty list.
        /// </summary>
        private static List<BoardLayer> GetRegionBoardLayers(ModelDoc2? doc)
        {

            if (doc == null) { return new List<BoardLayer>(); }

            string layersString = SwDocumentService.GetDocumentCustomProperty(doc, "Region Board Layers");
            if (string.IsNullOrEmpty(layersString))
            {
                return new List<BoardLayer>();
            }

            List<BoardLayer> layers = JsonConvertWrapper.DeserializeObject<List<BoardLayer>>(layersString);
            return layers;
        }

        /// <summary>
        /// Copper layers come from the "Mechatronic CopperLayer Storage" custom property through
        /// GetCopperLayerFromStorage; a null document or an empty property gives an empty list.
        /// </summary>
        public static List<BoardCopperLayer> GetRegionCopperLayers(this ModelDoc2? doc)
        {

            if (doc == null) { return new List<BoardCopperLayer>(); }

            string layersString = SwDocumentService.GetDocumentCustomProperty(doc, "Mechatronic CopperLayer Storage");
            if (string.IsNullOrEmpty(layersString))
            {
                return new List<BoardCopperLayer>();
            }

            var layers = layersString.GetCopperLayerFromStorage();

            return layers.ToList();
        }

        /// <summary>
        /// Plain concatenation, for example "Flex1" gives "Flex1_MATE"; FillBoardRegionByExtrusion
        /// looks up mate group sub features by this name.
        /// </summary>
        public static string GetComponentAssemblyMateName(string boardRegionName)
        {
            return boardRegionName + "_MATE";
        }

        public static BoardZRange GetBoardRegionExtrusionZRange(ModelDoc2 outlinePart, string boardRegionName)
        {
            // An empty name skips the lookup and goes straight to the combined range of all region
            // extrusions.
            Feature? regionExtrusion = !string.IsNullOrEmpty(boardRegionName) ? GetRegionExtrusionFeature(outlinePart, boardRegionName) : null;
            if (regionExtrusion != null)
            {
                int bottom = 0;
                var memopPjAttr = regionExtrusion.GetSpecificAttribute(attr => attr.GetDefinition() == SwHostingService.RegisteredAttributes.MultiRegionBoardRegionAttributeDef.UnsafeObject);
                if (memopPjAttr is not null)
                {
                    // Unlike FillBoardRegionByExtrusion, the bottom offset is applied whatever the
                    // project kind.
                    bottom = Convert.ToInt32(((Parameter)memopPjAttr.GetParameter("MelnotroMechatronic_MultiRegionBoard_Region_LayerZBottom")).GetDoubleValue());
                }
                return regionExtrusion.GetExtrusionZRange().Convert(d => SwUnitConverter.SwToPcb(d) + bottom);
            }
            return GetMaxBoardZRange(outlinePart);
        }

        /// <summary>
        /// Starts from opposite extremes and widens over every region extrusion, with no unit
        /// conversion. For example, ranges (top 0.002, bottom 0) and (0.003, 0.001) give (0.003,
        /// 0).
        /// </summary>
        public static BoardZRange GetMaxBoardZRange(ModelDoc2 outlinePart)
        {
            double max = Double.MinValue;
            double min = Double.MaxValue;
            foreach (Feature regionExtrusion in GetRegionExtrusionFeatures(outlinePart))
            {
                BoardZRange range = regionExtrusion.GetExtrusionZRange();
                if (max < range.ZTop)
                {
                    max = range.ZTop;
                }
                if (min > range.ZBottom)
                {
                    min = range.ZBottom;
                }
            }
            // With no region extrusions both sentinels are untouched, and the range (0, 0) is
            // returned.
            if ((max == Double.MinValue) || (min == Double.MaxValue))
            {
                return new BoardZRange(0, 0);
            }
            return new BoardZRange(max, min);
        }

        /// <summary>
        /// Widens rangeZ to cover the document's converted range. For example, rangeZ (100, 0) and
        /// a document range of (120, 10) give (120, 0). A part with no extrusions still contributes
        /// (0, 0), so rangeZ (100, 20) becomes (100, 0).
        /// </summary>
        public static BoardZRange GetMaxBoardZRange(ModelDoc2 part, BoardZRange rangeZ)
        {
            BoardZRange zRange = GetMaxBoardZRange(part).Convert(d => SwUnitConverter.SwToPcb(d));
            if (zRange.ZTop > rangeZ.ZTop)
            {
                rangeZ = new BoardZRange(zRange.ZTop, rangeZ.ZBottom);
            }
            if (zRange.ZBottom < rangeZ.ZBottom)
            {
                rangeZ = new BoardZRange(rangeZ.ZTop, zRange.ZBottom);
            }
            return rangeZ;
        }

        public static List<double> GetFlexRegionThicknessRange(this ModelDoc2 currDoc)
        {
            return GetAdRegionThicknessRange(currDoc, true);
        }

        public static List<double> GetRigidRegionThicknessRange(this ModelDoc2 currDoc)
        {
            return GetAdRegionThicknessRange(currDoc, false);
        }

        /// <summary>
        /// SortedSet drops duplicate thicknesses and returns them in ascending order. Only
        /// extrusions of the requested kind that carry a region name parameter count, and each
        /// counts once because of the break. The thickness is taken without unit conversion.
        /// </summary>
        private static List<double> GetAdRegionThicknessRange(ModelDoc2 currDoc, bool forFlex)
        {
            SortedSet<double> result = new SortedSet<double>();

            foreach (var regionExtrusion in GetRegionExtrusionFeatures(currDoc))
            {
                if (forFlex == IsSheetMetalExtrusion(regionExtrusion))
                {
                    foreach (var feature in regionExtrusion.GetSubFeatures())
                    {
                        dynamic dyn = feature;
                        if (dyn.GetSpecificFeature() is Attribute attr)
                        {
                            dynamic attrParam = attr.GetParameter("MelnotroMechatronic_MultiRegionBoard_Region_Name");
                            if (attrParam != null)
                            {
                                result.Add(regionExtrusion.GetExtrusionZRange().Thickness);
                                break;
                            }
                        }
                    }
                }
            }
            return result.ToList();
        }

        /// <summary>
        /// Returns true at the first region extrusion that has an attribute with the region name
        /// parameter.
        /// </summary>
        public static bool IsRegionEntity(ModelDoc2 doc)
        {
            foreach (var region in GetRegionExtrusionFeatures(doc))
            {
                foreach (var feature in region.GetSubFeatures())
                {
                    dynamic dyn = feature;
                    if (dyn.GetSpecificFeature() is Attribute attr)
                    {
                        dynamic attrParam = attr.GetParameter("MelnotroMechatronic_MultiRegionBoard_Region_Name");
                        if (attrParam != null)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public static IEnumerable<Feature> GetAdBendFeatures(ModelDoc2 modelDoc)
        {
            // Keeps bends for which GetSpecificAttribute with a null predicate returns a value;
            // the type-name check is already done by GetBendFeatures.
            return GetBendFeatures(modelDoc).Where(f => f.GetSpecificAttribute(null) != null);
        }

        public static IEnumerable<Feature> GetAdBendFeatures(IEnumerable<Feature> bendFeatures)
        {
            return bendFeatures.Where(f => IsAdBendFeature(f));
        }

        public static bool IsAdBendFeature(Feature bendFeature)
        {
            return bendFeature.GetTypeName2() == "SM3dBend"
                && bendFeature.GetSpecificAttribute(null) != null;
        }

        /// <summary>
        /// Maps each active bend's sketch line into model coordinates, converts it to PCB units and
        /// compares it with the given line. Start is compared with start and end with end, each
        /// within 20, so a line drawn in the opposite direction does not match. Every matching bend
        /// is removed, not only the first.
        /// </summary>
        public static void DeleteBend(ModelDoc2 flexModelDoc, BendingLine bendingLine)
        {
            IEnumerable<Feature> bends = GetBendFeatures(flexModelDoc).GetActiveFeatures();
            if (!bends.Any()) return;
            foreach (Feature bend in bends)
            {
                SketchLine bendingLineFromFlex = BendingExporter.FindBendingLine(bend, out Sketch profileSketch);
                if (bendingLineFromFlex == null || bend.GetDefinition() is not SketchedBendFeatureData)
                {
                    MechatronicAddin.ErrorHandlingService.LogWarning("RF20. Cannot calculate bend '" + bend.Name + "'");
                    // A bend whose line or definition cannot be read is skipped, and the scan
                    // goes on with the later bends.
                    continue;
                }
                dynamic pSP = bendingLineFromFlex.GetStartPoint2();
                dynamic pEP = bendingLineFromFlex.GetEndPoint2();
                // Inverting the model-to-sketch transform maps sketch points into model space;
                // only X and Y are used, and Z is set to 0.
                var transfmiColl = (MathTransform)profileSketch.ModelToSketchTransform.Inverse();
                var dataColl = (double[])transfmiColl.ArrayData;
                double[] dataFSP = SwHoleWzdSketch.Transform2D(dataColl, pSP.X, pSP.Y);
                double[] dataEP = SwHoleWzdSketch.Transform2D(dataColl, pEP.X, pEP.Y);
                var line = new BoardLine(
                    new BoardPoint(SwUnitConverter.SwToPcb(dataFSP[0]), SwUnitConverter.SwToPcb(dataFSP[1]), 0),
                    new BoardPoint(SwUnitConverter.SwToPcb(dataEP[0]), SwUnitConverter.SwToPcb(dataEP[1]), 0));
                if (line.StartPoint.IsCloseTo(((BoardLine)bendingLine).StartPoint, 20)
                    && line.EndPoint.IsCloseTo(((BoardLine)bendingLine).EndPoint, 20))
                {
                    // The bend is suppressed and deleted before its profile sketch. Clearing the
                    // selection after each EditDelete keeps the second delete to the sketch alone.
                    bend.SetSuppression((int)swFeatureSuppressionAction_e.swSuppressFeature);
                    bend.Select2(true, 0);
                    flexModelDoc.EditDelete();
                    flexModelDoc.ClearSelection2(true);
                    ((Feature)profileSketch).Select2(true, 0);
                    flexModelDoc.EditDelete();
                    flexModelDoc.ClearSelection2(true);
                }
            }
        }

        /// <summary>
        /// Deletes every bend in a single EditDelete and then all their profile sketches in a
        /// second one.
        /// </summary>
        public static void DeleteBends(ModelDoc2 partModelDoc)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, false))
            {
                IEnumerable<Feature> bends = GetBendFeatures(partModelDoc);
                if (!bends.Any()) return;
                var profileSketches = new List<Sketch?>();
                // Cleared first so the appending Select2 calls build a selection made only of
                // bends.
                partModelDoc.ClearSelection2(true);
                foreach (var bend in bends)
                {
                    // Profile sketches are collected while the bends still exist, since
                    // FindProfileSketch reads each bend's sub features.
                    Sketch? profileSketch = FindProfileSketch(bend);
                    if (profileSketch is not null)
                    {
                        profileSketches.Add(profileSketch);
                    }
                    bend.Select2(true, 0);
                }
                partModelDoc.EditDelete();
                partModelDoc.ClearSelection2(true);
                foreach (var profileSketch in profileSketches)
                {
                    ((Feature?)profileSketch)?.Select2(true, 0);
                }
                partModelDoc.EditDelete();
                partModelDoc.ClearSelection2(true);
            }
        }

        /// <summary>
        /// Returns the first ProfileFeature sub feature whose specific feature is a Sketch, or null
        /// when none is.
        /// </summary>
        public static Sketch? FindProfileSketch(Feature feature)
        {
            foreach (Feature profileFeature in feature.GetSubFeaturesByTypeName2("ProfileFeature").ToList())
            {
                if (profileFeature.GetSpecificFeature2() is Sketch profileSketch)
                {
                    return profileSketch;
                }
            }
            return null;
        }
    }
}
