/*
 * Five factories each decide whether they handle a SolidWorks feature, and if so build a holes
 * object from it or return null. IsSupported is a quick filter on the feature's type name and on
 * rigid-flex checks, and Create then inspects the feature's sketch and can still decline. "ICE",
 * "Cut" and "SketchHole" features are turned into holes from their sketch sub-feature.
 * "ProfileFeature" sketches are split by the multi-region cutout check, so the standalone-sketch
 * factory and the cutout factory never both accept the same feature. None of the Create methods
 * read lockedRegion, isMultiRegionBoard, isRF20 or isFlex.
 */
namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    using SolidWorks.Interop.sldworks;
    using global::Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;

    /// <summary>
    /// Creates holes objects for "ICE" type of feature.
    /// </summary>
    public class SwMultiHoleInstant3DFactory : ISwHolesObjectFactory
    {
        public string FeatureName => "ICE";
        public bool IsSupported(Feature feature)
        {
            // Region extrusion features also report the "ICE" type name, so they are filtered out
            // here and never reach Create.
            return feature.GetTypeName2() == FeatureName &&
                !RigidFlexDocFeatures.IsRegionExtrusionFeature(feature);
        }

        public ISwHolesObject Create(ModelDoc2 modelDoc, Feature feature, RegionObjectInfo lockedRegion, bool isMultiRegionBoard, bool isRF20, bool isFlex)
        {
            var sketchFeature = Design.SwDocFeatures.GetSketchSubFeature(feature);
            // Null is returned when there is no sketch sub-feature, when the sketch is a
            // multi-region cutout sketch, or when it is a board area sketch.
            if (sketchFeature is null ||
                RigidFlexDocFeatures.IsMultiRegionBoardCutoutSketchFeature(sketchFeature) ||
                Design.SwBoardAreasHandler.IsBoardAreaSketch(sketchFeature))
            {
                return null;
            }
            // The predicate skips any attribute whose definition is the registered multi-region
            // cutout sketch definition, so only other attributes on the sketch are considered.
            Attribute attribute = Design.SwDocFeatures.GetSpecificAttribute(
                sketchFeature,
                attr => attr.GetDefinition() != SwHostingService.RegisteredAttributes.MultiRegionBoardCutoutSketchFeatureAttributeDef.UnsafeObject);
            // An attribute whose name ends this way makes footprint holes bound to that attribute;
            // with no attribute or any other name, control falls through to plain sketch-based
            // holes.
            if (attribute != null && attribute.GetName().EndsWith("ComponentHolesAttribute"))
            {
                return new SwFootprintHoles(sketchFeature, feature, attribute);
            }
            return new SwSketchBasedHoles(sketchFeature, feature, modelDoc);
        }
    }

    /// <summary>
    /// Creates holes objects for "Cut" type of feature.
    /// </summary>
    public class SwMultiHoleCutFactory : ISwHolesObjectFactory
    {
        public string FeatureName => "Cut";
        public bool IsSupported(Feature feature)
        {
            return feature.GetTypeName2() == FeatureName;
        }


        public ISwHolesObject Create(ModelDoc2 modelDoc, Feature feature, RegionObjectInfo lockedRegion, bool isMultiRegionBoard, bool isRF20, bool isFlex)
        {
            var sketchFeature = Design.SwDocFeatures.GetSketchSubFeature(feature);
            // Unlike the "ICE" factory, no region-extrusion or board-area exclusion applies here;
            // only a missing sketch or a cutout sketch is declined.
            if (sketchFeature is null || RigidFlexDocFeatures.IsMultiRegionBoardCutoutSketchFeature(sketchFeature))
            {
                return null;
            }
            return new SwSketchBasedHoles(sketchFeature, feature, modelDoc);
        }
    }

    /// <summary>
    /// Creates holes objects for "SketchHole" type of feature.
    /// </summary>
    public class SwSimpleHoleFactory : ISwHolesObjectFactory
    {
        public string FeatureName => "SketchHole";

        public bool IsSupported(Feature feature)
        {
            return feature.GetTypeName2() == FeatureName;
        }

        public ISwHolesObject Create(ModelDoc2 modelDoc, Feature feature, RegionObjectInfo lockedRegion, bool isMultiRegionBoard, bool isRF20, bool isFlex)
        {
            var sketchFeature = Design.SwDocFeatures.GetSketchSubFeature(feature);
            if (sketchFeature is null || RigidFlexDocFeatures.IsMultiRegionBoardCutoutSketchFeature(sketchFeature))
            {
                return null;
            }
            // Within this file, only this factory passes true as the extra constructor argument to
            // SwSketchBasedHoles.
            return new SwSketchBasedHoles(sketchFeature, feature, modelDoc, true);
        }
    }

    /// <summary>
    /// Creates holes objects for "ProfileFeature" type of standalone sketch features.
    /// </summary>
    public class SwOutboardSketchHoleFactory : ISwHolesObjectFactory
    {
        public string FeatureName => "ProfileFeature";

        /// <summary>
        /// This features should represent standalone sketches.
        /// </summary>
        public bool IsSupported(Feature feature)
        {
            // Cutout sketches share this type name but are rejected here, because
            // SwMultiRegionBoardHolesFactory accepts exactly those.
            return feature.GetTypeName2() == FeatureName &&
                !RigidFlexDocFeatures.IsMultiRegionBoardCutoutSketchFeature(feature);
        }

        public ISwHolesObject Create(ModelDoc2 modelDoc, Feature feature, RegionObjectInfo lockedRegion, bool isMultiRegionBoard, bool isRF20, bool isFlex)
        {
            // A sketch that has an owner feature is declined. Only unowned sketches become holes
            // here, and null is passed as the owning feature.
            if (feature.GetOwnerFeature() != null)
            {
                return null;
            }
            return new SwSketchBasedHoles(feature, null, modelDoc);
        }
    }

    public class SwMultiRegionBoardHolesFactory : ISwHolesObjectFactory
    {
        public bool IsSupported(Feature feature)
        {
            return feature.GetTypeName2() == "ProfileFeature" &&
                RigidFlexDocFeatures.IsMultiRegionBoardCutoutSketchFeature(feature);
        }

        public ISwHolesObject Create(ModelDoc2 modelDoc, Feature feature, RegionObjectInfo lockedRegion, bool isMultiRegionBoard, bool isRF20, bool isFlex)
        {
            // Repeats the IsSupported check, so Create also returns null when it is called
            // directly for a non-cutout feature.
            if (!RigidFlexDocFeatures.IsMultiRegionBoardCutoutSketchFeature(feature))
            {
                return null;
            }
            // Unlike the standalone case, the sketch's owner feature is passed along with the
            // sketch itself.
            return new SwSketchBasedHoles(feature, feature.GetOwnerFeature(), modelDoc);
        }
    }
}
