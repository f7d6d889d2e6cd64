/*
 * Draws line numbers in the left margin beside each line of a laid-out paragraph during print
 * layout, and supplies the default character format used to draw them. The running counter is kept
 * on the root layout through its Level accessor, and the last section seen is kept through
 * ContainingSection. Each call advances the counter once per child line, whether or not that
 * line's number is drawn, so paragraphs must be passed in document order. Text is measured and
 * drawn with either a GDI+ Font or a font handle, as UseFontHandles selects at each step.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec.Collections;
using WelriTec;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Tables;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class FontResolver : DocumentLayouter, IDisposable
{
	/// <summary>
	/// Nothing is drawn for empty boxes, suppressed paragraphs, table cells, frames, non-Print
	/// layouts, or sections whose numbering step is zero.
	/// </summary>
	internal void DrawLineNumbers(Paragraph paragraph, LayoutItem item)
	{
		if (item.Box().Height <= 0)
		{
			return;
		}
		if (paragraph.Format.SuppressLineNumbers)
		{
			return;
		}
		if (paragraph.IsInCell)
		{
			return;
		}
		if (paragraph.Format.IsFrame)
		{
			return;
		}
		DocumentLayout layout = item.Root();
		if (layout != null)
		{
			if (layout.PageOptions() == LayoutMode.Print)
			{
				Section section = paragraph.GetSection();
				if (section != null)
				{
					PageSetup pageSetup = section.PageSetup;
					if (pageSetup.LineNumberingStep != 0)
					{
						CharacterFormat defaultFormat = ResolveCharacterFormat(section.Document);
						float distanceFromText;
						if (pageSetup.LineNumberingDistanceFromText != 0f)
						{
							distanceFromText = pageSetup.LineNumberingDistanceFromText;
						}
						else
						{
							// With no explicit distance, the gap is twice the default font size,
							// so a 10 pt default font gives 20.
							distanceFromText = defaultFormat.FontSize * 2f;
						}
						float distance = distanceFromText;
						int startValue;
						if (pageSetup.LineNumberingStartValue != 0)
						{
							startValue = pageSetup.LineNumberingStartValue;
						}
						else
						{
							startValue = 1;
						}
						int start = startValue;
						int stepValue;
						if (pageSetup.LineNumberingStep != 0)
						{
							stepValue = pageSetup.LineNumberingStep;
						}
						else
						{
							stepValue = 1;
						}
						int step = stepValue;
						LineNumberingRestartMode lineNumberingRestartMode = pageSetup.LineNumberingRestartMode;
						// The counter resets to the start value only on moving into a different
						// section under RestartSection; when no section has been recorded yet, the
						// existing counter is kept.
						if (lineNumberingRestartMode == LineNumberingRestartMode.RestartSection && layout.ContainingSection() != null && (object)layout.ContainingSection() != section)
						{
							layout.Level(start);
						}
						string text = layout.Level().ToString();
						FontHandle fontHandle = null;
						Font font = null;
						if (!UseFontHandles())
						{
							font = ResolveCharacterFont(defaultFormat, CharCategory.Default);
						}
						else
						{
							fontHandle = ResolveFormatWithMode(defaultFormat, CharCategory.Default);
						}
						System.Drawing.StringFormat stringFormat = CreateStringFormat();
						RectangleF bounds = item.Box();
						ParagraphFormat format = paragraph.Format;
						// For indented paragraphs the numbers sit relative to the unindented edge,
						// unless that would fall left of the page margin. For example, X 100,
						// indent 30 and margin 72 give 70, which is less than 72, so 100 is kept.
						if (format.LeftIndent != 0f)
						{
							float indentedLeft = bounds.X - format.LeftIndent;
							float left;
							if (indentedLeft >= pageSetup.Margins.Left)
							{
								left = indentedLeft;
							}
							else
							{
								left = bounds.X;
							}
							bounds = new RectangleF(new PointF(left, bounds.Y), bounds.Size);
						}
						Color black = Color.Black;
						LineMetrics baseMetrics;
						if (!UseFontHandles())
						{
							baseMetrics = GetLineMetrics(font);
						}
						else
						{
							baseMetrics = GetLineMetrics(fontHandle);
						}
						int index = 0;
						int count = item.Children().Count;
						while (index < count)
						{
							// Only multiples of the step are drawn, so step 5 with the counter
							// running 1 to 10 draws 5 and 10.
							if (layout.Level() % step == 0)
							{
								LayoutItem line = item.Children().GetItem(index);
								RectangleF lineBox = line.Box();
								SizeF sizeF = default(SizeF);
								LineMetrics lineMetrics = line.Anchor();
								if (!UseFontHandles())
								{
									sizeF = MeasureTextWithFont(text, font, stringFormat);
								}
								else
								{
									sizeF = MeasureText(text, fontHandle, stringFormat);
								}
								float spacing;
								if (lineMetrics.IsValid() && lineMetrics.LineSpacing() != 0.0)
								{
									spacing = (float)(lineMetrics.LineSpacing() * lineMetrics.Scale());
								}
								else
								{
									spacing = 0f;
								}
								// X puts the number's right edge the chosen distance left of the
								// bounds. Y moves down by the line's ascent plus scaled spacing
								// minus the number font's ascent, but only when the line's ascent
								// is the larger.
								PointF pointF = new PointF(bounds.X - distance - sizeF.Width, lineBox.Y + ((lineMetrics.Ascent() > baseMetrics.Ascent()) ? ((float)(lineMetrics.Ascent() + spacing - baseMetrics.Ascent())) : 0f));
								if (!UseFontHandles())
								{
									GetGraphics().DrawString(text, font, new SolidBrush(black), pointF.X, pointF.Y, stringFormat);
								}
								else
								{
									GetRenderer().DrawString(text, fontHandle, black, pointF.X, pointF.Y, stringFormat);
								}
							}
							// The counter advances for every line, so undrawn lines still count.
							layout.Level(layout.Level() + 1);
							text = layout.Level().ToString();
							index++;
						}
						// Recording the section lets the next paragraph detect a section change
						// for restart.
						if ((object)layout.ContainingSection() != section)
						{
							layout.ContainingSection(section);
						}
					}
				}
			}
		}
	}

	private CharacterFormat ResolveCharacterFormat(Document document)
	{
		// Otherwise the character format comes from a paragraph style found by name, and the cast
		// result is used without a null check.
		if (document.DefCharFormat != null)
		{
			return document.DefCharFormat;
		}
		return (document.Styles.FindByName(BookmarkStart.DecryptString("", 11), StyleType.ParagraphStyle) as ParagraphStyle).CharacterFormat;
	}
}
