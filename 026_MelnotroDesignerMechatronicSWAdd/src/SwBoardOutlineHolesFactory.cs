/*
 * Recognizes extrusion features and turns those that are board extrusions into board-outline hole
 * objects.
 */
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
  public class SwBoardOutlineHolesFactory : ISwHolesObjectFactory
  {
    public string FeatureName
    {
      get
      {
        return "Extrusion";
      }
    }

    public bool IsSupported(SolidWorks.Interop.sldworks.Feature feature)
    {
      // An exact, case-sensitive match on the type name, so every extrusion passes and Create
      // filters further.
      return feature.GetTypeName2() == FeatureName;
    }

    public ISwHolesObject Create(SolidWorks.Interop.sldworks.ModelDoc2 modelDoc, SolidWorks.Interop.sldworks.Feature feature, RegionObjectInfo lockedRegion, bool isMultiRegionBoard, bool isRF20, bool isFlex)
    {
      // Extrusions that are not board extrusions yield null instead of a holes object.
      if (!SwDocFeatures.IsBoardExtrusionFeature(feature))
      {
        return null;
      }

      return new SwBoardOutlineHoles(modelDoc, feature);
    }
  }
}
