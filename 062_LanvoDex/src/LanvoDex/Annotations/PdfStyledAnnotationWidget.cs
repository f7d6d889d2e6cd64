/*
 * Base for annotation widgets that reads color, text, bounds, border and flags from the annotation
 * dictionary on each get and writes them back through the base class or the Rect entry on set.
 * Bounds convert between the stored bottom-left-origin rectangle and a top-left origin using the
 * page height. Location and Size both go through Bounds and share that conversion. When the
 * dictionary has Kids, the rectangle is read from and written to the widget dictionary from
 * GetWidgetDictionary. Color falls back to the last value assigned when the dictionary has no
 * Color entry.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using LanvoDex;
using LanvoDex.Tables;
using LanvoDex.Widget;
using LanvoDex.General;
using LanvoDex.Graphics;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Annotations.Appearance;

namespace LanvoDex.Annotations
{
	/// <summary>
	/// Styled annotaton widget
	/// </summary>
	public class PdfStyledAnnotationWidget : PdfAnnotationWidget
	{
		long m_lastModified;			// Last modified

		PdfSound m_sound;				// Sound object
		byte[]	m_contents;				// Byte contents

		PdfDictionary	m_dictionary;	// Dictionary
		PdfDocumentWriter2	m_crossTable;	// Cross table

		/// <summary>
		/// Holds the last color assigned through Color; ObtainColor uses it only when the
		/// dictionary lacks a Color entry.
		/// </summary>
		PdfRGBColor m_color;
		float m_width;
		bool[] m_styles = null;
		string m_text = null;

		#region Constructors		
		internal PdfStyledAnnotationWidget(PdfDictionary dictionary,
			PdfDocumentWriter2 crossTable) : base(dictionary, crossTable)
		{
			m_dictionary	= dictionary;
			m_crossTable	= crossTable;
		}		
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the annotation Color.
		/// </summary>
		public PdfRGBColor Color
		{
			get
			{				
				return ObtainColor();
			}
			set
			{
				base.Color = value;
				this.m_color = value;
			}
		}

		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		public string Text
		{
			get
			{
				return ObtainText();
			}
			set
			{
				// Writes through the base property; the getter reads Contents back rather than
				// m_text.
				base.Text = value;
				this.m_text = value;
			}
		}

		/// <summary>
		/// Gets or sets the bounds.
		/// </summary>
		public RectangleF Bounds
		{
			get
			{
				RectangleF bounds = GetBounds(Dictionary, CrossTable);
				// The top edge Y plus Height is flipped against the page height; for example Y 100
				// and Height 50 on a page 792 high gives 642. Without a page the value stays 150,
				// unflipped.
				bounds.Y = (bounds.Y + bounds.Height);
				if (PageWidget != null)
				{
					SizeF size = PageWidget.Size;	
					bounds.Y = size.Height - bounds.Y;					
				}				
				return bounds;
			}
			set
			{
				// An empty rectangle is rejected, and PageWidget must be set because its height is
				// read directly.
				if (value == RectangleF.Empty)
					throw new ArgumentNullException(PdfDictionary.Rect);

				RectangleF rect = value;
				SizeF pageSize = PageWidget.Size;
				float pageHeight = pageSize.Height;
				// Rect is stored as lower-left x, y then upper-right x, y in page space; X 10, Y
				// 20, Width 100, Height 30 on a page 792 high gives 10, 742, 110, 772.
				PdfNumber[] numbers = 
				{ 
					new PdfNumber(rect.X), 
					new PdfNumber(pageHeight - (rect.Y + rect.Height)), 
					new PdfNumber(rect.X + rect.Width), 
					new PdfNumber(pageHeight - rect.Y)
				};

				PdfDictionary dictionary = Dictionary;
				// A field without its own Rect stores it in the widget dictionary, matching where
				// GetBounds reads it.
				if (!dictionary.ContainsKey(PdfDictionary.Rect))
					dictionary = GetWidgetDictionary(Dictionary, CrossTable);

				dictionary.SetArray(PdfDictionary.Rect, numbers);
				this.Changed = true;				
			}
		}
		/// <summary>
		/// Gets or sets the border.
		/// </summary>
		public new PdfAnnotationBorder Border
		{
			get
			{				
				return ObtainBorder();
			}
			set
			{
				base.Border = value;	
				Changed = true;
			}
		}

		/// <summary>
		/// Gets or sets the annotation location.
		/// </summary>
		public PointF Location
		{
			get
			{				
				return Bounds.Location;
			}
			set
			{
				// Setting Location or Size reads the current Bounds for the other half, so both
				// halves pass through the page-height flip.
				Bounds = new RectangleF(value, Bounds.Size);
			}
		}

		/// <summary>
		/// Gets or sets the annotation size.
		/// </summary>
		public SizeF Size
		{
			get
			{				
				return Bounds.Size;
			}
			set
			{
				Bounds = new RectangleF(Bounds.Location, value);	
			}
		}

		/// <summary>
		/// Gets or sets the annotation flags.
		/// </summary>
		public PdfAnnotationFlags AnnotationFlags
		{
			get
			{				
				return ObtainFlags();
			}
			set
			{
				// Writes the base Flags and marks the widget changed so the new value is saved.
				Flags = value;
				Changed = true;
			}
		}
		#endregion

		#region Methods

		string ObtainText()
		{
			string result = null;
			if (Dictionary.ContainsKey(PdfDictionary.Contents))
			{
				PdfString s = Dictionary[PdfDictionary.Contents] as PdfString;
				// Slashes at either end of Contents are trimmed; without Contents a default text
				// is returned.
				result = s.Text.ToString().Trim(new char[] { '/' });
			}
			else
			{
				result = PdfAnnotationDefaults.Text;
			}
			return result;
		}
		RectangleF GetBounds(PdfDictionary dictionary, PdfDocumentWriter2 crossTable)
		{
			// Extract dimensions.
			PdfArray array = null;
			// When Kids are present the widget dictionary's Rect is used, even if the field also
			// has its own.
			if (dictionary.ContainsKey(PdfDictionary.Kids))
			{
				PdfDictionary widget = GetWidgetDictionary(dictionary, crossTable);
				if (widget.ContainsKey(PdfDictionary.Rect))
				{
					array = crossTable.ResolveObject(widget[PdfDictionary.Rect]) as PdfArray;
				}
			}
			else if (dictionary.ContainsKey(PdfDictionary.Rect))
			{
				array = crossTable.ResolveObject(dictionary[PdfDictionary.Rect]) as PdfArray;
			}
			// Obtain bounds.
			return array.ToRectangleF();
		}

		PdfAnnotationBorder ObtainBorder()
		{
			PdfAnnotationBorder border = null;
			// The Border entry is read as horizontal radius, vertical radius and width; null is
			// returned when it is absent.
			if (Dictionary.ContainsKey(PdfDictionary.Border))
			{
				PdfArray array = Dictionary[PdfDictionary.Border] as PdfArray;
				float x, y, width;
				x = (array[0] as PdfNumber).FloatValue();
				y = (array[1] as PdfNumber).FloatValue();
				width = (array[2] as PdfNumber).FloatValue();

				border = new PdfAnnotationBorder(x, y, width);
				border.Width = width;
				border.HorizontalRadius = x;
				border.VerticalRadius = y;				
			}						
			return border;		
		}
		PdfRGBColor ObtainColor()
		{
			PdfColorSpace colorSpace = PdfColorSpace.RGB;
			PdfArray array = null;
			if (Dictionary.ContainsKey(PdfDictionary.Color))
			{
				array = Dictionary[PdfDictionary.Color] as PdfArray;
			}
			else
			{
				array = this.m_color.ConvertToColorSpace(colorSpace);
			}
			float r, g, b;
			// The first three components are read as red, green and blue.
			r = (array[0] as PdfNumber).FloatValue();
			g = (array[1] as PdfNumber).FloatValue();
			b = (array[2] as PdfNumber).FloatValue();
			return new PdfRGBColor(r, g, b);
		}
		PdfNewPage ObtainPage()
		{
			// Uses PageWidget when set; otherwise resolves the page from the P entry or, lacking
			// P, scans each page's annotation array for a reference equal to this widget's object
			// id and returns the first match. The cast means a page of another type yields null.
			PdfPageBase parent = PageWidget;
			if (parent == null)
			{
				PdfDocumentBase doc = CrossTable.Document;
				PdfDictionary dictionary = GetWidgetDictionary(Dictionary, CrossTable);
				// Falls back to the field dictionary when there is no separate widget dictionary.
				if (dictionary == null)
					dictionary = Dictionary;

				if (dictionary.ContainsKey(PdfDictionary.P))
				{
					PdfDictionary pageDictionary = CrossTable.ResolveObject(dictionary[PdfDictionary.P]) as PdfDictionary;
					if (pageDictionary != null)
						parent = doc.Pages.GetPage(pageDictionary);
				}
				else
				{
					IndirectReference reference = CrossTable.GetObjectId(dictionary);
					foreach (PdfPageWidget page in doc.Pages)
					{
						PdfArray array = page.GetOrCreateArray();
						if (array == null)
							continue;

						for (int i = 0; i < array.Count; i++)
						{
							PdfReferenceHolder holder = array[i] as PdfReferenceHolder;
							if (IndirectReference.AreEqual(holder.GetReference(), reference))
							{
								parent = page;
								return parent as PdfNewPage;
							}
						}
					}
				}
			}
			return parent as PdfNewPage;
		}
		PdfAnnotationFlags ObtainFlags()
		{
			PdfAnnotationFlags flags = PdfAnnotationFlags.Default;
			if (Dictionary.ContainsKey(PdfDictionary.Flags))
			{
				PdfNumber number = PdfAnnotationWidget.ObtainNumber(Dictionary, m_crossTable,
					PdfDictionary.Flags, false) as PdfNumber;
				// The stored integer is cast straight to the enum, so combined bits carry over;
				// without the entry the result is Default.
				flags = (PdfAnnotationFlags)number.IntValue;
			}
			return flags;
		}
		#endregion
	}
}
