/*
 * Gives annotations a color, text, border, flags and bounds that are read straight from the
 * annotation dictionary on every get, with defaults when an entry is missing. Setters mostly hand
 * the value to the base class's member and set Changed. Bounds converts between the dictionary's
 * bottom-up PDF coordinates and top-down page coordinates using the page height. Location and Size
 * are both built on Bounds, so every position or size change goes through that conversion.
 */
using System;
using System.Drawing;
using LanvoDex.General;
using LanvoDex.Graphics;

namespace LanvoDex.Annotations
{
	/// <summary>
	/// Represents styled annotation simply called annotation widget.
	/// </summary>
	public class PdfStyledAnnotationWidget : PdfAnnotationWidget
	{
		#region Fields

		private int _indent;
		
		private PdfSound _icon;

        private int[] _mk;
        
		private long _imagePos;

		private PdfObjectDictionary _dictionary;

		/// <summary>
		/// Passed to GetProperty when GetAnnotationFlags reads F; assigned once in the constructor.
		/// </summary>
		private PdfFileWriter _crosstable;

		private float[] _borderEffect;

        private long[] _m;

		private long _intW;

        /// <summary>
        /// Color of the annotation.
        /// </summary>
		private PdfRGBColor _color;

        /// <summary>
        /// Text of the annotationn.
        /// </summary>
        private string _text;
		
		#endregion

		#region Properties

        /// <summary>
        /// Gets or sets the color of the annotation.
        /// </summary>
        /// <value>The color of the annotation.</value>
		public new PdfRGBColor Color
		{
			get
			{
				// GetColor reads the C array and falls back to the value last assigned through
				// this setter only when C is absent.
				return GetColor();
			}
			set
			{
				base.Color = value;
				// The cached value is GetColor's fallback when the dictionary has no C entry.
				_color = value;
			}
		}

		/// <summary>
		/// Gets or sets the text of the annotation.
		/// </summary>
		public new string Text
		{
			get
			{
				return GetText();
			}
			set
			{
				base.Text = value;
				_text = value;
			}
		}

        /// <summary>
        /// Gets or sets the bounds of the annotation.
        /// </summary>
        /// <value>The bounds of the annotation.</value>
		public new RectangleF Bounds 
		{
			get
			{
                RectangleF annotationBounds;

                // Without a page, Y is moved to Y + Height; with a page, the rectangle is flipped
                // against the page height: height 792, stored Y 100 and Height 50 give Y = 792 -
                // 150 = 642.
                if (PageWidget == null)
                {
                    annotationBounds = GetAnnotationBounds(Dictionary, CrossTable);
                    annotationBounds.Y += annotationBounds.Height;
                }
                else
                {
                    annotationBounds = GetAnnotationBounds(Dictionary, CrossTable);
                    SizeF pageSize = PageWidget.Size;
                    annotationBounds.Y = pageSize.Height - (annotationBounds.Y + annotationBounds.Height);
                }

                return annotationBounds;
			}
            set
            {
                // An empty rectangle is rejected, and a non-empty one still needs PageWidget,
                // whose Size is read directly.
                if (value == RectangleF.Empty)
                    throw new ArgumentNullException(PdfDictionary.AP);

                RectangleF bounds = value;

                SizeF pageSize = PageWidget.Size;
                float pageHeight = pageSize.Height;
                // Converts top-down bounds into a bottom-up [llx lly urx ury] array: page height
                // 792 and bounds (10, 100, 200, 50) give [10, 642, 210, 692].
                global::PdfNumber[] rect = new global::PdfNumber[] {
                    new global::PdfNumber(bounds.X),
                    new global::PdfNumber(pageHeight - (bounds.Y + bounds.Height)),
                    new global::PdfNumber(bounds.X + bounds.Width),
                    new global::PdfNumber(pageHeight - bounds.Y) };

                PdfObjectDictionary dic = Dictionary;
                // The array goes to Dictionary's own AP entry when there is one, otherwise to the
                // widget dictionary's AP entry.
                if (!dic.ContainsName(PdfDictionary.AP))
                    dic = GetWidgetDictionary(Dictionary, CrossTable);
                dic.SetArray(PdfDictionary.AP, rect);
                Changed = true;
            }
		}

		/// <summary>
		/// Gets or sets the border of the annotation.
		/// </summary>
		public new PdfAnnotationBorder Border
		{
			get
			{
				return GetAnnotationBorder();
			}
			set
			{
				base.Border = value;
                Changed = true;
			}
		}

		/// <summary>
		/// Gets the location of the annotation.
		/// </summary>
		/// <value>The location of the annotation.</value>
		public PointF Location
		{
			get
			{
				return this.Bounds.Location;
			}
			set
			{
				// Reads the current Bounds to keep the size, then writes the whole rectangle back,
				// so the Bounds setter's PageWidget requirement applies here too.
				this.Bounds = new RectangleF(value, this.Bounds.Size);
			}
		}

		/// <summary>
		/// Gets the size of the annotation.
		/// </summary>
		/// <value>The size of the annotation.</value>
		public SizeF Size
		{
			get
			{
				return this.Bounds.Size;
			}
			set
			{
				// Keeps the current location by reading Bounds before writing the new rectangle.
				this.Bounds = new RectangleF(this.Bounds.Location, value);
			}
		}

		/// <summary>
		/// Gets or sets the flags of the annotation.
		/// </summary>
		/// <value>The flags of the annotation.</value>
		public PdfAnnotationFlags AnnotationFlags
		{
			get
			{
				return GetAnnotationFlags();
			}
			set
			{
				this.Flags = value;
				this.Changed = true;
			}
		}

		#endregion

		private string GetText()
		{
			string temp = null;

			if (Dictionary.ContainsName(PdfDictionary.V))
			{
				PdfString primitive = Dictionary.GetValue(PdfDictionary.V) as PdfString;
				temp = primitive.GetText().ToString();
				// Slashes are trimmed only at the ends, e.g. /Hello/ becomes Hello while a/b stays
				// a/b.
				temp = temp.Trim('/');
			}
			else
			{
                temp = PdfDictionary.V;
			}

			return temp;
		}

		private RectangleF GetAnnotationBounds(PdfObjectDictionary annotDict, PdfFileWriter crossTable)
		{
			PdfArray2 primitive = null;
			// When the annotation has AP, the rectangle comes from the widget dictionary's AP
			// entry; otherwise Rect is used and converted by ToRectangle.
			if (annotDict.ContainsName(PdfDictionary.AP))
			{
				PdfObjectDictionary widgetDict = GetWidgetDictionary(annotDict, crossTable);
				if (widgetDict.ContainsName(PdfDictionary.AP))
				{
					primitive = crossTable.WriteObject(widgetDict.GetValue(PdfDictionary.AP)) as PdfArray2;
				}
			}
			else if (annotDict.ContainsName(PdfDictionary.Rect))
			{
                primitive = crossTable.WriteObject(annotDict.GetValue(PdfDictionary.Rect)) as PdfArray2;
			}
			return primitive.ToRectangle();
		}

		private PdfAnnotationBorder GetAnnotationBorder()
		{
			PdfAnnotationBorder temp = null;

			if (Dictionary.ContainsName(PdfDictionary.Border))
			{
                // Items 0, 1 and 2 are read as horizontal radius, vertical radius and width;
                // without a Border entry the result is null.
                PdfArray2 borderArray = Dictionary.GetValue(PdfDictionary.Border) as PdfArray2;
                float hRadius = (borderArray.GetItem(0) as global::PdfNumber).FloatValue();
                float vRadius = (borderArray.GetItem(1) as global::PdfNumber).FloatValue();
                float width = (borderArray.GetItem(2) as global::PdfNumber).FloatValue();

                temp = new PdfAnnotationBorder(hRadius, vRadius, width);
				temp.Width = width;
				temp.HorizontalRadius = hRadius;
				temp.VerticalRadius = vRadius;
			}

			return temp;
		}

		private PdfRGBColor GetColor()
		{
			PdfColorSpace space = PdfColorSpace.RGB;
			PdfArray2 rgb = null;
			if (Dictionary.ContainsName(PdfDictionary.C))
			{
				rgb = Dictionary.GetValue(PdfDictionary.C) as PdfArray2;
			}
			else
			{
				// Builds an RGB component array from the cached color, so both paths read items 0
				// to 2 in the same way.
				rgb = _color.CreateComponents(space);
			}
            float r = (rgb.GetItem(0) as global::PdfNumber).FloatValue();
            float g = (rgb.GetItem(1) as global::PdfNumber).FloatValue();
            float b = (rgb.GetItem(2) as global::PdfNumber).FloatValue();
            return new PdfRGBColor(r, g, b);
		}

		private PdfAnnotationFlags GetAnnotationFlags()
		{
			PdfAnnotationFlags temp = PdfAnnotationFlags.Default;
			if (Dictionary.ContainsName(PdfDictionary.F))
			{
                // The F number is cast straight to the flags enum, so combined bits pass through
                // unchanged; Default is used when F is absent.
                global::PdfNumber number = PdfAnnotationWidget.GetProperty(Dictionary, _crosstable, PdfDictionary.F, false) as global::PdfNumber;
                temp = (PdfAnnotationFlags)number.IntValue();
			}
			return temp;
		}

		internal PdfStyledAnnotationWidget(PdfObjectDictionary dictionary, PdfFileWriter crossTable): base(dictionary,crossTable)
		{
            // Stored besides being passed to the base constructor; _crosstable is what
            // GetAnnotationFlags hands to GetProperty.
            _dictionary = dictionary;
			_crosstable = crossTable;
		}

	}
}
