/*
 * Shows an indication body that animates from an old transform to a new one inside an outline
 * part. The constructor places the body at the old transform and draws it once. Each Update call
 * gets an interpolated transform from SwTransformController, displays a re-placed copy in place of
 * the current body, and releases the previous body. Dispose hides and releases the current body
 * only once.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Core;
using SolidWorks.Interop.sldworks;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal class SwTransformIndicationItem : IChangeIndicationItem
    {
        private SwTransformController transformController;
        private IndicationMaterial material;

        private Body2 indicationBody;
        /// <summary>
        /// Transform currently carried by indicationBody; Update inverts it to bring the body back
        /// to the outline's location before applying the next transform.
        /// </summary>
        private MathTransform currentTransform;
        private PartDoc outlinePart;

        private bool disposed;

        public SwTransformIndicationItem(Body2 indicationBody, PartDoc outlinePart, MathTransform oldTransform,
            MathTransform newTransform, IndicationMaterial material)
        {
            this.material = material;
            this.currentTransform = oldTransform;
            this.indicationBody = indicationBody;
            this.outlinePart = outlinePart;

            transformController = new SwTransformController(oldTransform, newTransform);
            
            // Update(0) below undoes currentTransform, so the body must already carry oldTransform
            // for that inverse to cancel it.
            indicationBody.ApplyTransform(oldTransform);
            UpdateMaterial();
            Update(0);
        }


        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            disposed = true;
            indicationBody.Hide(outlinePart);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(indicationBody);
           
        }

        /// <summary>
        /// Displays the interpolated / animated position of an item
        /// </summary>
        /// <param name="animationParameter">A value between zero and one.</param>
        /// <returns>True if the animation is done</returns>
        public bool Update(double animationParameter)
        {
            if (indicationBody == null)
            {
                return true;
            }

            bool done = false;
            MathTransform newTransform = null;

            if (transformController != null)
            {
                newTransform = transformController.GetTransform(animationParameter, out done);
            }

            var oldIndicationBody = indicationBody;
            // Undoing before reapplying keeps transforms from stacking: with a current shift of 5
            // along X and a new one of 7, the copy moves by -5 and then +7, ending 7 from the
            // outline rather than 12.
            var i = currentTransform.Inverse();
            MathTransform offset = (MathTransform) i;
            Body2 indication = (Body2) oldIndicationBody.Copy();
            // Remove the offset and place the copy at the location of the outline.
            indication.ApplyTransform(offset);
            // Place the copy at the new location.
            indication.ApplyTransform(newTransform);
            indication.Display3(outlinePart, 0, 0);
            indicationBody = indication;
            currentTransform = newTransform;
            UpdateMaterial();
            // The old body is hidden and released only after the copy is displayed and stored in
            // indicationBody, so the field never points at a released object.
            oldIndicationBody.Hide(outlinePart);

            System.Runtime.InteropServices.Marshal.ReleaseComObject(oldIndicationBody);
            return done;


        }

        private void UpdateMaterial()
        {
            double[] mat =          SwMaterialUtil.MaterialPropertyValuesToArray(
                material.Color,
                1d,
                1d,
                0.01,
                0.01,
                material.Transparency,
                0d);
            indicationBody.MaterialPropertyValues = mat;
        }
    }
}
