/*
 * Represents a rectangular page region whose entries map PdfRegionItem objects to integer indexes
 * in a Hashtable, along with a style and a bounds rectangle. Text and font properties return
 * neutral values (empty text, zero size and spacing, scale 1, no rotation), so code that reads any
 * PdfElement's text attributes gets fixed values here. Enumeration goes through GetEnumerator over
 * the Hashtable, so foreach yields DictionaryEntry pairs in no guaranteed order; the IEnumerator
 * members throw, so the region cannot be used as a cursor itself.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

namespace LanvoDex.Texts
{
    internal class PdfRegion : PdfElement, IEnumerable, IEnumerator
    {
        private Hashtable entries;
        private PdfRegionStyle style;
        /// <summary>
        /// Starts as RectangleF.Empty, and in this code only the Location setter changes it, so its
        /// width and height stay zero unless changed elsewhere.
        /// </summary>
        private RectangleF bounds;

        internal PdfRegion()
        {
            entries = new Hashtable();
            style = new PdfRegionStyle();
            bounds = RectangleF.Empty;
        }

        /// <summary>
        /// Moves the region without changing its size.
        /// </summary>
        internal override PointF Location
        {
            get
            {
                return bounds.Location;
            }
            set
            {
                bounds.Location = value;
            }
        }

        internal override RectangleF Bounds
        {
            get
            {
                return bounds;
            }
        }

        internal override string Text
        {
            get
            {
                return "";
            }
        }

        internal override float CharSpacing
        {
            get
            {
                return 0f;
            }
        }

        /// <summary>
        /// Midpoint of the bounds, computed from width and height plus the origin.
        /// </summary>
        internal override PointF Center
        {
            get
            {
                return new PointF(Bounds.Width / 2f + Bounds.X, Bounds.Height / 2f + Bounds.Y);
            }
        }

        internal override float FontSize
        {
            get
            {
                return 0f;
            }
        }

        internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyle
        {
            get
            {
                return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
            }
        }

        internal override string FontName
        {
            get
            {
                return "";
            }
        }

        internal override float HorizontalScale
        {
            get
            {
                return 1f;
            }
        }

        /// <summary>
        /// Returns the Hashtable's enumerator, so each item is a DictionaryEntry with the
        /// PdfRegionItem as key and its index as value.
        /// </summary>
        public override IEnumerator GetEnumerator()
        {
            return Entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// MoveNext, Reset and Current all throw InvalidOperationException; only GetEnumerator
        /// supports iteration.
        /// </summary>
        public override bool MoveNext()
        {
            throw new InvalidOperationException(PdfNamedAction.DecodeString("", 13));
        }

        bool IEnumerator.MoveNext()
        {
            return MoveNext();
        }

        public override void Reset()
        {
            throw new InvalidOperationException(PdfNamedAction.DecodeString("", 14));
        }

        void IEnumerator.Reset()
        {
            Reset();
        }

        internal override void AdjustFormat(PdfFormatContext context)
        {
        }

        /// <summary>
        /// Hashtable.Add throws ArgumentException when the same item is added twice, so each item
        /// can be registered only once; the index is stored as the value.
        /// </summary>
        internal void AddEntry(PdfRegionItem item, int index)
        {
            Entries.Add(item, index);
        }

        internal PdfRegionStyle Style
        {
            get
            {
                return style;
            }
            set
            {
                style = value;
            }
        }

        /// <summary>
        /// A region always reports itself as non-blank, whatever its entries.
        /// </summary>
        internal override bool IsBlank
        {
            get
            {
                return false;
            }
        }

        public override object Current
        {
            get
            {
                throw new InvalidOperationException(PdfNamedAction.DecodeString("", 4));
            }
        }

        internal override float Rotation
        {
            get
            {
                return 0f;
            }
        }

        internal override bool IsVertical
        {
            get
            {
                return false;
            }
        }

        internal Hashtable Entries
        {
            get
            {
                return entries;
            }
        }
    }
}
