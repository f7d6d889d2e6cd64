// Written from its callers (PdfPageSettings, PdfSection.ResolveTransition, PdfNewPage): the
// transition shown when the viewer moves to a page, written as the page's /Trans dictionary.
using System;

namespace LanvoDex
{
    /// <summary>
    /// The transition effect of a page.
    /// </summary>
    public class PdfPageTransition : IPdfWrapper, ICloneable
    {
        private PdfTransitionStyle style = PdfTransitionStyle.Replace;
        private float duration = 1f;
        private PdfTransitionDimension dimension = PdfTransitionDimension.Horizontal;
        private PdfTransitionMotion motion = PdfTransitionMotion.Inward;
        private PdfTransitionDirection direction = PdfTransitionDirection.LeftToRight;
        private float scale = 1f;
        private float pageDuration;

        public PdfTransitionStyle Style
        {
            get { return style; }
            set { style = value; }
        }

        /// <summary>Gets or sets the duration of the effect, in seconds.</summary>
        public float Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        public PdfTransitionDimension Dimension
        {
            get { return dimension; }
            set { dimension = value; }
        }

        public PdfTransitionMotion Motion
        {
            get { return motion; }
            set { motion = value; }
        }

        public PdfTransitionDirection Direction
        {
            get { return direction; }
            set { direction = value; }
        }

        /// <summary>Gets or sets the starting or ending scale of the Fly effect.</summary>
        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        /// <summary>Gets or sets how long the page is shown before the next, in seconds.</summary>
        public float PageDuration
        {
            get { return pageDuration; }
            set { pageDuration = value; }
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Builds the transition dictionary.
        /// </summary>
        internal PdfDictionary GetDictionary()
        {
            PdfDictionary dictionary = new PdfDictionary();
            dictionary.SetName("Type", "Trans");
            dictionary.SetName("S", style.ToString());
            dictionary.SetNumber("D", duration);
            dictionary.SetName("Dm", dimension == PdfTransitionDimension.Horizontal ? "H" : "V");
            dictionary.SetName("M", motion == PdfTransitionMotion.Inward ? "I" : "O");
            dictionary.SetNumber("Di", (int)direction);
            dictionary.SetNumber("SS", scale);
            return dictionary;
        }

        PdfObject IPdfWrapper.Element
        {
            get { return GetDictionary(); }
        }
    }
}
