// Written from its callers (PdfUriAnnotation, PdfActionAnnotation): the base of the link
// annotations that run an action when clicked.
using System.Drawing;
using LanvoDex.Actions;

namespace LanvoDex.Annotations
{
    /// <summary>
    /// Represents a link annotation with an action.
    /// </summary>
    public abstract class PdfActionLinkAnnotation : PdfAnnotation
    {
        private PdfAction action;

        protected PdfActionLinkAnnotation(RectangleF rectangle)
            : base(rectangle)
        {
        }

        protected PdfActionLinkAnnotation(RectangleF rectangle, PdfAction action)
            : base(rectangle)
        {
            this.action = action;
        }

        /// <summary>
        /// Gets or sets the action run when the annotation is clicked.
        /// </summary>
        public virtual PdfAction Action
        {
            get { return action; }
            set { action = value; }
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.Dictionary.SetName("Subtype", "Link");
        }
    }
}
