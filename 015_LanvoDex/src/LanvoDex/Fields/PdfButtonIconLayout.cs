/*
 * Holds how a button's icon is placed and scaled, and records every setting as an entry in a PDF
 * dictionary that the button field stores under "IF" when saved. The fields keep the values for
 * the getters, while the dictionary receives entries only when a setter runs. Defaults such as the
 * 0.5/0.5 spacing or proportional scaling are therefore not in the dictionary unless assigned
 * explicitly.
 */
using System;
using LanvoDex.Graphics;
namespace LanvoDex.Fields
{
    public class PdfButtonIconLayout
    {
        /// <summary>
        /// Defaults to centering the icon on both axes.
        /// </summary>
        private float[] spaces = new float[]
        {
            0.5f,
            0.5f
        };
        private LanvoDex.Fields.PdfButtonIconScaleReason scaleReason;
        private LanvoDex.Fields.PdfButtonIconScaleMode scaleMode = LanvoDex.Fields.PdfButtonIconScaleMode.Proportional;
        private bool isFitBounds;
        private PdfObjectDictionary dictionary = new PdfObjectDictionary();
        public LanvoDex.Fields.PdfButtonIconScaleReason ScaleReason
        {
            get
            {
                return this.scaleReason;
            }
            set
            {
                this.scaleReason = value;
                LanvoDex.Fields.PdfButtonIconScaleReason pdfButtonIconScaleReason = this.scaleReason;
                // Each known reason maps to a one-letter name under "SW"; an unrecognised value
                // writes nothing and leaves any earlier "SW" entry in place.
                switch (pdfButtonIconScaleReason)
                {
                    case LanvoDex.Fields.PdfButtonIconScaleReason.IconIsBigger:
                        this.dictionary.SetProperty("SW", new PdfName("B"));
                        return;
                    case LanvoDex.Fields.PdfButtonIconScaleReason.Always:
                        this.dictionary.SetProperty("SW", new PdfName("A"));
                        return;
                    default:
                        return;
                    case LanvoDex.Fields.PdfButtonIconScaleReason.IconIsSmaller:
                        this.dictionary.SetProperty("SW", new PdfName("S"));
                        return;
                    case LanvoDex.Fields.PdfButtonIconScaleReason.Never:
                        this.dictionary.SetProperty("SW", new PdfName("N"));
                        return;
                }
            }
        }
        public float[] Spaces
        {
            get
            {
                return this.spaces;
            }
            set
            {
                // Exactly two values are required; both are clamped to the range 0 to 1, and the
                // caller's array is changed in place. For example, {-0.2, 1.5} becomes {0, 1}.
                if (value == null || value.Length != 2)
                {
                    throw new ArgumentException("Spaces");
                }
                value[0] = ((value[0] < 0f) ? 0f : ((value[0] > 1f) ? 1f : value[0]));
                value[1] = ((value[1] < 0f) ? 0f : ((value[1] > 1f) ? 1f : value[1]));
                this.spaces = value;
                this.dictionary.SetProperty("A", new PdfArray2(this.spaces));
            }
        }
        public bool IsFitBounds
        {
            get
            {
                return this.isFitBounds;
            }
            set
            {
                this.isFitBounds = value;
                // The "FB" entry is written for both true and false, so once this property is set
                // the dictionary always holds an explicit value.
                if (this.isFitBounds)
                {
                    this.dictionary.SetProperty("FB", new PdfActionState(true));
                    return;
                }
                this.dictionary.SetProperty("FB", new PdfActionState(false));
            }
        }
        public LanvoDex.Fields.PdfButtonIconScaleMode ScaleMode
        {
            get
            {
                return this.scaleMode;
            }
            set
            {
                this.scaleMode = value;
                LanvoDex.Fields.PdfButtonIconScaleMode pdfButtonIconScaleMode = this.scaleMode;
                // Proportional writes "P" and Anamorphic writes "A"; any other value writes
                // nothing and leaves the previous "S" entry unchanged.
                if (pdfButtonIconScaleMode != LanvoDex.Fields.PdfButtonIconScaleMode.Proportional)
                {
                    if (pdfButtonIconScaleMode == LanvoDex.Fields.PdfButtonIconScaleMode.Anamorphic)
                    {
                        this.dictionary.SetProperty("S", new PdfName("A"));
                    }
                    return;
                }
                this.dictionary.SetProperty("S", new PdfName("P"));
            }
        }
        internal PdfObjectDictionary Dictionary
        {
            get
            {
                return this.dictionary;
            }
        }
    }
}
