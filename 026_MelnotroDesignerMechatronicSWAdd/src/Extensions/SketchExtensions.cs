/*
 * Classifies a sketch by the plane or face it is drawn on. The Z component of that reference's
 * normal marks a sketch as bottom-side when negative. A separate check reads board top-side and
 * bottom-side attributes on a face reference.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Extensions
{
    public static class SketchExtensions
    {

        public static double GetBasePlaneNormalZDirection(this Sketch sketch)
        {

            var typeRef = 0;
            // typeRef is passed by reference and is filled with the kind of entity returned, which
            // picks the branch below.
            var baseSketchPlaneRef = sketch.GetReferenceEntity(ref typeRef);
            if (typeRef == (int)swSelectType_e.swSelDATUMPLANES)
            {
                if (baseSketchPlaneRef is RefPlane)
                {
                    return ((RefPlane)baseSketchPlaneRef).GetRefPlaneParams()[8];
                }
            }
            else if (typeRef == (int)swSelectType_e.swSelFACES)
            {
                if (baseSketchPlaneRef is Face2)
                {
                    // Normal[2] is the Z component of the face normal.
                    return ((Face2)baseSketchPlaneRef).Normal[2];
                }
            }
            // Any other reference type, or an object of an unexpected class, gives 0, which
            // IsBottomSidePlaced treats as top side.
            return 0;
        }

        public static bool GetSketchSideByAttribute(this Sketch sketch)
        {
            int typeRef = (int)swSelectType_e.swSelDATUMPLANES;
            var baseSketchPlaneRef = (Entity)sketch.GetReferenceEntity(ref typeRef);
            if (typeRef == (int)swSelectType_e.swSelFACES)
            {
                if (baseSketchPlaneRef is Face2)
                {
                    // An attribute counts only if its entity is not ambiguous, deleted, invalid or
                    // suppressed.
                    var att1 = baseSketchPlaneRef.FindAttribute(SwHostingService.RegisteredAttributes.BoardTopSideFaceAttributeDef, 0) as Attribute;
                    if (att1 != null)
                    {
                        if (!att1.GetEntityState((int)swAttributeEntityState_e.swIsEntityAmbiguous) &&
                        !att1.GetEntityState((int)swAttributeEntityState_e.swIsEntityDeleted) &&
                        !att1.GetEntityState((int)swAttributeEntityState_e.swIsEntityInvalid) &&
                        !att1.GetEntityState((int)swAttributeEntityState_e.swIsEntitySuppressed)
                        )
                        {
                            return true;
                        }
                    }

                    // A valid bottom-side attribute returns false, the same result as having no
                    // attribute. True therefore comes only from a valid top-side attribute on a
                    // face reference.
                    var att2 = baseSketchPlaneRef.FindAttribute(SwHostingService.RegisteredAttributes.BoardBottomSideFaceAttributeDef, 0) as Attribute;
                    if (att2 != null)
                    {
                        if (!att2.GetEntityState((int)swAttributeEntityState_e.swIsEntityAmbiguous) &&
                        !att2.GetEntityState((int)swAttributeEntityState_e.swIsEntityDeleted) &&
                        !att2.GetEntityState((int)swAttributeEntityState_e.swIsEntityInvalid) &&
                        !att2.GetEntityState((int)swAttributeEntityState_e.swIsEntitySuppressed)
                        )
                        {
                            return false;
                        }
                    }
                }
            }
            return false;
        }

        public static bool IsBottomSidePlaced(this Sketch sketch)
        {
            // Strictly negative Z means bottom; 0, including the fallback value, means not bottom.
            return sketch.GetBasePlaneNormalZDirection() < 0;
        }

    }
}
