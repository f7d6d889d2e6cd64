/*
 * Forces a feature into a requested suppression state for the lifetime of a using block, then
 * flips it back. The constructor changes the feature only when its current state differs from
 * shouldBeSuppressed, and in that case remembers it. Dispose inverts whatever state the remembered
 * feature is in at that moment. Both directions go through ChangeSuppressState2, which selects the
 * feature, runs the model's suppress or unsuppress edit and, if requested, rebuilds.
 */
namespace Melnotro.Designer.Mechatronic.SWAddIn.Design
{
    using System;
    using SolidWorks.Interop.sldworks;
    using SolidWorks.Interop.swconst;

    /// <summary>
    /// Manages suppression state of feature to enable access to underling entities when IS used.
    /// When Suppressed => Unsuppressed when this instance of class created, then {Unsuppressed => Suppressed} when object is disposed
    /// </summary>
    public abstract class FeatureSuppressChanger : IDisposable
    {
        private readonly bool needModelRebuild;
        /// <summary>
        /// Set only when the constructor actually changed the state; null means Dispose has nothing
        /// to restore.
        /// </summary>
        private Feature featureToManage;

        public FeatureSuppressChanger(ModelDoc2 modelDoc, Feature feature, bool shouldBeSuppressed, bool needModelRebuild)
        {
            this.ModelDoc = modelDoc;
            this.needModelRebuild = needModelRebuild;

            if (feature != null && feature.IsSuppressed() != shouldBeSuppressed)
            {
                this.featureToManage = feature;
                // The state differs from shouldBeSuppressed here, so flipping it reaches the
                // requested state: a suppressed feature with shouldBeSuppressed false is
                // unsuppressed. ChangeSuppressState2 is virtual, so an override runs before a
                // derived constructor's body.
                this.ChangeSuppressState2(!feature.IsSuppressed());
            }
        }

        protected ModelDoc2 ModelDoc { get; set; }

        private void ChangeSuppressState(bool suppress)
        {
            this.ModelDoc.ClearSelection2(true);
            string featType = this.featureToManage.GetTypeName2();
            // The out argument replaces the type name read on the previous line with the type that
            // goes with the selection name.
            string featName = this.featureToManage.GetNameForSelection(out featType);
            this.ModelDoc.Extension.SelectByID2(featName, featType, 0, 0, 0, false, 0, null, 0);
            if (suppress)
            {
                this.ModelDoc.EditSuppress2();
            }
            else
            {
                this.ModelDoc.EditUnsuppress2();
            }
        }

        protected virtual void ChangeSuppressState2(bool suppress)
        {
            // Clearing first makes the feature the only selected object, so the suppress edit
            // applies to it alone.
            this.ModelDoc.ClearSelection2(true);
            this.featureToManage.Select(false);
            if (suppress)
            {
                this.ModelDoc.EditSuppress2();
            }
            else
            {
                this.ModelDoc.EditUnsuppress2();
            }
            if (this.needModelRebuild)
            {
                this.ModelDoc.Rebuild((int)swRebuildOptions_e.swRebuildAll);
            }
        }

        public void Dispose()
        {
            if (this.featureToManage != null)
            {
                // Restores by inverting the current state rather than a saved original value.
                this.ChangeSuppressState2(!this.featureToManage.IsSuppressed());
            }
        }
    }
}
