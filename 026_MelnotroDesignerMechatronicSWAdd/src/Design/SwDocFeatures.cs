/*
 * Static helpers over the SolidWorks interop objects of a board part: they walk the feature tree,
 * classify features by their type-name strings, find attributes that link features or faces to
 * registered definitions, read geometry such as faces, edges and Z ranges, and edit the part
 * through the selection. Most queries start from GetDocumentFeatures, which reads the top-level
 * tree eagerly, and from GetSubFeatures, which yields child features lazily. Attribute lookups
 * compare each attribute's GetDefinition with a definition object held by
 * SwHostingService.RegisteredAttributes. Suppress and delete both work by clearing the document
 * selection, selecting the targets and then issuing a single Edit command. The Mark methods create
 * attribute instances on features and fill in their named parameters.
 */
using SolidWorks.Interop.sldworks;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.swconst;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Plugin.Common;
using Melnotro.Designer.Mechatronic.SolidSDK;
using Attribute = SolidWorks.Interop.sldworks.Attribute;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design
{
    public static class SwDocFeatures
    {
        #region Feature String Definitions
        public const string FeatureBoardExtrusionName = "Board";

        /// <summary>
        /// Type names, as GetTypeName2 reports them, that a board part may contain: tree folders,
        /// sketches, extrusions and cuts, sheet-metal features and reference geometry.
        /// </summary>
        public static readonly string[] SupportedBoardFeatures = new[] { "CommentsFolder", "FavoriteFolder", "HistoryFolder", "SelectionSetFolder", "SensorFolder", "DocsFolder", "DetailCabinet", "SurfaceBodyFolder", "SolidBodyFolder", "EnvFolder", "InkMarkupFolder", "EqnFolder", "MaterialFolder", "CutListFolder", "ConfigTableFolder", "RefPlane", "OriginProfileFeature", "ProfileFeature", "Extrusion", "Attribute", "HoleWzd", "ICE", "Cut", "SketchHole", "SheetMetal", "SolidToSheetMetal", "CoordSys", "SM3dBend", "FlatPattern", "UnFold", "PLine", "CombineBodies", "ExtruRefSurface", "RefAxis", "RefPoint" };
        /// <summary>
        /// These type strings are compared with GetTypeName or GetTypeName2. A boss extrude reports
        /// Boss from the first call and ICE from the second, so both constants are needed to
        /// recognise it.
        /// </summary>
        public const string FeatureTypeStringExtrusion = "Extrusion";
        public const string FeatureTypeStringCut = "Cut";
        public const string FeatureTypeStringInstant3D = "ICE";
        public const string FeatureTypeStringSketch = "ProfileFeature";
        public const string FeatureTypeStringSheetMetal = "SheetMetal";
        public const string FeatureTypeStringBoss = "Boss";
        public const string FeatureTypeStringSketchHole = "SketchHole";
        public const string FeatureTypeStringBend = "SM3dBend";
        public const string FeatureTypeStringOneBend = "OneBend";

        public const string FeatureTypeStringUnfold = "UnFold";
        public const string FeatureTypeStringUiBend = "UiBend";
        public const string FeatureTypeStringMateGroup = "MateGroup";
        public const string FeatureTypeStringRefPlane = "RefPlane";
        public const string FeatureTypeStringToSheetMetal = "SolidToSheetMetal";
        public const string FeatureTypeStringCoordinateSystem = "CoordSys";
        public const string FeatureTypeStringConvertedSolid = "SolidToSheetMetal";
        public const string FeatureTypeStringSplitLine = "PLine";
        public const string FeatureTypeStringReference = "Reference";
        #endregion


        public const string FeatureSurfaceExtrude = "ExtruRefSurface";
        /// <summary>
        /// IsBoardExtrusionFeature checks this attribute name as a fallback when an attribute's
        /// definition is not the registered board extrusion definition.
        /// </summary>
        public const string BoardFeatureAttributeName = "Board Extrusion";
        public const string ConvertSolidFeatureName = "Convert-Solid";
        public const string BoardTopFaceAttributeName = "Board Top Face";
        public const string BoardBottomFaceAttributeName = "Board Bottom Face";


        public const string SelectTypeFace = "FACE";

        /// <summary>
        /// Per-component tolerance used by FindAllFacesWithNormal. A normal component of 0.9999995
        /// matches 1.0, but 0.99999 does not.
        /// </summary>
        public const double CloseEpsilon = 1e-6;


        /// <summary>
        /// GetMaterialPropertyValuesFromArray returns this value when any colour channel comes out
        /// negative.
        /// </summary>
        public const uint DefaultGrayRegionColor = 0xFF808080;

        /// <summary>
        /// Mirrors the integer codes returned by Face2.GetShellType. FindAllFacesWithNormal skips
        /// faces whose shell is InternalShell.
        /// </summary>
        public enum ShellType
        {
            OpenShell = 0,

            InternalShell = 1, // Hollow Shell in SolidWorks UI.

            ExternalShell = 2,
        }

        /// <summary>
        /// Walks FirstFeature and then GetNextFeature until null, collecting every feature eagerly.
        /// A null document yields an empty list. A COM failure while advancing is rethrown as
        /// InformationMessageException, with the localized message and the original as the inner
        /// exception, and the features collected so far are lost.
        /// </summary>
        public static List<Feature> GetDocumentFeatures(this ModelDoc2 modelDoc)
        {
            var resultList = new List<Feature>();
            if (modelDoc == null)
            {
                return resultList;
            }

            var feature = (Feature)modelDoc.FirstFeature();
            while (feature != null)
            {
                resultList.Add(feature);

                try
                {
                    feature = (Feature)feature.GetNextFeature();
                }
                catch (Exception ex)
                {
                    throw new InformationMessageException(
                        string.Format(
                            Melnotro.Designer.Mechatronic.SWAddIn.Properties.LocalizedStrings.Unable_retrieve_document_feature,
                            ex.Message), ex);
                }
            }

            return resultList;
        }

        public static IEnumerable<Feature> GetDocumentFeaturesByTypeName2(ModelDoc2 modelDoc, string featureTypeName2)
        {
            // Filters the whole tree by an exact, case-sensitive GetTypeName2 match. For example,
            // passing ProfileFeature returns every sketch feature.
            return GetDocumentFeatures(modelDoc).Where(x => x.GetTypeName2() == featureTypeName2);
        }

        /// <summary>
        /// Returns the first attribute sub-feature that passes predicate. With no predicate the
        /// first attribute wins, and null means nothing matched. A null feature has no sub-features
        /// and so also gives null.
        /// </summary>
        public static Attribute GetSpecificAttribute(this Feature feature, Func<Attribute, bool> predicate = null)
        {
            foreach (Feature subFeature in feature.GetSubFeatures())
            {
                Attribute attribute;
                if ((attribute = subFeature.GetSpecificFeature() as Attribute) != null)
                {
                    if (predicate == null || predicate(attribute))
                    {
                        return attribute;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Use this method to get sub-features of document features or to get sub-features from any feature
        /// </summary>
        /// <param name="parentFeature"></param>
        /// <returns></returns>
        public static IEnumerable<Feature> GetSubFeatures(this Feature parentFeature)
        {
            // The null-conditional makes a null parent produce an empty sequence. Because this is
            // an iterator, nothing is read until the caller enumerates. A failure in
            // GetNextSubFeature then surfaces as InformationMessageException after the earlier
            // sub-features have already been yielded.
            Feature subFeature = parentFeature?.GetFirstSubFeature() as Feature;
            while (subFeature != null)
            {
                yield return subFeature;

                try
                {
                    subFeature = subFeature.GetNextSubFeature() as Feature;
                }
                catch (Exception ex)
                {
                    throw new InformationMessageException(
                        string.Format(
                            Melnotro.Designer.Mechatronic.SWAddIn.Properties
                                .LocalizedStrings.Unable_retrieve_subfeature,
                            ex.Message), ex);
                }
            }
        }

        public static Feature GetSketchSubFeature(this Feature parentFeature)
        {
            return parentFeature.GetSubFeatures().FirstOrDefault(x => x.GetSpecificFeature() is Sketch);
        }

        public static IEnumerable<Feature> GetSubFeaturesByTypeName2(this Feature parentFeature, string typeName2)
        {
            return parentFeature.GetSubFeatures().Where(x => x.GetTypeName2() == typeName2);
        }

        public static IEnumerable<Feature> GetSubFeaturesByName(this Feature parentFeature, string mateName)
        {
            // Matches the Name property exactly. Every sub-feature with that name is returned, not
            // just the first.
            return parentFeature.GetSubFeatures().Where(x => x.Name == mateName);
        }

        /// <summary>
        /// Pairs each feature with its first attribute sub-feature whose definition is
        /// attributeDef, and stops scanning that feature at the match. An error on one feature is
        /// logged and the loop moves on, so that feature is simply missing from the result.
        /// </summary>
        public static IEnumerable<KeyValuePair<Feature, Attribute>> TryFindFeaturesWithAttribute(IEnumerable<Feature> features, AttributeDef attributeDef)
        {
            var resultList = new List<KeyValuePair<Feature, Attribute>>();
            foreach (var feature in features)
            {
                try
                {
                    foreach (var subFeature in feature.GetSubFeatures())
                    {
                        Attribute attribute;
                        if ((attribute = subFeature.GetSpecificFeature() as Attribute) != null)
                        {
                            // This is reference equality between the interop definition objects.
                            if ((AttributeDef)attribute.GetDefinition() == attributeDef)
                            {
                                resultList.Add(new KeyValuePair<Feature, Attribute>(feature, attribute));
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MechatronicAddin.ErrorHandlingService.LogError(
                        string.Format(
                            Melnotro.Designer.Mechatronic.SWAddIn.Properties.LocalizedStrings.Unable_process_feature,
                            feature.Name, ex.Message), ex);
                }
            }
            return resultList;
        }

        /// <summary>
        /// The top face is the first non-internal face of the board extrusion whose normal is +Z
        /// within CloseEpsilon. The result is null when there is no board extrusion or no face
        /// matches.
        /// </summary>
        public static Face2 FindBoardTopFace(ModelDoc2 modelDoc)
        {
            var boardExtrusion = GetBoardExtrusionFeature(modelDoc);
            if (boardExtrusion == null)
            {
                return null;
            }

            return FindFirstFaceWithNormal(boardExtrusion, 0.0, 0.0, 1.0);
        }

        public static Feature GetBoardExtrusionFeature(this ModelDoc2 modelDoc)
        {
            return GetDocumentFeatures(modelDoc).FirstOrDefault(x => IsBoardExtrusionFeature(x));
        }

        /// <summary>
        /// A feature counts as the board only if IsExtrusionFeature accepts it and it carries an
        /// attribute sub-feature that either uses the registered board extrusion definition or is
        /// named Board Extrusion.
        /// </summary>
        public static bool IsBoardExtrusionFeature(this Feature feature)
        {
            if (!IsExtrusionFeature(feature))
            {
                return false;
            }

            foreach (var subFeature in feature.GetSubFeatures())
            {
                Attribute attribute;
                if ((attribute = subFeature.GetSpecificFeature() as Attribute) != null)
                {
                    if ((AttributeDef)attribute.GetDefinition() == SwHostingService.RegisteredAttributes.BoardExtrusionFeatureAttributeDef.UnsafeObject)
                    {
                        return true;
                    }

                    // Possibly obsolete check.
                    if (attribute.GetName().Equals(BoardFeatureAttributeName))
                    {
                        return true;
                    }

                }
            }

            return false;
        }


        /// <summary>
        /// Returns the first visible solid body whose feature list contains a feature with the same
        /// ID as the given one. The document is cast to PartDoc, so it must be a part. Null means
        /// there are no bodies or no body matched.
        /// </summary>
        public static Body2 FindBodyWithFeature(ModelDoc2 modelDoc, Feature feature)
        {
            // Matching by GetID does not depend on the body returning the very same Feature
            // references.
            int featureId = feature.GetID();
            object[] bodies = ((PartDoc)modelDoc).GetBodies2((int)swBodyType_e.swSolidBody, true);
            if (bodies == null)
            {
                return null;
            }

            foreach (Body2 body in bodies)
            {
                object[] features = body.GetFeatures();
                if (features != null)
                {
                    foreach (Feature f in features)
                    {
                        if (f.GetID() == featureId)
                        {
                            return body;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Maps each feature to its first attribute sub-feature whose definition is the interop
        /// object inside attributeDef. There is no per-feature catch, unlike
        /// TryFindFeaturesWithAttribute, so a failed sub-feature walk propagates as
        /// InformationMessageException.
        /// </summary>
        public static Dictionary<Feature, Attribute> GetAttributedFeatures(ModelDoc2 modelDoc, SolidAttributeDef attributeDef)
        {
            var result = new Dictionary<Feature, Attribute>();
            var features = SwDocFeatures.GetDocumentFeatures(modelDoc);
            foreach (var feature in features)
            {
                var subFeatures = feature.GetSubFeatures();
                foreach (var subFeature in subFeatures)
                {
                    Attribute attribute;
                    if ((attribute = subFeature.GetSpecificFeature() as Attribute) != null)
                    {
                        if ((AttributeDef)attribute.GetDefinition() == attributeDef.UnsafeObject)
                        {
                            // Only the first matching attribute per feature is kept.
                            if (!result.ContainsKey(feature))
                            {
                                result.Add(feature, attribute);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Requests the sketch's reference entity, passing the datum-plane select type through
        /// status. Returns null when there is no reference or the result is not an Entity.
        /// </summary>
        public static Entity GetSketchReferencePlane(this Sketch sketch)
        {
            int status = (int)swSelectType_e.swSelDATUMPLANES;
            var plane = sketch.GetReferenceEntity(ref status);
            if (plane == null)
            {
                return null;
            }

            return plane as Entity;
        }


        /// <summary>
        /// Returns the first face carrying an instance of attributeDef whose entity is not
        /// ambiguous, deleted, invalid or suppressed, and passes that attribute out. When no face
        /// qualifies, both results are null.
        /// </summary>
        public static Face2 TryFindFaceWithAttribute(IEnumerable<Face2> faces, AttributeDef attributeDef, out Attribute attribute)
        {
            foreach (var face in faces)
            {
                // Only instance 0 is looked up, so a face with several instances of the definition
                // is judged by the first one alone.
                var attr = ((Entity)face).FindAttribute(attributeDef, 0) as Attribute;

                Attribute testAttr = attr;

                if (testAttr != null && !testAttr.GetEntityState((int)swAssociatedEntityStates_e.swIsEntityAmbiguous)
                                  && !testAttr.GetEntityState((int)swAssociatedEntityStates_e.swIsEntityDeleted)
                                    && !testAttr.GetEntityState((int)swAssociatedEntityStates_e.swIsEntityInvalid)
                                     && !testAttr.GetEntityState((int)swAssociatedEntityStates_e.swIsEntitySuppressed))
                {
                    attribute = testAttr;
                    return face;
                }
            }

            attribute = null;

            return null;
        }

        /// <summary>
        /// Same search, with the found attribute discarded.
        /// </summary>
        public static Face2 TryFindFaceWithAttribute(IEnumerable<Face2> faces, AttributeDef attributeDef)
        {
            Attribute dmy;
            return TryFindFaceWithAttribute(faces, attributeDef, out dmy);
        }


        /// <summary>
        /// Deletes at most one valid top-side and one valid bottom-side face attribute from the
        /// feature's faces. The two lookups scan the faces independently, and a side with no
        /// attribute is skipped.
        /// </summary>
        public static void DeleteTopBottomFaceAttributesFromFeature(Feature extrusion)
        {
            var features = GetFeatureFaces(extrusion);
            Attribute topSideAttribute;
            TryFindFaceWithAttribute(features, SwHostingService.RegisteredAttributes.BoardTopSideFaceAttributeDef.UnsafeObject, out topSideAttribute);
            if (topSideAttribute != null)
            {
                topSideAttribute.Delete(true);
            }

            Attribute bottomSideAttribute;
            TryFindFaceWithAttribute(features, SwHostingService.RegisteredAttributes.BoardBottomSideFaceAttributeDef.UnsafeObject, out bottomSideAttribute);
            if (bottomSideAttribute != null)
            {
                bottomSideAttribute.Delete(true);
            }
        }

        public static IEnumerable<Edge> GetEdgesDistinct(this Feature thisFeature)
        {
            // Flattens the edges of every face and removes duplicates, so an edge shared by two
            // faces appears once. The result is materialised into a list using the default
            // equality of the interop objects.
            return
                ((object[])thisFeature.GetFaces())
                    .SelectMany(f => (object[])((Face2)f).GetEdges())
                    .Select(f => f)
                    .Distinct()
                    .OfType<Edge>()
                    .ToList();
        }

        /// <summary>
        /// True when any edge of this feature equals an edge of the other. Each Contains scans the
        /// other list, so the cost grows with the product of the two edge counts.
        /// </summary>
        public static bool HasCommonEdges(this Feature thisFeature, Feature otherFeature)
        {
            var allEdgesThisFeature = GetEdgesDistinct(thisFeature);
            var allEdgesOtherFeature = GetEdgesDistinct(otherFeature);
            return allEdgesThisFeature.Any(f => allEdgesOtherFeature.Contains(f));
        }

        #region Feature helpers



        public static bool IsPureSketchFeature(this Feature f)
        {
            // A standalone sketch has the ProfileFeature type, no owning feature that absorbed it,
            // and a Sketch as its specific feature.
            return f.GetTypeName2() == FeatureTypeStringSketch && f.GetOwnerFeature() == null && f.GetSpecificFeature() is Sketch;
        }

        public static bool IsBossExtrudeSketchFeature(this Feature f)
        {
            // Matches a sketch absorbed by an Instant3D boss extrude, whose owner reports Boss
            // from GetTypeName and ICE from GetTypeName2.
            return f.GetOwnerFeature() != null &&
                   f.GetOwnerFeature().GetTypeName2() == FeatureTypeStringInstant3D &&
                   f.GetOwnerFeature().GetTypeName() == FeatureTypeStringBoss &&
                   f.GetSpecificFeature() is Sketch;
        }

        public static string GetDisplayFeatureName(this Feature f)
        {
            // An absorbed boss-extrude sketch takes its owner's name. Every other feature keeps
            // its own name.
            if (IsBossExtrudeSketchFeature(f))
            {
                return f.GetOwnerFeature().Name;
            }

            return f.Name;
        }

        /// <summary>
        /// Both public wrappers return only the features that were actually selected for the
        /// change.
        /// </summary>
        public static IEnumerable<Feature> SuppressFeatures(ModelDoc2 partDoc,
            IEnumerable<Feature> features)
        {
            return SuppressFeatures(partDoc, true, features);
        }

        public static IEnumerable<Feature> UnsuppressFeatures(ModelDoc2 partDoc,
            IEnumerable<Feature> features)
        {
            return SuppressFeatures(partDoc, false, features);
        }

        private static IEnumerable<Feature> SuppressFeatures(ModelDoc2 partDoc,
            bool suppress, IEnumerable<Feature> features)
        {
            var suppressedFeatures = new List<Feature>();
            // Null or empty input returns before the selection is touched.
            if (features == null || !features.Any())
            {
                return suppressedFeatures;
            }

            var selMgr = (SelectionMgr)partDoc.SelectionManager;
            // The selection list is suspended and cleared so that the Edit command below acts only
            // on the features chosen here. ResumeSelectionList at the end restores it.
            selMgr.SuspendSelectionList();
            partDoc.ClearSelection2(true);

            // Features already in the target state are skipped, so an already-suppressed feature
            // is neither selected nor returned. Select(true) appends to the current selection.
            foreach (Feature featureToSelect in features.Where(x => x != null && !(x.IsSuppressed() == suppress)))
            {
                if (featureToSelect.Select(true) == false)
                {
                    var suppressionWord = suppress ? "suppressing" : "unsuppressing";
                    MechatronicAddin.ErrorHandlingService.LogWarning($"Cannot select feature '{featureToSelect.Name}' for {suppressionWord}.");
                    // A feature that cannot be selected is logged and left out of both the edit
                    // and the returned list.
                    continue;
                }
                suppressedFeatures.Add(featureToSelect);
            }

            // One Edit command covers the whole selection. When nothing was selected, no command
            // runs.
            if (selMgr.GetSelectedObjectCount() > 0)
            {
                if (suppress)
                {
                    partDoc.EditSuppress2();
                }
                else
                {
                    partDoc.EditUnsuppress2();
                }
            }
            selMgr.ResumeSelectionList();
            return suppressedFeatures;
        }

        /// <summary>
        /// Gets a single Uint32 representation for a color whose component vauelues
        /// are in an array.  The colorValuesArray is a 0-1 double array of the
        /// form R-G-B-A.  Will 
        /// return a gray value if the submitted array is invalid.
        /// </summary>
        /// <param name="material"></param>
        /// <returns></returns>
        public static uint GetMaterialPropertyValuesFromArray(double[] material)
        {
            // Scales the 0..1 channels to 0..255 by truncation, so 0.5 becomes 127. Only the first
            // three entries are read, and the alpha entry is ignored.
            int R = (int)(material[0] * 255);
            int G = (int)(material[1] * 255);
            int B = (int)(material[2] * 255);

            if (R < 0 || G < 0 || B < 0)
            {
                return DefaultGrayRegionColor;
            }

            // Alpha is 0 and the channels are passed in B, G, R order, so red lands in the lowest
            // byte. For example, R=255, G=0, B=0 gives 0x000000FF.
            var color = System.Drawing.Color.FromArgb(0, B, G, R);
            return (uint)color.ToArgb();

        }

        public static uint GetExtrusionColor(this Feature extrusion)
        {
            // Reads the material values for all configurations and packs them with
            // GetMaterialPropertyValuesFromArray.
            return GetMaterialPropertyValuesFromArray(extrusion.GetMaterialPropertyValues2((int)swInConfigurationOpts_e.swAllConfiguration, null));
        }

        public static bool IsOK(this Feature feature)
        {
            return feature.GetErrorCode() == 0;
        }

        public static bool IsActive(this Feature feature)
        {
            // Active means the feature has error code 0, is not behind the rollback bar and is not
            // suppressed. GetActiveFeatures applies this test lazily.
            return IsOK(feature) && !feature.IsRolledBack() && !feature.IsSuppressed();
        }

        public static IEnumerable<Feature> GetActiveFeatures(this IEnumerable<Feature> features)
        {
            return features.Where(x => IsActive(x));
        }

        public static IEnumerable<Face2> GetFeatureFaces(this Feature feature)
        {
            // A feature without faces returns null here, which becomes an empty sequence. Entries
            // that are not Face2 are dropped.
            var faces = (object[])feature.GetFaces();
            if (faces == null)
            {
                return new Face2[0];
            }

            return faces.OfType<Face2>();
        }

        /// <summary>
        /// Collects the distinct face edges that have both a start and an end vertex. When
        /// fromPoint is given, only edges with an end vertex within tolerance of that point are
        /// kept.
        /// </summary>
        public static IEnumerable<Edge> GetFeatureEdges(this Feature feature, double[] fromPoint = null)
        {
            // The set stops an edge shared by two faces from being counted twice.
            HashSet<Edge> processedEdges = new HashSet<Edge>();

            foreach (var face in GetFeatureFaces(feature))
            {
                var edges = face.GetEdges();
                if (edges != null)
                {
                    foreach (Edge edge in edges)
                    {
                        var startVertex = (Vertex)edge.GetStartVertex();
                        var endVertex = (Vertex)edge.GetEndVertex();
                        if (startVertex != null && endVertex != null)
                        {
                            if (fromPoint != null)
                            {
                                var point = startVertex.GetPoint();
                                var point2 = endVertex.GetPoint();
                                // If you deal with vertices not adjacent to the given point, assume it's one
                                // of these cases where some adjacent edges are not returned.
                                // NOTE: This might not be the best way to deal with this issue, but tests
                                // have been passing since implemented.  This is done to avoid the potential
                                // edges double counting in their lengths.
                                if (!(SwMathExtenstions.SwPointsAreClose(fromPoint, point) ||
                                     SwMathExtenstions.SwPointsAreClose(fromPoint, point2)))
                                {
                                    continue;
                                }
                            }

                            if (!processedEdges.Contains(edge))
                            {
                                processedEdges.Add(edge);
                            }
                        }
                    }
                }
            }

            return processedEdges;
        }

        /// <summary>
        /// Maps each edge from GetFeatureEdges, under the same fromPoint filter, to the
        /// straight-line distance between its start and end vertices. The edges come from a set, so
        /// Add never meets a duplicate key.
        /// </summary>
        public static Dictionary<Edge, double> GetFeatureEdgesWithLength(this Feature feature, double[] fromPoint = null)
        {
            var dict = new Dictionary<Edge, double>();
            foreach (var edge in GetFeatureEdges(feature, fromPoint))
            {
                var startVertex = (Vertex)edge.GetStartVertex();
                var endVertex = (Vertex)edge.GetEndVertex();
                var startPos = startVertex.GetPoint();
                var endPos = endVertex.GetPoint();
                var distance = SwMathExtenstions.SwPointToPointDistance((double[])startPos, (double[])endPos);
                dict.Add(edge, distance);
            }

            return dict;
        }


        public static Face2 FindFirstFaceWithNormal(this Feature feature, double normalX, double normalY, double normalZ)
        {
            return FindAllFacesWithNormal(feature, normalX, normalY, normalZ).FirstOrDefault();
        }

        /// <summary>
        /// Lazily yields the faces whose Normal equals the requested vector component by component
        /// within CloseEpsilon, skipping faces on an internal shell. For example, (0,0,1) selects
        /// the faces facing +Z.
        /// </summary>
        public static IEnumerable<Face2> FindAllFacesWithNormal(this Feature feature, double normalX, double normalY, double normalZ)
        {
            foreach (Face2 face in GetFeatureFaces(feature))
            {
                double[] normal = face.Normal;
                // We assume here that no face will have a normal parallel to the vectors
                // and pointing backwards. Shouldn't happen.
                if (face.GetShellType() != (int)ShellType.InternalShell
                    && MathUtilities.AreClose(normal[0], normalX, CloseEpsilon)
                    && MathUtilities.AreClose(normal[1], normalY, CloseEpsilon)
                    && MathUtilities.AreClose(normal[2], normalZ, CloseEpsilon))
                {
                    yield return face;
                }
            }
        }


        public static bool IsSurfaceExtrusionFeature(this Feature feature)
        {
            // Recognised only when both GetTypeName and GetTypeName2 report ExtruRefSurface.
            var name = feature.Name;
            var typeName = feature.GetTypeName();
            var typeName2 = feature.GetTypeName2();

            return typeName == FeatureSurfaceExtrude && typeName2 == FeatureSurfaceExtrude;
        }


        #endregion

        #region Board Building Helpers

        /// <summary>
        /// Cutouts are features typed Cut by either type-name call, plus any ICE feature that
        /// RigidFlexDocFeatures.IsRegionExtrusionFeature does not claim.
        /// </summary>
        public static IEnumerable<Feature> GetCutoutFeatures(ModelDoc2 modelDoc)
        {
            return GetDocumentFeatures(modelDoc).Where(x => x.GetTypeName2() == FeatureTypeStringCut
                                               || x.GetTypeName() == FeatureTypeStringCut
                                               || (x.GetTypeName2() == FeatureTypeStringInstant3D && !Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex.RigidFlexDocFeatures.IsRegionExtrusionFeature(x)));
        }

        public static IEnumerable<Feature> GetProfileFeatures(ModelDoc2 modelDoc)
        {
            // Only GetTypeName2 is checked, with no owner test as in IsPureSketchFeature.
            return GetDocumentFeaturesByTypeName2(modelDoc, FeatureTypeStringSketch);
        }

        public static bool IsExtrusionFeature(this Feature feature)
        {
            // Beware - calling feature->GetTypeName2() is SLOW.

            // There are a number of cases here.
            // Outline extrude:
            //  - Boss-Extrude1 : feature->GetTypeName() returns 'Boss', feature->GetTypeName2() returns 'ICE'
            //  - Extrusion1    : feature->GetTypeName() and feature->GetTypeName2() return 'Extrusion'

            var name = feature.Name;
            // Both type names are fetched before the test, so each call pays for GetTypeName2 even
            // when GetTypeName alone would rule the feature out.
            var typeName = feature.GetTypeName();
            var typeName2 = feature.GetTypeName2();

            return ((typeName == SwDocFeatures.FeatureTypeStringExtrusion) && (typeName2 == SwDocFeatures.FeatureTypeStringExtrusion))
                   || ((typeName == SwDocFeatures.FeatureTypeStringBoss) && (typeName2 == SwDocFeatures.FeatureTypeStringInstant3D));
        }

        /// <summary>
        /// Selects all given features into a fresh selection, deletes them with a single
        /// EditDelete, then clears the selection. An empty sequence returns without touching the
        /// document.
        /// </summary>
        public static void DeleteFeatures(ModelDoc2 partModelDoc, IEnumerable<Feature> features)
        {
            if (!features.Any())
            {
                return;
            }

            partModelDoc.ClearSelection2(true);
            bool selectAppend = true;
            foreach (var feature in features)
            {
                // The first Select2 receives false and replaces the selection, and every later
                // call receives true and appends. With three features the Append arguments are
                // false, true, true.
                feature.Select2(!selectAppend, (int)swSelectOption_e.swSelectOptionDefault);
                selectAppend = false;
            }

            partModelDoc.EditDelete();
            partModelDoc.ClearSelection2(true);
        }


        /// <summary>
        /// Returns the typical Z values for a given extrusion feature
        /// </summary>
        /// <param name="extrusionFeature"></param>
        /// <returns></returns>
        public static BoardZRange GetExtrusionZRange(this Feature extrusionFeature)
        {
            // The range comes from the extrusion definition, not the geometry: the start offset is
            // negated when reversed, and the forward depth is added to it. For example, a reversed
            // offset of 0.001 with depth 0.0016 gives bottom -0.001 and top 0.0006.
            var extrusionParameter = (ExtrudeFeatureData2)extrusionFeature.GetDefinition();
            double fromZ = extrusionParameter.FromOffsetReverse ? -extrusionParameter.FromOffsetDistance : extrusionParameter.FromOffsetDistance;
            var toZ = fromZ + extrusionParameter.GetDepth(true);
            return new BoardZRange(top: toZ, bottom: fromZ);
        }

        /// <summary>
        /// A null part, or a part without a board extrusion, yields default(BoardZRange) instead of
        /// throwing.
        /// </summary>
        public static BoardZRange GetBoardExtrusionZRange(this ModelDoc2 outlinePart)
        {
            var boardExtrusion = outlinePart == null ? null : GetBoardExtrusionFeature(outlinePart);
            if (boardExtrusion == null)
            {
                return default(BoardZRange);
            }

            return GetExtrusionZRange(boardExtrusion);
        }


        /// <summary>
        /// Attaches a hole attribute instance named Board Hole - plus the designator to the cut
        /// feature for all configurations, then fills in its parameters. Plated is stored as 1 or 0
        /// in a double. The rectangular flag is written only when true, so other holes keep the
        /// definition's default.
        /// </summary>
        public static void MarkHoleFeatureWithCollaborationAttributes(ModelDoc2 outlinePart, Feature cutFeature, string designator, bool isPlated, string associatedComponentDesignator, bool isRectangular)
        {
            var attr = SwHostingService.RegisteredAttributes.HoleExtrudedCutFeatureAttributeDef.UnsafeObject.CreateInstance5(outlinePart, cutFeature, "Board Hole - " + designator, 0, (int)swInConfigurationOpts_e.swAllConfiguration);
            ((Parameter)attr.GetParameter("MelnotroMechatronic_HoleID")).SetStringValue(designator);
            ((Parameter)attr.GetParameter("MelnotroMechatronic_HolePlated")).SetDoubleValue(isPlated ? 1 : 0);
            ((Parameter)attr.GetParameter("MelnotroMechatronic_HoleAssociatedComponentDesignator")).SetStringValue(associatedComponentDesignator);

            if (isRectangular)
            {
                ((Parameter)attr.GetParameter("MelnotroMechatronic_HoleIsRectangular")).SetDoubleValue(1);
            }
        }

        /// <summary>
        /// Records several holes on one cut feature under the fixed instance name ComponentsHoles.
        /// The designator and plated strings are stored exactly as passed.
        /// </summary>
        public static void MarkMultiHoleFeatureAttributes(ModelDoc2 outlinePart, Feature cutFeature, string designators, string platedHoles)
        {
            var attr = SwHostingService.RegisteredAttributes.HoleExtrudedCutFeatureAttributeDef.UnsafeObject.CreateInstance5(outlinePart, cutFeature, "ComponentsHoles", 0, (int)swInConfigurationOpts_e.swAllConfiguration);
            ((Parameter)attr.GetParameter("MelnotroMechatronic_HoleIDs")).SetStringValue(designators);
            ((Parameter)attr.GetParameter("MelnotroMechatronic_PlatedHoles")).SetStringValue(platedHoles);
        }

        /// <summary>
        /// Uses the same pattern with the cutout definition, naming the instance Board Cutout -
        /// plus the designator and storing only that designator.
        /// </summary>
        public static void MarkCutoutFeatureWithCollaborationAttributes(ModelDoc2 outlinePart, Feature cutFeature, string designator)
        {
            var attr = SwHostingService.RegisteredAttributes.CutoutExtrudedCutFeatureAttributeDef.UnsafeObject.CreateInstance5(outlinePart, cutFeature, "Board Cutout - " + designator, 0, (int)swInConfigurationOpts_e.swAllConfiguration);
            ((Parameter)attr.GetParameter("MelnotroMechatronic_CutoutID")).SetStringValue(designator);
        }


        /// <summary>
        /// Tags the component with the component definition, names the instance Component - plus
        /// its designator and stores the type id. componentFeature is passed to CreateInstance5 as
        /// an untyped object.
        /// </summary>
        public static void MarkComponentWithCollaborationAttributes(ModelDoc2 outlinePart, object componentFeature, string componentDesignator,
            string componentTypeId)
        {
            var attr = SwHostingService.RegisteredAttributes.ComponentFeatureAttributeDef.UnsafeObject.CreateInstance5(outlinePart, componentFeature, "Component - " + componentDesignator, 0, (int)swInConfigurationOpts_e.swAllConfiguration);
            ((Parameter)attr.GetParameter("MelnotroMechatronic_ComponentTypeId")).SetStringValue(componentTypeId);
        }

        #endregion
    }
}
