/*
 * Enables the FeatureManager tree and its window on a document for a using block. Dispose puts
 * back the flags that were set before.
 */
using System;
using SolidWorks.Interop.sldworks;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design
{
    internal class SwFeatureManagerEnabler : IDisposable
    {
        private readonly ModelDoc2 assemblyDoc;
        private readonly bool featureTreeViewWindowEnabled;
        private readonly bool featureTreeEnabled;

        public SwFeatureManagerEnabler(ModelDoc2 assemblyDoc)
        {
            this.assemblyDoc = assemblyDoc;
            // Both flags are captured before being forced to true, so Dispose restores the
            // caller's values rather than fixed ones.
            this.featureTreeViewWindowEnabled = assemblyDoc.FeatureManager.EnableFeatureTreeWindow;
            this.featureTreeEnabled = assemblyDoc.FeatureManager.EnableFeatureTree;
            assemblyDoc.FeatureManager.EnableFeatureTreeWindow = true;
            assemblyDoc.FeatureManager.EnableFeatureTree = true;
        }

        public void Dispose()
        {
            this.assemblyDoc.FeatureManager.EnableFeatureTreeWindow = this.featureTreeViewWindowEnabled;
            this.assemblyDoc.FeatureManager.EnableFeatureTree = this.featureTreeEnabled;
        }
    }
}
