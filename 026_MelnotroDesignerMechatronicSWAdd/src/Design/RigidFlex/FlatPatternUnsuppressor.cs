/*
 * Changes the suppression of a flat-pattern feature through FeatureSuppressChanger. On unsuppress
 * it first selects the feature's sub-features and unsuppresses them with EditUnsuppress2, then
 * defers to the base change. On suppress it goes straight to the base.
 */
using SolidWorks.Interop.sldworks;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex
{
    public class FlatPatternUnsuppressor : FeatureSuppressChanger
    {
        private readonly Feature flatPatternFeature;
        public FlatPatternUnsuppressor(ModelDoc2 modelDoc, Feature flatPatternFeature) : base(modelDoc, flatPatternFeature, false, true)
        {
            this.flatPatternFeature = flatPatternFeature;
        }

        protected override void ChangeSuppressState2(bool suppress)
        {
            if (!suppress)
            {
                // The selection is cleared first so that EditUnsuppress2 acts only on the
                // sub-features appended by Select(true).
                ModelDoc.ClearSelection2(true);
                foreach (Feature feature in SwDocFeatures.GetSubFeatures(flatPatternFeature))
                {
                    feature.Select(true);
                }

                ModelDoc.EditUnsuppress2();
            }

            base.ChangeSuppressState2(suppress);
        }
    }
}
