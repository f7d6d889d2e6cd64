/*
 * Extension helpers for SolidWorks documents that classify a document by type or custom property,
 * read and write a solder flag kept as an attribute on the "Board" feature, find top or bottom
 * board faces, select reference planes and find decals by texture file name. GetBoardFace searches
 * in stages: attributed faces on region extrusions, then attributed faces on split-line features,
 * then Get3dLockedRegionFace, which matches faces by normal direction. GetBoardIncludesSolder and
 * SetBoardIncludesSolder share the same attribute and parameter names, so both must change
 * together. TryGetDecalInfo depends on DecalFileNameRegex and on the group-name constants matching
 * its named groups.
 */
using System;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Melnotro.Designer.Mechatronic.Core;
using Melnotro.Designer.Mechatronic.Plugin.Common;
using Melnotro.Designer.Mechatronic.SolidSDK;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Newtonsoft.Json;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using Attribute = SolidWorks.Interop.sldworks.Attribute;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Extensions
{
    public static class ModelDoc2Extensions
    {
        /// <summary>
        /// Name of the attribute instance on the "Board" feature that both the getter and the
        /// setter look up; the setter creates it under this name.
        /// </summary>
        private const string BoardIncludesSolderAttributeName = "Board Includes Solder";

        /// <summary>
        /// These strings must match the named groups in DecalFileNameRegex, or the group lookups in
        /// TryGetDecalInfo return empty values.
        /// </summary>
        private const string RegexIdentifierGroupName = "identifier";
        private const string RegexIndexGroupName = "index";
        private const string RegexExtensionGroupName = "extension";

        public const string SelectTypeFace = "FACE";
        public const string SwSelectTypePlane = "PLANE";
        public const string SwSelectTypeVertex = "VERTEX";
        public const string SwSelectTypeCoordSys = "COORDSYS";

        /// <summary>
        /// Fallback face search for a locked region: first a face on the region's extrusion with
        /// normal (0,0,1) for top or (0,0,-1) for bottom, then such a face on the first split-line
        /// feature whose sketch has a point touching the region contour; returns null when nothing
        /// matches.
        /// </summary>
        private static SolidWorks.Interop.sldworks.Face2 Get3dLockedRegionFace(ModelDoc2 modelDoc,
            RegionObjectInfo lockedRegion, bool top, IEnumerable<Feature> splitLineFeatures = null)
        {
            if (lockedRegion == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn("Cannot find 3d locked region");
                return null;
            }

            //the face might not be recognized, update the feature object in the locked region (may happen after reverting a modification)
            if (lockedRegion.Extrusion == null)
                lockedRegion.Extrusion = modelDoc.GetRegionExtrusionFeature(lockedRegion.BoardRegion.Name);

            var face = lockedRegion.Extrusion.FindFirstFaceWithNormal(0, 0, top ? 1 : -1);
            if (face != null)
                return face;

            // search in tear drops
            if (splitLineFeatures != null)
            {
                var regionContour = lockedRegion.RegionContour;
                if (regionContour == null)
                {
                    MechatronicAddin.ErrorHandlingService.Logger.Warn("Contour for 3d locked region is invalid");
                    return null;
                }

                foreach (var featureObj in splitLineFeatures)
                {
                    var tearDropSkFeature = featureObj.GetSketchSubFeature();
                    var skechTearDrop = (Sketch) tearDropSkFeature?.GetSpecificFeature();

                    if (skechTearDrop == null)
                        continue;

                    // Inverting the model-to-sketch transform gives the sketch-to-model mapping,
                    // so each sketch point's X,Y is placed in model space before it is tested
                    // against the contour.
                    var arTransformParams = (double[]) ((MathTransform) skechTearDrop.ModelToSketchTransform.Inverse()).ArrayData;

                    foreach (SketchPoint sketchPoint in (object[]) skechTearDrop.GetSketchPoints2())
                    {
                        var transformedPoint = SwHoleWzdSketch.Transform2D(arTransformParams,
                            sketchPoint.X, sketchPoint.Y);

                        // Model coordinates are converted to PCB units and truncated to long,
                        // because Clipper points are integers.
                        var point = new ClipperLib.IntPoint(
                            (long) SwUnitConverter.SwToPcb(transformedPoint[0]),
                            (long) SwUnitConverter.SwToPcb(transformedPoint[1]));

                        if (regionContour.IsContacts(point))
                        {
                            face = featureObj.FindFirstFaceWithNormal(0, 0, top ? 1 : -1);
                            if (face != null)
                                return face;

                            // One touching point settles this feature; if it has no face with the
                            // wanted normal, the remaining points are skipped and the next feature
                            // is tried.
                            break;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// For an enum value, scans all members for one whose integer value equals the argument's
        /// and returns that member's DescriptionAttribute text; non-enum input, or a member without
        /// the attribute, gives an empty string.
        /// </summary>
        public static string GetDescription<T>(this T e) where T : IConvertible
        {
            if (e is Enum)
            {
                var type = e.GetType();
                foreach (var value in Enum.GetValues(type))
                {
                    if ((int)value == e.ToInt32(CultureInfo.InvariantCulture))
                    {
                        if ((type.GetMember(type.GetEnumName(value))[0]
                            .GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault()
                            is DescriptionAttribute addinAttribute))
                        {
                            return addinAttribute.Description;
                        }
                    }
                }
            }
            return string.Empty;
        }

        public static bool GetIsUses3dModelFromAdLibrary(this ModelDoc2 component)
        {
            // The document counts as using a library model whenever this custom property holds any
            // non-empty value.
            return !string.IsNullOrEmpty(component.GetDocumentCustomProperty("Mechatronic Model ID on Server"));
        }

        public static bool IsPart(this ModelDoc2 modelDoc)
        {
            // GetType here is ModelDoc2's document-type method returning an int, not
            // object.GetType.
            return (int)swDocumentTypes_e.swDocPART == modelDoc.GetType();
        }

        public static bool IsAssembly(this ModelDoc2 modelDoc)
        {
            return (int) swDocumentTypes_e.swDocASSEMBLY == modelDoc.GetType();
        }

        public static bool IsBoardOutline(this ModelDoc2 modelDoc)
        {
            // Any non-empty "PCB Outline" value marks the document as a board outline; a null
            // value is treated as empty.
            var value = modelDoc.GetDocumentCustomProperty("PCB Outline") ?? string.Empty;
            return !string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Defaults to true when the "Board" feature, its attribute or a parseable parameter value
        /// is missing.
        /// </summary>
        public static bool GetBoardIncludesSolder(this ModelDoc2 boardModelDoc)
        {
            var boardExtrusionFeature = boardModelDoc.GetDocumentFeatures().FirstOrDefault(x => x.Name == "Board");

            if (boardExtrusionFeature == null)
                return true;

            var attribute = boardExtrusionFeature.GetSpecificAttribute(attr => attr.GetName() == BoardIncludesSolderAttributeName);
            // The value is stored as text; bool.TryParse accepts "True" or "False" in any letter
            // case.
            var boardIncludesSolderParam = attribute?.IGetParameter("MelnotroMechatronic_BoardIncludesSolder")?.GetStringValue();
            if (bool.TryParse(boardIncludesSolderParam, out bool includesSolder))
                return includesSolder;

            return true;
        }

        /// <summary>
        /// Returns the top or bottom board face marked with the registered side attribute. When
        /// normal is given, only faces whose three normal components are each close to it are
        /// considered. The locked-region fallback runs only after both attribute searches fail.
        /// </summary>
        public static Face2 GetBoardFace(this ModelDoc2 modelDoc, RegionObjectInfo lockedRegion, bool top, double[] normal = null)
        {
            var attributeDef = top
                ? SwHostingService.RegisteredAttributes.BoardTopSideFaceAttributeDef
                : SwHostingService.RegisteredAttributes.BoardBottomSideFaceAttributeDef;

            //try to find face with attribute
            foreach (var fe in modelDoc.GetRegionExtrusionFeatures())
            {
                // Example: with normal (0,0,1), a face whose normal is (0,0,-1) is dropped before
                // the attribute test.
                var face = (normal == null 
                        ? fe.GetFeatureFaces() 
                        : fe.GetFeatureFaces().Where(f => MathUtilities.AreClose(((double[]) f.Normal)[0], normal[0]) &&
                                                          MathUtilities.AreClose(((double[]) f.Normal)[1], normal[1]) &&
                                                          MathUtilities.AreClose(((double[]) f.Normal)[2], normal[2])))
                    .TryFindFaceWithAttribute(attributeDef.UnsafeObject);
                if (face != null)
                    return face;
            }

            // The split-line features are fetched once and passed on to the locked-region
            // fallback, avoiding a second query.
            var splitLineFeatures = modelDoc.GetSpliLineFeatures();
            // then try to find in splitLin features
            foreach (var sf in splitLineFeatures)
            {
                var face = (normal == null
                        ? sf.GetFeatureFaces()
                        : sf.GetFeatureFaces().Where(f => MathUtilities.AreClose(((double[])f.Normal)[0], normal[0]) &&
                                                          MathUtilities.AreClose(((double[])f.Normal)[1], normal[1]) &&
                                                          MathUtilities.AreClose(((double[])f.Normal)[2], normal[2])))
                    .TryFindFaceWithAttribute(attributeDef.UnsafeObject);
                if (face != null)
                    return face;
            }

            if (lockedRegion == null)
                return null;
            return Get3dLockedRegionFace(modelDoc, lockedRegion, top, splitLineFeatures);
        }

        /// <summary>
        /// Collects faces from every solid body of the part whose normal is close to (0,0,1) for
        /// top or (0,0,-1) for bottom, skipping faces whose shell type is 1. The cast to PartDoc
        /// requires a part document.
        /// </summary>
        public static List<Face2> GetListOfFacesBySide(this ModelDoc2 modelDoc, bool top)
        {
            var faces = new List<Face2>();

            var bodies = (object[]) ((PartDoc) modelDoc).GetBodies2((int) swBodyType_e.swSolidBody, true);
            foreach (var body in bodies)
            {
                foreach (Face2 face in ((IEnumerable) ((Body2) body).GetFaces()))
                {
                    if (face.GetShellType() != 1)
                    {
                        var normal = (double[]) face.Normal;
                        if (MathUtilities.AreClose(normal[0], 0) && MathUtilities.AreClose(normal[1], 0) &&
                            MathUtilities.AreClose(normal[2], top ? 1 : -1))
                        {
                            faces.Add(face);
                        }
                    }
                }
            }

            return faces;
        }

        /// <summary>
        /// Does nothing when there is no "Board" feature; otherwise writes the flag, creating the
        /// attribute instance first if needed.
        /// </summary>
        public static void SetBoardIncludesSolder(this ModelDoc2 boardModelDoc, bool includesSolder)
        {
            var boardExtrusionFeature = boardModelDoc.GetDocumentFeatures().FirstOrDefault(x => x.Name == "Board");

            if (boardExtrusionFeature == null)
                return;

            var attribute = boardExtrusionFeature.GetSpecificAttribute(attr => attr.GetName() == BoardIncludesSolderAttributeName);

            if (attribute == null)
            {
                attribute = SwHostingService.RegisteredAttributes.BoardExtrusionFeatureAttributeDef.UnsafeObject.CreateInstance5(
                    boardModelDoc, boardExtrusionFeature,
                    BoardIncludesSolderAttributeName, 0, 2);
            }

            // Invariant culture gives "True" or "False", which GetBoardIncludesSolder parses back.
            attribute.IGetParameter("MelnotroMechatronic_BoardIncludesSolder").SetStringValue(includesSolder.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Selects the first "ref plane" with the provided type it finds in <paramref name="doc"/>.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="type"></param>
        /// <returns>False if no ref plane was found.</returns>
        public static bool SelectPlane(this ModelDoc2 doc, RefPlaneType type)
        {
            Feature refPlaneFeature = doc.FindRefPlaneByType(type);

            // Select2(true, 1) appends the plane to the current selection, so earlier selections
            // are kept.
            return refPlaneFeature != null && refPlaneFeature.Select2(true, 1);
        }

        /// <summary>
        /// Selects the first "ref plane"it finds in <paramref name="doc"/>.
        /// </summary>
        /// <param name="doc"></param>
        /// <returns>False if no ref plane was found.</returns>
        public static bool SelectPlane(this ModelDoc2 doc)
        {
            // Walks the feature tree through late-bound calls and stops at the first feature whose
            // type name is "RefPlane", ignoring case.
            for (dynamic feature = doc.FirstFeature(); feature != null; feature = feature.GetNextFeature())
                if ("RefPlane".Equals((string) feature.GetTypeName2(), StringComparison.CurrentCultureIgnoreCase))
                    return feature.Select2(true, 1);

            return false;
        }

        /// <summary>
        /// Finds the first decal whose texture file name matches identifier_index.png, where the
        /// identifier equals decalType's decal name. The out values are reset first, so a false
        /// result leaves them at 0 or null.
        /// </summary>
        public static bool TryGetDecalInfo(this ModelDoc2 outlineDoc, McadDecalType decalType,
            out int decalIndex, out string decalFileName, out int decalId)
        {
            decalIndex = 0;
            decalFileName = null;
            decalId = 0;

            var decalName = decalType.ToDecalName();
            var decals = outlineDoc?.Extension.GetDecals() as object[];

            // A null document, a null decal array or an empty one all give false.
            if (!(decals?.Any() ?? false))
                return false;

            foreach (var decalObj in decals.Cast<Decal>())
            {
                // Only decals that are also render materials with a texture file name are
                // examined.
                if (decalObj is RenderMaterial material && !string.IsNullOrEmpty(material.TextureFilename))
                {
                    var match = DecalFileNameRegex.Match(material.TextureFilename);

                    // Example: "Silk_2.png" gives identifier "Silk", index 2 and extension ".png".
                    // Comparisons are case-sensitive, so ".PNG" does not match; an index too large
                    // for int fails TryParse and the loop moves on.
                    if (match.Success &&
                        match.Groups[RegexIdentifierGroupName].Value == decalName &&
                        match.Groups[RegexExtensionGroupName].Value == ".png" &&
                        int.TryParse(match.Groups[RegexIndexGroupName].Value, out decalIndex))
                    {
                        decalFileName = material.TextureFilename;
                        decalId = decalObj.DecalID;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The pattern is not anchored, so it matches the first identifier_index.extension run
        /// anywhere in the full texture path, and the identifier allows letters only.
        /// </summary>
        private static readonly Regex DecalFileNameRegex = new Regex(@"(?<identifier>[A-Za-z]+)_(?<index>[\d]+)(?<extension>\.[A-Za-z]+)");
    }
}
