/*
 * Draws line numbers to the left of each layout line of a paragraph on the page body. It returns
 * early for zero-height bounds, paragraphs that suppress line numbers, paragraphs in table cells,
 * frames, page states other than DrawBody, paragraphs without an owner section, and sections whose
 * numbering step is zero. A running counter kept on the page-state object advances once per layout
 * line. A number is drawn only when that counter is a multiple of the step, through either a GDI+
 * path or a second font path chosen by bya(). After the loop the page state records the current
 * section, which the per-section restart check reads on the next call.
 */
using WelriTec.Documents;
using WelriTec.Formatting;
using System;
using System.Drawing;

using WelriTec;
using WelriTec.Documents.Rendering;
	internal partial class spr᪺ : RendererBase, IDisposable
	{
		internal void ᜄ(Paragraph paragraph, spr᪁ layoutInfo)
		{
			RectangleF bounds = layoutInfo.dpe();
			if (bounds.Height <= 0f)
			{
				return;
			}
			if (paragraph.Format.SuppressLineNumbers || paragraph.IsInCell || paragraph.Format.IsFrame)
			{
				return;
			}
			sprⅸ pageState = layoutInfo.dpg();
			if (pageState == null || pageState.ᜏ() != DrawPageState.DrawBody)
			{
				return;
			}
			Section section = paragraph.GetOwnerSection();
			if (section == null)
			{
				return;
			}
			PageSetup pageSetup = section.PageSetup;
			if (pageSetup.LineNumberingStep == 0)
			{
				return;
			}
			CharacterFormat characterFormat = this.ᜀ(section.Document);
			float distance;
			if (pageSetup.LineNumberingDistanceFromText == 0f)
			{
				// With no distance set, the gap defaults to twice the font size; for example, a
				// 10pt font gives 20.
				distance = characterFormat.FontSize * 2f;
			}
			else
			{
				distance = pageSetup.LineNumberingDistanceFromText;
			}
			int startValue = pageSetup.LineNumberingStartValue;
			if (startValue == 0)
			{
				startValue = 1;
			}
			int step = pageSetup.LineNumberingStep;
			if (step == 0)
			{
				step = 1;
			}
			LineNumberingRestartMode lineNumberingRestartMode = pageSetup.LineNumberingRestartMode;
			// The counter resets only in RestartSection mode, and only when a previously recorded
			// section differs from this one.
			if (lineNumberingRestartMode == LineNumberingRestartMode.RestartSection && pageState.ᜇ() != null && pageState.ᜇ() != section)
			{
				pageState.ᜄ(startValue);
			}
			string text = pageState.etf().ToString();
			__ndf9c5f253ebabc29df565b46 pdfFont = null;
			Font font = null;
			if (!bya())
			{
				font = this.ᜁ(characterFormat, CharacterCategory.Ascii);
			}
			else
			{
				pdfFont = this.ᜀ(characterFormat, CharacterCategory.Ascii);
			}
			StringFormat format = this.ᜀ();
			Color color = Color.Black;
			RectangleF area = layoutInfo.dpe();
			ParagraphFormat paragraphFormat = paragraph.ᜰ();
			if (paragraphFormat.LeftIndent != 0f)
			{
				// Moves the reference x left by the paragraph's left indent, so the number's
				// position does not depend on that indent.
				area = new RectangleF(new PointF(area.X - paragraphFormat.LeftIndent, area.Y), area.Size);
			}
			int count = layoutInfo.ᜈ().Count;
			for (int i = 0; i < count; i++)
			{
				if (pageState.etf() % step == 0)
				{
					spr᪁ line = layoutInfo.ᜈ().ᜀ(i);
					RectangleF lineBounds = line.dpe();
					SizeF size = default(SizeF);
					if (!bya())
					{
						size = this.ᜁ(text, font, format);
					}
					else
					{
						size = this.ᜀ(text, pdfFont, format);
					}
					// Right-aligns the number so its right edge sits distance points left of the
					// reference x; for example, x 72, distance 20 and text width 12 give 40.
					PointF location = new PointF(area.X - distance - size.Width, lineBounds.Y);
					if (!bya())
					{
						this.ᜐ().DrawString(text, font, new SolidBrush(color), location.X, location.Y, format);
					}
					else
					{
						this.ᜍ().ᜀ(text, pdfFont, color, location.X, location.Y, format);
					}
				}
				// The counter advances for every line, drawn or not, so with step 5 only 5, 10, 15
				// and so on appear.
				pageState.ᜄ(pageState.etf() + 1);
				text = pageState.etf().ToString();
			}
			if (pageState.ᜇ() != section)
			{
				pageState.ᜀ(section);
			}
		}

		private CharacterFormat ᜀ(Document document)
		{
			// Without a document default character format, the code falls back to the character
			// format of a paragraph style found by name.
			if (document.DefCharFormat != null)
			{
				return document.DefCharFormat;
			}
			return (document.Styles.FindByName(BookmarkStart.b("", 15), StyleType.ParagraphStyle) as ParagraphStyle).CharacterFormat;
		}
	}
