using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;


namespace MellaRio
{
    /// <summary>
    /// Represents an Excel gradient object.
    /// </summary>
    public class ExcelGradient : IGradient
    {
        private bool ownsHandle = false;
        private float[] leftCoef = null;
        private long id = 0;
        private int[] positions = null;
        private string texturePicStr = null;
        internal IGradient wrappedGradient;

        internal ExcelGradient(IGradient innerGradient)
        {
            this.wrappedGradient = innerGradient;
        }

        internal GradientShapeFill Wrapped
        {
            get
            {
                return wrappedGradient as GradientShapeFill;
            }
        }

        #region IGradient Members

        /// <summary>
        /// Gets or sets gradient background color.
        /// </summary>
        public Color BackColor
        {
            get { return wrappedGradient.BackColor; }
            set { wrappedGradient.BackColor = value; }
        }

        /// <summary>
        /// Gets background OColor object.
        /// </summary>
        public OColor BackColorObject
        {
            get { return wrappedGradient.BackColorObject; }
        }

        /// <summary>
        /// Gets or sets gradient background known color.
        /// </summary>
        public ExcelColors BackKnownColor
        {
            get { return wrappedGradient.BackKnownColor; }
            set { wrappedGradient.BackKnownColor = value; }
        }

        /// <summary>
        /// Gets or sets gradient foreground color.
        /// </summary>
        public Color ForeColor
        {
            get { return wrappedGradient.ForeColor; }
            set { wrappedGradient.ForeColor = value; }
        }

        /// <summary>
        /// Gets or sets gradient foreground known color.
        /// </summary>
        public ExcelColors ForeKnownColor
        {
            get { return wrappedGradient.ForeKnownColor; }
            set { wrappedGradient.ForeKnownColor = value; }
        }

        /// <summary>
        /// Gets foreground OColor object.
        /// </summary>
        public OColor ForeColorObject
        {
            get { return wrappedGradient.ForeColorObject; }
        }

        /// <summary>
        /// Gets or sets gradient style.
        /// <seealso cref="MellaRio.Core.GradientStyleType"/>
        /// </summary>
        public GradientStyleType GradientStyle
        {
            get { return wrappedGradient.GradientStyle; }
            set { wrappedGradient.GradientStyle = value; }
        }

        /// <summary>
        /// Gets or sets gradient variant.
        /// <seealso cref="MellaRio.Core.GradientVariantsType"/>
        /// </summary>
        public GradientVariantsType GradientVariant
        {
            get { return wrappedGradient.GradientVariant; }
            set { wrappedGradient.GradientVariant = value; }
        }

        /// <summary>
        /// Compare gradient to anoter.
        /// </summary>
        /// <param name="gradient">The gradient to compare.</param>
        /// <returns>-1 not equal , 0 - equal, 1 - wrong gradient.</returns>
        public int CompareTo(IGradient gradient)
        {
            return wrappedGradient.CompareTo(gradient);
        }

        /// <summary>
        /// Built-in two color gradient.
        /// </summary>
        public void TwoColorGradient()
        {
            wrappedGradient.TwoColorGradient();
        }

        /// <summary>
        /// Built-in two color gradient. With more colors
        /// </summary>
        public void TwoColorGradient(GradientStyleType style, GradientVariantsType variant)
        {
            wrappedGradient.TwoColorGradient(style, variant);
        }

        #endregion

    }

 
}
