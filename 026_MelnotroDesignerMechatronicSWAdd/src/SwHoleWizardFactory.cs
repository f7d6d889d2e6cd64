/*
 * Recognizes SolidWorks features whose type name is "HoleWzd" and wraps each one in an
 * SwHoleWizard, passing the document, locked region and board flags through unchanged; callers
 * check IsSupported before calling Create.
 */
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.Contracts;
using SolidWorks.Interop.sldworks;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    public class SwHoleWizardFactory : ISwHolesObjectFactory
    {
        public string FeatureName
        {
            get { return "HoleWzd"; }
        }

        public bool IsSupported(Feature feature)
        {
            // Exact, case-sensitive string comparison against FeatureName.
            return feature.GetTypeName2() == FeatureName;
        }

        public ISwHolesObject Create(ModelDoc2 modelDoc, Feature feature, RegionObjectInfo lockedRegion, bool isMultiRegionBoard, bool isRF20, bool isFlex)
        {
            return new SwHoleWizard(modelDoc, feature, lockedRegion, isMultiRegionBoard, isRF20, isFlex);
        }
    }
}
