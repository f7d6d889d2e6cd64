/*
 * Supplies font metrics, string formats, text colors and sub/superscript placement for the
 * renderer. Each FontMetrics is built once and cached: Font keys go in the dictionary from ᜆ(),
 * FontFamily keys in the one from ᜇ(), and __ndf9c5f253ebabc29df565b46 keys in the one from ᜄ().
 * Public entry points use bya() to choose between the __ndf9c5f253ebabc29df565b46 path (ᜇ) and the
 * System.Drawing Font path (ᜉ), resolving the font from the element's CharacterFormat first. The
 * color and sub/superscript helpers read these cached metrics, and the color logic also reads the
 * fields bzx and bzw.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Printing;
using WelriTec.Formatting;

using WelriTec;
using Documents = WelriTec.Documents;
using Fields = WelriTec.Fields;
	internal partial class spr᪺ : RendererBase, IDisposable
	{
		/// <summary>
		/// Reads the ᜈ() value from the cached metrics of the font, so the first call for a font
		/// fills the caches through ᜉ.
		/// </summary>
		private float ᜃ(Font font)
		{
			return (float)this.ᜉ(font).ᜈ();
		}

		/// <summary>
		/// The rectangle is only a by-ref scratch argument that the font-resolving overloads need;
		/// its result is dropped. The flag is passed through unchanged.
		/// </summary>
		internal FontMetrics ᜀ(Fields.TextRange textRange, bool flag)
		{
			RectangleF left;
			left = default(RectangleF);
			if (this.bya())
			{
				return this.ᜇ(this.ᜀ(textRange, textRange.CharacterFormat, ref left, flag));
			}
			return this.ᜉ(this.ᜁ(textRange, textRange.CharacterFormat, ref left, flag));
		}

		internal FontMetrics ᜆ(Fields.TextRange textRange)
		{
			return this.ᜀ(textRange, false);
		}

		/// <summary>
		/// The Symbol, Shape and Paragraph overloads follow the same split on bya(). The Symbol
		/// overload uses the format's Font directly on the Font path, and the Paragraph overload
		/// measures the paragraph-mark (break) formatting.
		/// </summary>
		internal FontMetrics ᜁ(Fields.Symbol symbol)
		{
			if (this.bya())
			{
				return this.ᜇ(this.ᜂ(symbol.CharacterFormat));
			}
			return this.ᜉ(symbol.CharacterFormat.Font);
		}

		internal FontMetrics ᜁ(global::ShapeObject shape)
		{
			if (this.bya())
			{
				return this.ᜇ(this.ᜂ(shape.CharacterFormat));
			}
			return this.ᜉ(this.ᜃ(shape.CharacterFormat));
		}

		internal FontMetrics ᜁ(Documents.Paragraph paragraph)
		{
			if (this.bya())
			{
				return this.ᜇ(this.ᜂ(paragraph.BreakCharacterFormat));
			}
			return this.ᜉ(this.ᜃ(paragraph.BreakCharacterFormat));
		}

		/// <summary>
		/// Cache lookup comes first, so repeated calls for an equal Font cost only a dictionary
		/// hit. On a miss, an eu is built from the name, size and style. The family entry is added
		/// only the first time that family is seen, so later fonts of the same family reuse the
		/// first family values.
		/// </summary>
		internal FontMetrics ᜉ(Font font)
		{
			if (this.ᜆ().ContainsKey(font))
			{
				return this.ᜆ()[font];
			}
			FontMetrics result = default(FontMetrics);
			eu eu = new eu(font.Name, font.Size, font.Style);
			if (eu == null)
			{
				return result;
			}
			if (!this.ᜇ().ContainsKey(font.FontFamily))
			{
				FontFamilyMetrics co = default(FontFamilyMetrics);
				co.ᜁ(eu.ᜄ());
				co.ᜀ(eu.ᜐ().ᜄ().ᜀ());
				this.ᜇ().Add(font.FontFamily, co);
			}
			if (!this.ᜆ().ContainsKey(font))
			{
				result.ᜆ((double)eu.ᜈ());
				result.ᜁ((double)eu.ᜉ());
				result.ᜄ((double)eu.ᜃ());
				// The point size is stored as given by the Font, not read from eu.
				result.ᜀ((double)font.Size);
				result.ᜀ(eu.ᜄ());
				result.ᜇ((double)eu.ᜍ());
				this.ᜆ().Add(font, result);
			}
			return result;
		}

		internal float ᜇ(Font font)
		{
			return (float)this.ᜉ(font).ᜎ();
		}

		internal float ᜈ(Font font)
		{
			return (float)this.ᜉ(font).ᜂ();
		}

		/// <summary>
		/// Returns default FontFamilyMetrics for a null font. On a family's first sight it also
		/// caches the Font's own metrics, so a later ᜉ call for that Font gets a cache hit.
		/// </summary>
		private FontFamilyMetrics ᜂ(Font font)
		{
			FontFamilyMetrics result = default(FontFamilyMetrics);
			if (font != null)
			{
				if (!this.ᜇ().ContainsKey(font.FontFamily))
				{
					var eu = new eu(font.Name, font.Size, font.Style);
					if (eu != null)
					{
						result.ᜁ(eu.ᜐ().ᜄ().ᜃ());
						result.ᜀ(eu.ᜐ().ᜄ().ᜀ());
						this.ᜇ().Add(font.FontFamily, result);
						if (!this.ᜆ().ContainsKey(font))
						{
							FontMetrics cn = default(FontMetrics);
							cn.ᜆ((double)eu.ᜈ());
							cn.ᜁ((double)eu.ᜉ());
							cn.ᜄ((double)eu.ᜃ());
							cn.ᜀ((double)font.Size);
							cn.ᜀ(eu.ᜄ());
							cn.ᜇ((double)eu.ᜍ());
							this.ᜆ().Add(font, cn);
						}
					}
				}
				else
				{
					// A family seen before skips eu creation entirely, so the per-Font cache is
					// not touched on this branch.
					result = this.ᜇ()[font.FontFamily];
				}
			}
			return result;
		}

		private float ᜂ(__ndf9c5f253ebabc29df565b46 font)
		{
			return (float)this.ᜇ(font).ᜇ();
		}

		private float ᜁ(__ndf9c5f253ebabc29df565b46 font)
		{
			return (float)this.ᜇ(font).ᜈ();
		}

		internal float ᜅ(__ndf9c5f253ebabc29df565b46 font)
		{
			return (float)this.ᜇ(font).ᜎ();
		}

		/// <summary>
		/// Same caching pattern as ᜉ, but the values are read straight from the
		/// __ndf9c5f253ebabc29df565b46 object, and the results go in the dictionary returned by
		/// ᜄ().
		/// </summary>
		internal FontMetrics ᜇ(__ndf9c5f253ebabc29df565b46 font)
		{
			FontMetrics result;
			if (this.ᜄ().ContainsKey(font))
			{
				result = this.ᜄ()[font];
			}
			else
			{
				result = default(FontMetrics);
				result.ᜆ((double)font.ᜃ());
				result.ᜁ((double)font.__n01485efd6a05ab365aec7ee8());
				result.ᜄ((double)font.ᜏ());
				result.ᜀ((double)font.ᜑ());
				result.ᜀ(font.ᜊ().__n7e6de8310002e8a3b1672ab1());
				result.ᜇ((double)font.ᜋ());
				if (!this.ᜄ().ContainsKey(font))
				{
					this.ᜄ().Add(font, result);
				}
			}
			return result;
		}

		internal float ᜆ(__ndf9c5f253ebabc29df565b46 font)
		{
			return (float)this.ᜇ(font).ᜂ();
		}

		/// <summary>
		/// Returns a new instance on every call, so the caller owns it and should dispose it. Word
		/// trimming and NoClip apply to every result, and right-to-left direction is added only for
		/// a non-null Bidi format.
		/// </summary>
		private StringFormat ᜁ(CharacterFormat format)
		{
			StringFormat result = new StringFormat(StringFormat.GenericTypographic);
			result.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
			result.FormatFlags |= StringFormatFlags.NoClip;
			result.Trimming = StringTrimming.Word;
			if (format != null)
			{
				if (format.Bidi)
				{
					result.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				}
			}
			return result;
		}

		private StringFormat ᜀ()
		{
			return this.ᜁ((CharacterFormat)null);
		}

		private SolidBrush ᜀ(Color color)
		{
			return new SolidBrush(color);
		}

		/// <summary>
		/// When ᜄ(bzx) is false, format must be non-null because its TextColor is read unguarded. A
		/// color that is empty or fully transparent falls through to the fallback below. For TOC
		/// text the color comes from bzw's paragraph style, or black.
		/// </summary>
		private Color ᜀ(CharacterFormat format)
		{
			Color color = Color.Black;
			bool empty = false;
			Color @is;
			if (!this.ᜄ(bzx))
			{
				if (format.TextColor.IsEmpty || format.TextColor.A <= 0)
				{
					empty = true;
				}
				else
				{
					color = format.TextColor;
				}
			}
			else
			{
				if (bzw != null && bzw.ParaStyle != null)
				{
					@is = bzw.ParaStyle.CharacterFormat.TextColor;
				}
				else
				{
					@is = Color.Black;
				}
				color = @is;
				empty = (color == Color.Empty);
			}
			// Fallback starts at black and switches to opaque white when this.ᜦ.ᜀ accepts a
			// relevant background. The paragraph back color is checked last, so it can turn the
			// result white after the cell checks have left it black.
			if (empty && bzx != null && bzx.OwnerParagraph != null)
			{
				color = Color.Black;
				if (bzx.OwnerParagraph.IsInCell)
				{
					CellFormat cellFormat = (bzx.OwnerParagraph.OwnerTextBody as TableCell).CellFormat;
					if (!cellFormat.BackColor.IsEmpty && this.ᜦ.ᜀ(cellFormat.BackColor))
					{
						color = Color.FromArgb(255, 255, 255, 255);
					}
					// Despite its name, white is chosen only when all four tests fail: the cell
					// has a texture whose name lacks the looked-up text and a non-empty fore color
					// that this.ᜦ.ᜀ accepts.
					bool lightForeColor = cellFormat.TextureStyle == Documents.TextureStyle.TextureNone
						|| cellFormat.TextureStyle.ToString().Contains(WelriTec.BookmarkStart.b("", 5))
						|| cellFormat.ForeColor.IsEmpty
						|| !this.ᜦ.ᜀ(cellFormat.ForeColor);
					if (!lightForeColor)
					{
						color = Color.FromArgb(255, 255, 255, 255);
					}
					else if (cellFormat.BackColor.IsEmpty)
					{
						// Only for a cell with no back color: the owner three levels up is tried
						// as a sprḥ, and its fill color decides.
						sprḥ textBox = (object)bzx.OwnerParagraph.Owner.Owner.Owner as sprḥ;
						if (textBox != null && this.ᜦ.ᜀ(textBox.TextBox.Format.FillColor))
						{
							color = Color.FromArgb(255, 255, 255, 255);
						}
					}
				}
				Color backColor = bzx.OwnerParagraph.Format.BackColor;
				if (!backColor.IsEmpty && this.ᜦ.ᜀ(backColor))
				{
					color = Color.FromArgb(255, 255, 255, 255);
				}
			}
			return color;
		}

		/// <summary>
		/// Swaps the font only when the document exists, the requested name differs from the
		/// resolved font's name, and the substitution table has an entry for it. Size and style are
		/// kept.
		/// </summary>
		private void ᜀ(CharacterFormat format, string fontName, ref Font font)
		{
			if (format.Document != null)
			{
				if (fontName != font.Name)
				{
					if (format.Document.FontSubstitutionTable.ContainsKey(fontName))
					{
						font = this.ᜃ(format.Document.FontSubstitutionTable[fontName], font.Size, font.Style, format);
					}
				}
			}
		}

		/// <summary>
		/// True when the paragraph starts with a table of contents or with a hyperlink field whose
		/// bookmark name has the looked-up prefix. Otherwise, in TOC paragraphs only, the children
		/// before the text range are scanned for the same markers. If IndexOf finds nothing it
		/// gives -1, the loop never runs, and the result is false.
		/// </summary>
		internal bool ᜄ(Fields.TextRange textRange)
		{
			if (textRange != null && textRange.OwnerParagraph != null && textRange.OwnerParagraph.ChildObjects.FirstItem != null)
			{
				Documents.Paragraph paragraph = textRange.OwnerParagraph;
				if (paragraph.ChildObjects.FirstItem is Fields.TableOfContent)
				{
					return true;
				}
				if (paragraph.ChildObjects.FirstItem is Fields.Field && ((Fields.Field)paragraph.ChildObjects.FirstItem).Type == FieldType.FieldHyperlink)
				{
					if (new Hyperlink((Fields.Field)paragraph.ChildObjects.FirstItem).BookmarkName != null)
					{
						if (new Hyperlink((Fields.Field)paragraph.ChildObjects.FirstItem).BookmarkName.StartsWith(WelriTec.BookmarkStart.b("", 1)))
						{
							return true;
						}
					}
				}
			}
			if (textRange == null || textRange.OwnerParagraph == null || !textRange.OwnerParagraph.IsTOCPara)
			{
				return false;
			}
			Documents.Paragraph ownerParagraph = textRange.OwnerParagraph;
			int num = ownerParagraph.ChildObjects.IndexOf(textRange);
			for (int i = 0; i < num; i++)
			{
				if (ownerParagraph.ChildObjects[i] is Fields.TableOfContent)
				{
					return true;
				}
				if (ownerParagraph.ChildObjects[i] is Fields.Field)
				{
					if (((Fields.Field)ownerParagraph.ChildObjects[i]).Type == FieldType.FieldHyperlink)
					{
						if (new Hyperlink((Fields.Field)ownerParagraph.ChildObjects[i]).BookmarkName != null)
						{
							if (new Hyperlink((Fields.Field)ownerParagraph.ChildObjects[i]).BookmarkName.StartsWith(WelriTec.BookmarkStart.b("", 1)))
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// The superscript shift uses a tenth of this.ᜇ(textRange). Both script kinds divide the
		/// size by 1.5, so 12pt becomes 8pt. Subscript drops by height minus height/1.5, so an
		/// 18-unit Height moves down 6.
		/// </summary>
		internal float ᜀ(Fields.TextRange textRange, CharacterFormat format, ref RectangleF bounds)
		{
			float num = format.Font.SizeInPoints;
			float y = bounds.Top;
			switch (format.SubSuperScript)
			{
			case Documents.SubSuperScript.SuperScript:
				{
					bounds.Y = (float)(y - this.ᜇ(textRange) * 0.1f);
					num /= 1.5f;
					break;
				}
			case Documents.SubSuperScript.SubScript:
				{
					int height = format.Font.Height;
					bounds.Y = y + (height - height / 1.5f);
					num /= 1.5f;
					break;
				}
			}
			return num;
		}

		internal float ᜀ(Documents.SubSuperScript script, Font font, ref RectangleF bounds)
		{
			return this.ᜀ(script, font, ref bounds, false);
		}

		/// <summary>
		/// keepSize skips the 1.5 reduction but the offset is still computed. For superscript, Y
		/// rises by the gap between the full font's ᜇ value and the script font's; for example, 14
		/// and 9 raise it by 5. Subscript moves Y down by the script font's ᜈ() metric.
		/// </summary>
		internal float ᜀ(Documents.SubSuperScript script, Font font, ref RectangleF bounds, bool keepSize)
		{
			float num = font.SizeInPoints;
			float y = bounds.Top;
			switch (script)
			{
			case Documents.SubSuperScript.SuperScript:
				{
					float height = this.ᜇ(font);
					if (!keepSize)
					{
						num /= 1.5f;
					}
					// The temporary script font is disposed at the end of the block; its metrics
					// remain in the Font cache through ᜉ.
					using (Font scriptFont = new Font(font.Name, num, font.Style))
					{
						float scriptHeight = this.ᜇ(scriptFont);
						bounds.Y = y - (height - scriptHeight);
					}
					break;
				}
			case Documents.SubSuperScript.SubScript:
				{
					if (!keepSize)
					{
						num /= 1.5f;
					}
					using (Font scriptFont = new Font(font.Name, num, font.Style))
					{
						FontMetrics cn = this.ᜉ(scriptFont);
						double offset = cn.ᜈ();
						bounds.Y = (float)(y + offset);
					}
					break;
				}
			}
			return num;
		}

		internal float ᜀ(Documents.SubSuperScript script, __ndf9c5f253ebabc29df565b46 font, ref RectangleF bounds)
		{
			return this.ᜀ(script, font, ref bounds, false);
		}

		/// <summary>
		/// Same placement rules as the Font overload, using ᜅ and the ᜄ() cache. The script font
		/// comes from this.ᜀ with the same family value and style as the source font and the
		/// reduced size.
		/// </summary>
		internal float ᜀ(Documents.SubSuperScript script, __ndf9c5f253ebabc29df565b46 font, ref RectangleF bounds, bool keepSize)
		{
			float num = font.ᜑ();
			float y = bounds.Top;
			switch (script)
			{
			case Documents.SubSuperScript.SuperScript:
				{
					float height = this.ᜅ(font);
					if (!keepSize)
					{
						num /= 1.5f;
					}
					__ndf9c5f253ebabc29df565b46 scriptFont = this.ᜀ(font.ᜀ(), num, font.ᜂ());
					float scriptHeight = this.ᜅ(scriptFont);
					bounds.Y = y - (height - scriptHeight);
					break;
				}
			case Documents.SubSuperScript.SubScript:
				{
					if (!keepSize)
					{
						num /= 1.5f;
					}
					__ndf9c5f253ebabc29df565b46 scriptFont = this.ᜀ(font.ᜀ(), num, font.ᜂ());
					FontMetrics cn = this.ᜇ(scriptFont);
					double offset = cn.ᜈ();
					bounds.Y = (float)(y + offset);
					break;
				}
			}
			return num;
		}
	}
