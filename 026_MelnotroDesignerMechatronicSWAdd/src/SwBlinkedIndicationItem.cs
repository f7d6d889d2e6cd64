/*
 * Shows a body as a blinking highlight inside a SolidWorks assembly. The constructor moves the
 * body by the given transform, sets its look from the indication material and displays it in a
 * part. When no part is passed, it first inserts a new virtual part into the assembly to host the
 * body. Update passes the animation parameter to the blink controller, shows or hides the body to
 * match, and always returns false. Dispose runs once: it hides and releases the body, then deletes
 * the preview component or the virtual component by selecting it by ID.
 */
using System.Runtime.InteropServices;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Core;
using SolidWorks.Interop.sldworks;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal class SwBlinkedIndicationItem : IChangeIndicationItem
    {
        private readonly BlinkController blinkController = new BlinkController();
        private IndicationMaterial material;

        private Body2 indicationBody;
        private PartDoc outlinePart;

        private AssemblyDoc assemblyDoc;
        private bool disposed;
        private Component2 previewTempComponent;
        private Component2 componentPreview;

        public SwBlinkedIndicationItem(Body2 indicationBody, PartDoc outlinePart, AssemblyDoc assemblyDoc,
            MathTransform oldTransform, IndicationMaterial material, Component2 componentPreview = null)
        {
            this.outlinePart = outlinePart;
            this.assemblyDoc = assemblyDoc;
            this.componentPreview = componentPreview;
            this.previewTempComponent = null;

            // The virtual component made here is kept so Dispose can delete it again.
            if (outlinePart == null)
            {
                assemblyDoc.InsertNewVirtualPart(null, out Component2 newComponent);
                previewTempComponent = newComponent;
                this.outlinePart = previewTempComponent.GetModelDoc2() as PartDoc;
            }

            this.material = material;

            this.indicationBody = indicationBody;
            // The transform is applied once, before the first display.
            indicationBody.ApplyTransform(oldTransform);
            UpdateMaterial();
            UpdateVisibility(true);
        }

        public void Dispose()
        {
            if (disposed)
                return;

            disposed = true;
            indicationBody.Hide(outlinePart);
            Marshal.ReleaseComObject(indicationBody);

            // Only a preview component or a virtual part made by this item is deleted; a caller's
            // outline part stays in place.
            if (previewTempComponent == null && componentPreview == null)
                return;

            // A preview component takes precedence over the virtual component when both exist.
            var selectName = componentPreview != null ? componentPreview.GetSelectByIDString() : previewTempComponent.GetSelectByIDString();
            var model1 = assemblyDoc as ModelDoc2;
            var extension = model1.Extension;
            model1.ClearSelection();
            // Passing false for append replaces the current selection, so DeleteSelections removes
            // just this component.
            extension.SelectByID2(selectName, "COMPONENT", 0,0, 0, false, 0, null, 0);
            assemblyDoc?.DeleteSelections(0);
        }

        public bool Update(double animationParameter)
        {
            var visible = blinkController.GetVisiblity(animationParameter);

            UpdateVisibility(visible);

            return false;
        }

        private void UpdateMaterial()
        {
            // Only colour and transparency come from the material; the other values are fixed.
            var materialProperty = SwMaterialUtil.MaterialPropertyValuesToArray(
                material.Color,
                1.0,
                1.0,
                0.01,
                0.01,
                material.Transparency,
                0.0);

            indicationBody.MaterialPropertyValues = materialProperty;
        }

        private void UpdateVisibility(bool visible)
        {
            if (visible)
            {
                indicationBody.Display3(outlinePart, 0, 0);
                // The material is applied again each time the body is shown.
                UpdateMaterial();
            }
            else
            {
                indicationBody.Hide(outlinePart);
            }
        }
    }
}
