/*
 * Copies formatting collected from HTML elements into the document model, turning FormatSnapshot
 * values into character formats, list patterns, paragraph borders and paragraph properties. In
 * ApplyCharacterFormat and ApplyPrimaryFormat, properties are guarded by HasValue checks,
 * Color.Empty tests or BorderStyle.None tests, so unset values leave what the target already
 * holds. ApplyListFormat looks at an XmlNode and its parent to pick a list pattern and passes that
 * pattern to an overload taking the pattern and the node. ApplyPrimaryFormat and
 * ApplySecondaryFormat read the importer's PendingElement and LastElement snapshots and write them
 * onto currentParagraph; only the secondary path creates a paragraph when none is open.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Formatting;
using WelriTec.Tables;
using System;
using System.Collections;
using System.Drawing;
using System.Xml;


internal partial class HtmlImporter:FormatterBase, IDisposable
{
    /// <summary>
    /// Writes a snapshot's character properties onto a CharacterFormat, one guarded block per
    /// property, leaving any property the snapshot does not report untouched.
    /// </summary>
    private void ApplyCharacterFormat(HtmlImporter.FormatSnapshot snapshot, WelriTec.Formatting.CharacterFormat format)
	{
		if (snapshot.HasValue(2))
		{
			format.Bold = snapshot.Bold();
		}
		if (snapshot.HasValue(4))
		{
			format.Italic = snapshot.Underline();
		}
		if (snapshot.HasValue(3) && snapshot.Italic())
		{
			format.UnderlineStyle = WelriTec.Documents.UnderlineStyle.Single;
		}
		if (snapshot.HasValue(5) && snapshot.Strikethrough())
		{
			format.IsStrikeout = true;
		}
		// Color.Empty counts as no color, so a snapshot without a foreground color cannot blank
		// out an existing text color.
		if (snapshot.HasValue(6) && snapshot.ForeColor() != Color.Empty)
		{
			format.TextColor = snapshot.ForeColor();
		}
		// An empty font name is skipped; otherwise surrounding single quotes are removed, so a
		// CSS-style value such as 'Arial' becomes Arial.
		if (snapshot.HasValue(1) && snapshot.FontName().Length > 0)
		{
			format.FontName = snapshot.FontName().Trim(new char[]
			{
				'\''
			});
		}
		if (snapshot.HasValue(0))
		{
			format.FontSize = snapshot.FontSize();
		}
		if (snapshot.HasValue(7) && snapshot.BackColor() != Color.Empty)
		{
			format.TextBackgroundColor = snapshot.BackColor();
		}
		// Only a non-None value is applied, so a snapshot can set subscript or superscript but
		// never clears one already on the format.
		if (snapshot.VerticalAlignment() != WelriTec.Documents.SubSuperScript.None)
		{
			format.SubSuperScript = snapshot.VerticalAlignment();
		}
	}

    /// <summary>
    /// Chooses a list pattern from the node and its parent and applies it through the
    /// pattern-taking overload; each branch that applies a pattern returns, so the left indent at
    /// the end is reached only when neither list branch matched.
    /// </summary>
    private void ApplyListFormat(WelriTec.Formatting.ParagraphFormat format, HtmlImporter.FormatSnapshot snapshot, XmlNode node)
	{
		// The tag and parent names are compared with strings produced by ClipboardData.b, and this
		// branch also requires the snapshot to be sealed.
		if (snapshot.IsSealed
			&& node.Name.ToUpper() != Spire.CompoundFile.Doc.ClipboardData.b("", 6)
			&& node.Name.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 6)
			&& node.ParentNode.Name.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 6))
		{
			// Records whether any parent attribute matched, so the Arabic default below runs only
			// when none did.
			bool flag = false;
			// Every attribute of the parent is scanned and each matching one triggers a pattern
			// call, so several matching attributes lead to several calls in attribute order.
			IEnumerator enumerator = node.ParentNode.Attributes.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					XmlAttribute xmlAttribute = (XmlAttribute)enumerator.Current;
					if (xmlAttribute.Name.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 6))
					{
						string text;
						// A null attribute value skips the four named comparisons and falls
						// through to the Arabic pattern, as does any value that matches none of
						// them.
						if ((text = xmlAttribute.Value) != null)
						{
							if (text == Spire.CompoundFile.Doc.ClipboardData.b("", 6))
							{
								this.ApplyListFormat(WelriTec.Documents.ListPatternType.LowLetter, node);
								flag = true;
								continue;
							}
							if (text == Spire.CompoundFile.Doc.ClipboardData.b("", 6))
							{
								this.ApplyListFormat(WelriTec.Documents.ListPatternType.UpLetter, node);
								flag = true;
								continue;
							}
							if (text == Spire.CompoundFile.Doc.ClipboardData.b("", 6))
							{
								this.ApplyListFormat(WelriTec.Documents.ListPatternType.LowRoman, node);
								flag = true;
								continue;
							}
							if (text == Spire.CompoundFile.Doc.ClipboardData.b("", 6))
							{
								this.ApplyListFormat(WelriTec.Documents.ListPatternType.UpRoman, node);
								flag = true;
								continue;
							}
						}
						// Fallback for a matching attribute whose value is none of the four
						// recognised ones.
						this.ApplyListFormat(WelriTec.Documents.ListPatternType.Arabic, node);
						flag = true;
						continue;
					}
				}
				if (flag)
				{
					return;
				}
				// No matching attribute on the parent at all, so the list still gets a numbered
				// pattern rather than none.
				this.ApplyListFormat(WelriTec.Documents.ListPatternType.Arabic, node);
				return;
			}
			finally
			{
				IDisposable disposable;
				// The enumerator is disposed only when it implements IDisposable, and the finally
				// runs on both returns above.
				if ((disposable = (enumerator as IDisposable)) != null)
				{
					disposable.Dispose();
				}
			}
		}
		// Second list case: requires the snapshot's IsDirty flag plus parent and local-name tests,
		// and applies a bullet pattern.
		if (node.ParentNode.Name.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 6)
			&& snapshot.IsDirty
			&& node.LocalName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 6)
			&& node.LocalName.ToLower() != Spire.CompoundFile.Doc.ClipboardData.b("", 6))
		{
			this.ApplyListFormat(WelriTec.Documents.ListPatternType.Bullet, node);
			return;
		}
		// Reached only when neither list branch returned; a matching tag name gets a fixed left
		// indent of 35.
		if (node.Name.ToUpper() == Spire.CompoundFile.Doc.ClipboardData.b("", 6))
		{
			format.LeftIndent = 35f;
		}
	}

    /// <summary>
    /// Copies a snapshot's border settings onto a paragraph's four borders, first as a uniform
    /// block when AllBorderStyle is set, then side by side.
    /// </summary>
    private void ApplyBorderFormat(WelriTec.Formatting.ParagraphFormat format, HtmlImporter.FormatSnapshot snapshot)
	{
		if (snapshot.borders.AllBorderStyle != WelriTec.Documents.BorderStyle.None)
		{
			// When AllColor is empty the four sides fall back to silver instead of the per-side
			// colors.
			if (snapshot.borders.AllColor != Color.Empty)
			{
				format.Borders.Bottom.Color = snapshot.borders.BottomColor;
				format.Borders.Top.Color = snapshot.borders.TopColor;
				format.Borders.Left.Color = snapshot.borders.LeftColor;
				format.Borders.Right.Color = snapshot.borders.RightColor;
			}
			else
			{
				format.Borders.Bottom.Color = (format.Borders.Top.Color = (format.Borders.Left.Color = (format.Borders.Right.Color = Color.Silver)));
			}
			// An AllWidth of -1 gives every side a width of 1 in place of the per-side widths.
			if (snapshot.borders.AllWidth == -1f)
			{
				format.Borders.Bottom.LineWidth = 1f;
				format.Borders.Top.LineWidth = 1f;
				format.Borders.Left.LineWidth = 1f;
				format.Borders.Right.LineWidth = 1f;
			}
			else
			{
				format.Borders.Bottom.LineWidth = snapshot.borders.BottomWidth;
				format.Borders.Top.LineWidth = snapshot.borders.TopWidth;
				format.Borders.Left.LineWidth = snapshot.borders.LeftWidth;
				format.Borders.Right.LineWidth = snapshot.borders.RightWidth;
			}
			format.Borders.Bottom.BorderType = snapshot.borders.BottomBorderStyle;
			format.Borders.Top.BorderType = snapshot.borders.TopBorderStyle;
			format.Borders.Left.BorderType = snapshot.borders.LeftBorderStyle;
			format.Borders.Right.BorderType = snapshot.borders.RightBorderStyle;
		}
		// The per-side steps run whether or not the block above did, so their color and style
		// replace those just set; widths are replaced only when not negative, so a negative side
		// width keeps the earlier value.
		if (snapshot.borders.BottomWidth >= 0f)
		{
			format.Borders.Bottom.LineWidth = snapshot.borders.BottomWidth;
		}
		format.Borders.Bottom.Color = snapshot.borders.BottomColor;
		format.Borders.Bottom.BorderType = snapshot.borders.BottomBorderStyle;
		if (snapshot.borders.TopWidth >= 0f)
		{
			format.Borders.Top.LineWidth = snapshot.borders.TopWidth;
		}
		format.Borders.Top.Color = snapshot.borders.TopColor;
		format.Borders.Top.BorderType = snapshot.borders.TopBorderStyle;
		if (snapshot.borders.LeftWidth >= 0f)
		{
			format.Borders.Left.LineWidth = snapshot.borders.LeftWidth;
		}
		format.Borders.Left.Color = snapshot.borders.LeftColor;
		format.Borders.Left.BorderType = snapshot.borders.LeftBorderStyle;
		if (snapshot.borders.RightWidth >= 0f)
		{
			format.Borders.Right.LineWidth = snapshot.borders.RightWidth;
		}
		format.Borders.Right.Color = snapshot.borders.RightColor;
		format.Borders.Right.BorderType = snapshot.borders.RightBorderStyle;
	}

    /// <summary>
    /// Applies PendingElement to the open paragraph; it reads currentParagraph.Format without a
    /// null check, so a paragraph must already be open whenever PendingElement is set.
    /// </summary>
    private void ApplyPrimaryFormat()
	{
		if (this.PendingElement != null)
		{
			WelriTec.Formatting.ParagraphFormat format = this.currentParagraph.Format;
			if (this.PendingElement.HasValue(7))
			{
				format.BackColor = this.PendingElement.BackColor();
			}
			if (this.PendingElement.HasValue(12))
			{
				format.LeftIndent = this.PendingElement.GetSpacing();
			}
			if (this.PendingElement.HasValue(10))
			{
				format.HorizontalAlignment = this.PendingElement.GetAlignment();
			}
			// Style and color are assigned before width here, and the color falls back to silver
			// and width to 1 under the same AllColor and AllWidth rules as ApplyBorderFormat.
			if (this.PendingElement.borders.AllBorderStyle != WelriTec.Documents.BorderStyle.None)
			{
				format.Borders.Bottom.BorderType = this.PendingElement.borders.BottomBorderStyle;
				format.Borders.Top.BorderType = this.PendingElement.borders.TopBorderStyle;
				format.Borders.Left.BorderType = this.PendingElement.borders.LeftBorderStyle;
				format.Borders.Right.BorderType = this.PendingElement.borders.RightBorderStyle;
				if (this.PendingElement.borders.AllColor != Color.Empty)
				{
					format.Borders.Bottom.Color = this.PendingElement.borders.BottomColor;
					format.Borders.Top.Color = this.PendingElement.borders.TopColor;
					format.Borders.Left.Color = this.PendingElement.borders.LeftColor;
					format.Borders.Right.Color = this.PendingElement.borders.RightColor;
				}
				else
				{
					format.Borders.Bottom.Color = (format.Borders.Top.Color = (format.Borders.Left.Color = (format.Borders.Right.Color = Color.Silver)));
				}
				if (this.PendingElement.borders.AllWidth == -1f)
				{
					format.Borders.Bottom.LineWidth = 1f;
					format.Borders.Top.LineWidth = 1f;
					format.Borders.Left.LineWidth = 1f;
					format.Borders.Right.LineWidth = 1f;
				}
				else
				{
					format.Borders.Bottom.LineWidth = this.PendingElement.borders.BottomWidth;
					format.Borders.Top.LineWidth = this.PendingElement.borders.TopWidth;
					format.Borders.Left.LineWidth = this.PendingElement.borders.LeftWidth;
					format.Borders.Right.LineWidth = this.PendingElement.borders.RightWidth;
				}
			}
			// A bottom or top side with its own style is then rewritten with that side's style,
			// width and color, overriding the uniform values; left and right get no such step.
			if (this.PendingElement.borders.BottomBorderStyle != WelriTec.Documents.BorderStyle.None)
			{
				format.Borders.Bottom.BorderType = this.PendingElement.borders.BottomBorderStyle;
				format.Borders.Bottom.LineWidth = this.PendingElement.borders.BottomWidth;
				format.Borders.Bottom.Color = this.PendingElement.borders.BottomColor;
			}
			if (this.PendingElement.borders.TopBorderStyle != WelriTec.Documents.BorderStyle.None)
			{
				format.Borders.Top.BorderType = this.PendingElement.borders.TopBorderStyle;
				format.Borders.Top.LineWidth = this.PendingElement.borders.TopWidth;
				format.Borders.Top.Color = this.PendingElement.borders.TopColor;
			}
			// IsBoldActive is cleared once used, so PageBreakBefore goes onto this one paragraph
			// and not the ones after it.
			if (this.IsBoldActive)
			{
				format.PageBreakBefore = true;
				this.IsBoldActive = false;
			}
		}
	}

    /// <summary>
    /// Applies LastElement to the current paragraph, calling GetOrCreateParagraph when none is
    /// open; unlike ApplyPrimaryFormat, back color, left indent and alignment are copied without
    /// HasValue checks, so they always replace the paragraph's values.
    /// </summary>
    private void ApplySecondaryFormat()
	{
		if (this.LastElement != null)
		{
			WelriTec.Formatting.ParagraphFormat format;
			if (this.currentParagraph == null)
			{
				format = this.GetOrCreateParagraph().Format;
			}
			else
			{
				format = this.currentParagraph.Format;
			}
			WelriTec.Formatting.ParagraphFormat paragraphFormat = format;
			paragraphFormat.BackColor = this.LastElement.BackColor();
			paragraphFormat.LeftIndent = this.LastElement.GetSpacing();
			paragraphFormat.HorizontalAlignment = this.LastElement.GetAlignment();
			if (this.LastElement.borders.AllBorderStyle != WelriTec.Documents.BorderStyle.None)
			{
				paragraphFormat.Borders.Bottom.BorderType = this.LastElement.borders.BottomBorderStyle;
				paragraphFormat.Borders.Top.BorderType = this.LastElement.borders.TopBorderStyle;
				paragraphFormat.Borders.Left.BorderType = this.LastElement.borders.LeftBorderStyle;
				paragraphFormat.Borders.Right.BorderType = this.LastElement.borders.RightBorderStyle;
				if (this.LastElement.borders.AllColor != Color.Empty)
				{
					paragraphFormat.Borders.Bottom.Color = this.LastElement.borders.BottomColor;
					paragraphFormat.Borders.Top.Color = this.LastElement.borders.TopColor;
					paragraphFormat.Borders.Left.Color = this.LastElement.borders.LeftColor;
					paragraphFormat.Borders.Right.Color = this.LastElement.borders.RightColor;
				}
				else
				{
					// The border references are taken first and then each set to silver, the same
					// result as the chained assignment in the other methods.
					WelriTec.Formatting.Border bottom = paragraphFormat.Borders.Bottom;
					WelriTec.Formatting.Border top = paragraphFormat.Borders.Top;
					WelriTec.Formatting.Border left = paragraphFormat.Borders.Left;
					paragraphFormat.Borders.Right.Color = Color.Silver;
					left.Color = Color.Silver;
					top.Color = Color.Silver;
					bottom.Color = Color.Silver;
				}
				if (this.LastElement.borders.AllWidth == -1f)
				{
					paragraphFormat.Borders.Bottom.LineWidth = 1f;
					paragraphFormat.Borders.Top.LineWidth = 1f;
					paragraphFormat.Borders.Left.LineWidth = 1f;
					paragraphFormat.Borders.Right.LineWidth = 1f;
				}
				else
				{
					paragraphFormat.Borders.Bottom.LineWidth = this.LastElement.borders.BottomWidth;
					paragraphFormat.Borders.Top.LineWidth = this.LastElement.borders.TopWidth;
					paragraphFormat.Borders.Left.LineWidth = this.LastElement.borders.LeftWidth;
					paragraphFormat.Borders.Right.LineWidth = this.LastElement.borders.RightWidth;
				}
			}
			// As in ApplyPrimaryFormat, only the bottom and top sides get a per-side override
			// after the uniform block.
			if (this.LastElement.borders.BottomBorderStyle != WelriTec.Documents.BorderStyle.None)
			{
				paragraphFormat.Borders.Bottom.BorderType = this.LastElement.borders.BottomBorderStyle;
				paragraphFormat.Borders.Bottom.LineWidth = this.LastElement.borders.BottomWidth;
				paragraphFormat.Borders.Bottom.Color = this.LastElement.borders.BottomColor;
			}
			if (this.LastElement.borders.TopBorderStyle != WelriTec.Documents.BorderStyle.None)
			{
				paragraphFormat.Borders.Top.BorderType = this.LastElement.borders.TopBorderStyle;
				paragraphFormat.Borders.Top.LineWidth = this.LastElement.borders.TopWidth;
				paragraphFormat.Borders.Top.Color = this.LastElement.borders.TopColor;
			}
		}
	}
}
