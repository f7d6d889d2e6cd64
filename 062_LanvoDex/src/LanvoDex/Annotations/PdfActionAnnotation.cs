// Written from its callers (the PDF link programs): a link annotation over a rectangle that runs
// an action (for example a PdfGoToAction to a PdfDestination) when clicked.
using System;
using System.Drawing;
using LanvoDex.Actions;

namespace LanvoDex.Annotations
{
    /// <summary>
    /// Represents a link annotation that runs an action.
    /// </summary>
    public class PdfActionAnnotation : PdfActionLinkAnnotation
    {
        public PdfActionAnnotation(RectangleF rectangle, PdfAction action)
            : base(rectangle, action)
        {
            if (action == null)
                throw new ArgumentNullException("action");
        }

        protected override void Save()
        {
            base.Save();
            if (this.Action != null)
                this.Dictionary.SetProperty("A", this.Action);
        }
    }
}
