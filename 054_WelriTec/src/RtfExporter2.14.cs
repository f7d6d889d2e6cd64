/*
 * Builds RTF fragments for page backgrounds, borders, gradient variants and list style tables, and
 * escapes text before it is written. FormatBorder and FormatBackground each collect key/value
 * pairs from BuildBlock into a new RtfBuilder and return it, and FormatBackground calls
 * FormatShadingVariant for some gradient styles. WriteListStyles writes straight into the buffer
 * that SectionBuffer returns. It appends one FormatListLevel result per level and records each
 * style name with its index in NameCounts. The keys and values come from BookmarkStart.b, and
 * this.separator is placed between tokens.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class RtfExporter2 : RtfWriterBase, IDisposable
{
	/// <summary>
	/// Emits up to three blocks in a fixed order: a color block, then a style block picked by
	/// dashing, then a width block, which is always written. A dashing value the switch does not
	/// list adds no style block, but the width still follows.
	/// </summary>
	private RtfExporter2.RtfBuilder FormatBorder(System.Drawing.Color color, WelriTec.LineDashing dashing, float width)
	{
		RtfExporter2.RtfBuilder cg = new RtfExporter2.RtfBuilder();
		// Compares by Name, so only a color whose Name is "Black" is skipped. A color made with
		// Color.FromArgb(0, 0, 0) has a hex-style Name, so it is still written.
		if (!color.IsEmpty && color.Name != System.Drawing.Color.Black.Name)
		{
			cg.AppendText(this.BuildBlock(BookmarkStart.b("", 14), this.ColorToHex(color)));
		}
		WelriTec.LineDashing lineDashing = dashing;
		switch (lineDashing)
		{
		case WelriTec.LineDashing.Solid:
			cg.AppendText(this.BuildBlock(BookmarkStart.b("", 14), BookmarkStart.b("", 14)));
			break;
		case WelriTec.LineDashing.Dash:
			cg.AppendText(this.BuildBlock(BookmarkStart.b("", 14), BookmarkStart.b("", 14)));
			break;
		case WelriTec.LineDashing.Dot:
			cg.AppendText(this.BuildBlock(BookmarkStart.b("", 14), BookmarkStart.b("", 14)));
			break;
		case WelriTec.LineDashing.DashDot:
			cg.AppendText(this.BuildBlock(BookmarkStart.b("", 14), BookmarkStart.b("", 14)));
			break;
		case WelriTec.LineDashing.DashDotDot:
			cg.AppendText(this.BuildBlock(BookmarkStart.b("", 14), BookmarkStart.b("", 14)));
			break;
		case WelriTec.LineDashing.DotGEL:
			cg.AppendText(this.BuildBlock(BookmarkStart.b("", 14), BookmarkStart.b("", 14)));
			break;
		case WelriTec.LineDashing.DashGEL:
			cg.AppendText(this.BuildBlock(BookmarkStart.b("", 14), BookmarkStart.b("", 14)));
			break;
		case WelriTec.LineDashing.LongDashGEL:
			cg.AppendText(this.BuildBlock(BookmarkStart.b("", 14), BookmarkStart.b("", 14)));
			break;
		case WelriTec.LineDashing.DashDotGEL:
			cg.AppendText(this.BuildBlock(BookmarkStart.b("", 14), BookmarkStart.b("", 14)));
			break;
		case WelriTec.LineDashing.LongDashDotGEL:
			cg.AppendText(this.BuildBlock(BookmarkStart.b("", 14), BookmarkStart.b("", 14)));
			break;
		case WelriTec.LineDashing.LongDashDotDotGEL:
			cg.AppendText(this.BuildBlock(BookmarkStart.b("", 14), BookmarkStart.b("", 14)));
			break;
		}
		RtfExporter2.RtfBuilder cg2 = cg;
		string id = BookmarkStart.b("", 14);
		// Scales the width before writing it, so 1.5 becomes 19050 and 0.75 becomes 9525.
		float num = width * 12700f;
		cg2.AppendText(this.BuildBlock(id, num.ToString()));
		return cg;
	}

	/// <summary>
	/// Picks its output by background.Type. For Gradient, Picture, Texture and Color it writes the
	/// type-specific blocks and then one opacity block. Any other type returns at once with only
	/// empty text.
	/// </summary>
	private RtfExporter2.RtfBuilder FormatBackground(WelriTec.Background background)
	{
		RtfExporter2.RtfBuilder cg = new RtfExporter2.RtfBuilder();
		WelriTec.Documents.BackgroundType type = background.Type;
		switch (type)
		{
		case WelriTec.Documents.BackgroundType.Gradient:
		{
			WelriTec.Documents.GradientShadingStyle gradientShadingStyle = background.Gradient.ShadingStyle;
			// Each style writes its own fixed blocks. Horizontal and the vertical and diagonal
			// styles end with whatever FormatShadingVariant returns, which is empty for
			// ShadingDown.
			switch (gradientShadingStyle)
			{
			case WelriTec.Documents.GradientShadingStyle.Horizontal:
				cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
				cg.AppendText(this.FormatShadingVariant(background.Gradient.ShadingVariant));
				break;
			case WelriTec.Documents.GradientShadingStyle.Vertical:
				cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
				cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
				cg.AppendText(this.FormatShadingVariant(background.Gradient.ShadingVariant));
				break;
			case WelriTec.Documents.GradientShadingStyle.DiagonalUp:
				cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
				cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
				cg.AppendText(this.FormatShadingVariant(background.Gradient.ShadingVariant));
				break;
			case WelriTec.Documents.GradientShadingStyle.DiagonalDown:
				cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
				cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
				cg.AppendText(this.FormatShadingVariant(background.Gradient.ShadingVariant));
				break;
			case WelriTec.Documents.GradientShadingStyle.FromCorner:
				cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
				cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
				// FromCorner handles the variants itself rather than calling FormatShadingVariant.
				// ShadingDown and ShadingOut add two blocks, ShadingMiddle adds four, and
				// ShadingUp adds nothing after the two shared blocks.
				if (background.Gradient.ShadingVariant == WelriTec.Documents.GradientShadingVariant.ShadingDown)
				{
					cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
					cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
				}
				else if (background.Gradient.ShadingVariant == WelriTec.Documents.GradientShadingVariant.ShadingMiddle)
				{
					cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
					cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
					cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
					cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
				}
				else if (background.Gradient.ShadingVariant == WelriTec.Documents.GradientShadingVariant.ShadingOut)
				{
					cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
					cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
				}
				break;
			case WelriTec.Documents.GradientShadingStyle.FromCenter:
				cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
				// Only ShadingUp gets the extra block here, and it lands between the first block
				// and the four blocks every FromCenter variant shares.
				if (background.Gradient.ShadingVariant == WelriTec.Documents.GradientShadingVariant.ShadingUp)
				{
					cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
				}
				cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
				cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
				cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
				cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
				break;
			}
			// Both gradient colors are written after any style, even a style the switch does not
			// list.
			cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), this.ColorToHex(background.Gradient.Color1)));
			cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), this.ColorToHex(background.Gradient.Color2)));
			break;
		}
		case WelriTec.Documents.BackgroundType.Picture:
		case WelriTec.Documents.BackgroundType.Texture:
			// Picture and Texture share one case, so this test tells them apart for the single
			// type block.
			if (background.Type != WelriTec.Documents.BackgroundType.Picture)
			{
				cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
			}
			else
			{
				cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), BookmarkStart.b("", 10)));
			}
			// With no picture set, only the type block and the opacity block reach the output.
			if (background.Picture != null)
			{
				// The picture is wrapped in a DocPicture bound to this document, so WritePicture
				// can serialize it like an inline image. WriteRule then pairs the result with its
				// key.
				WelriTec.Fields.DocPicture docPicture = new WelriTec.Fields.DocPicture(this.document);
				docPicture.LoadImage(background.Picture);
				cg.AppendText(this.WriteRule(BookmarkStart.b("", 10), this.WritePicture(docPicture)));
			}
			break;
		case WelriTec.Documents.BackgroundType.Color:
		{
			System.Drawing.Color color = background.Color;
			// An empty or white background color adds no color block, but the code still breaks
			// out to the opacity block below.
			if (color.IsEmpty || color.Name == System.Drawing.Color.White.Name)
			{
				cg.AppendText(string.Empty);
			}
			else
			{
				cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), this.ColorToHex(background.Color)));
			}
			break;
		}
		// Returning here skips the opacity block, so unknown background types produce no output at
		// all.
		default:
			cg.AppendText(string.Empty);
			return cg;
		}
		// Scales opacity into a fixed-point value, so 0.5 becomes 32768 and 1.0 becomes 65536.
		float num = background.Opacity * 65536f;
		cg.AppendText(this.BuildBlock(BookmarkStart.b("", 10), num.ToString()));
		return cg;
	}

	/// <summary>
	/// Returns one block for ShadingUp, ShadingOut or ShadingMiddle. ShadingDown and any other
	/// value return an empty string, so callers append nothing for them.
	/// </summary>
	private string FormatShadingVariant(WelriTec.Documents.GradientShadingVariant variant)
	{
		WelriTec.Documents.GradientShadingVariant gradientShadingVariant = variant;
		switch (gradientShadingVariant)
		{
		case WelriTec.Documents.GradientShadingVariant.ShadingUp:
			return this.BuildBlock(BookmarkStart.b("", 5), BookmarkStart.b("", 5));
		case WelriTec.Documents.GradientShadingVariant.ShadingOut:
			return this.BuildBlock(BookmarkStart.b("", 5), BookmarkStart.b("", 5));
		case WelriTec.Documents.GradientShadingVariant.ShadingMiddle:
			return this.BuildBlock(BookmarkStart.b("", 5), BookmarkStart.b("", 5));
		case WelriTec.Documents.GradientShadingVariant.ShadingDown:
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// An empty collection returns before anything is written, so not even the header or closing
	/// text appears.
	/// </summary>
	private void WriteListStyles()
	{
		WelriTec.Collections.ListStyleCollection listStyles = this.document.ListStyles;
		if (listStyles.Count == 0)
		{
			return;
		}
		RtfExporter2.ContentBuffer cf = this.SectionBuffer();
		// Writes the table header once, before any style.
		cf.AddText(string.Concat(BookmarkStart.b("", 7), this.separator, BookmarkStart.b("", 7), this.separator, BookmarkStart.b("", 7)));
		int count = listStyles.Count;
		// For each style it writes a newline and an opening, then a flag chosen by IsSimple, plus
		// a further flag when the style IsHybrid. Then come all levels, the name, the index and a
		// closing.
		for (int num = 0; num < count; num++)
		{
			WelriTec.Documents.ListStyle listStyle = listStyles[num];
			this.SectionBuffer().AddText(System.Environment.NewLine);
			this.SectionBuffer().AddText(BookmarkStart.b("", 7) + this.separator + BookmarkStart.b("", 7));
			if (!listStyle.IsSimple)
			{
				this.SectionBuffer().AddText(this.separator + BookmarkStart.b("", 7));
			}
			else
			{
				this.SectionBuffer().AddText(this.separator + BookmarkStart.b("", 7));
			}
			if (listStyle.IsHybrid)
			{
				this.SectionBuffer().AddText(this.separator + BookmarkStart.b("", 7));
			}
			int levelCount = listStyle.Levels.Count;
			// Levels are written in collection order, so their order in the output matches
			// listStyle.Levels.
			for (int i = 0; i < levelCount; i++)
			{
				WelriTec.Documents.ListLevel listLevel = listStyle.Levels[i];
				this.SectionBuffer().AddRange(this.FormatListLevel(listLevel));
			}
			this.SectionBuffer().AddText(BookmarkStart.b("", 7) + this.separator + BookmarkStart.b("", 7));
			this.SectionBuffer().AddText(listStyle.Name);
			this.SectionBuffer().AddText(BookmarkStart.b("", 7));
			// Writes the style's zero-based position, so the third style gets 2, and the same
			// number is then registered under its name in NameCounts.
			this.SectionBuffer().AddText(this.separator + BookmarkStart.b("", 7) + num.ToString());
			this.SectionBuffer().AddText(System.Environment.NewLine);
			this.SectionBuffer().AddText(BookmarkStart.b("", 7));
			// Runs after the style's text has been written, so the index is stored only for a
			// style that was fully emitted.
			this.NameCounts().Add(listStyle.Name, num);
		}
		this.SectionBuffer().AddText(BookmarkStart.b("", 7));
	}

	/// <summary>
	/// Builds one level entry as a new ContentBuffer in a fixed order. It writes the opening and
	/// the pattern code, then alignment and the follow character. Start number, legacy space and
	/// legacy indent come next, then bullet and numbered text, then paragraph and run properties,
	/// and last the closing and a newline.
	/// </summary>
	private RtfExporter2.ContentBuffer FormatListLevel(WelriTec.Documents.ListLevel level)
	{
		RtfExporter2.ContentBuffer cf = new RtfExporter2.ContentBuffer();
		cf.AddText(BookmarkStart.b("", 15) + this.separator + BookmarkStart.b("", 15));
		cf.AddText(this.GetPatternCode(level.PatternType));
		// A NumberAlignment other than Left, Center or Right adds no alignment text.
		if (level.NumberAlignment == WelriTec.Documents.ListNumberAlignment.Left)
		{
			cf.AddText(this.separator + BookmarkStart.b("", 15) + this.separator + BookmarkStart.b("", 15));
		}
		else if (level.NumberAlignment == WelriTec.Documents.ListNumberAlignment.Center)
		{
			cf.AddText(this.separator + BookmarkStart.b("", 15) + this.separator + BookmarkStart.b("", 15));
		}
		else if (level.NumberAlignment == WelriTec.Documents.ListNumberAlignment.Right)
		{
			cf.AddText(this.separator + BookmarkStart.b("", 15) + this.separator + BookmarkStart.b("", 15));
		}
		// The final else covers every value other than Tab and Space, so one follow-character
		// token is always written.
		if (level.FollowCharacter == WelriTec.Documents.FollowCharacterType.Tab)
		{
			cf.AddText(this.separator + BookmarkStart.b("", 15));
		}
		else if (level.FollowCharacter == WelriTec.Documents.FollowCharacterType.Space)
		{
			cf.AddText(this.separator + BookmarkStart.b("", 15));
		}
		else
		{
			cf.AddText(this.separator + BookmarkStart.b("", 15));
		}
		cf.AddText(this.separator + BookmarkStart.b("", 15));
		// StartAt is written as its plain integer text, for example 1 becomes "1".
		int num = level.StartAt;
		cf.AddText(num.ToString());
		cf.AddText(this.separator + BookmarkStart.b("", 15));
		// LegacySpace and LegacyIndent go through AddFloat rather than ToString, unlike StartAt.
		cf.AddFloat(level.LegacySpace);
		cf.AddText(this.separator + BookmarkStart.b("", 15));
		cf.AddFloat(level.LegacyIndent);
		cf.AddText(this.BuildBulletFormat(level));
		cf.AddText(this.BuildNumberedText(level));
		// Paragraph formatting goes first and character formatting second, and both are appended
		// with Add2 rather than AddText.
		cf.Add2(this.BuildParagraphCss(level.ParagraphFormat, null));
		cf.Add2(this.BuildRunProperties(level.CharacterFormat));
		cf.AddText(BookmarkStart.b("", 15));
		cf.AddText(System.Environment.NewLine);
		return cf;
	}

	/// <summary>
	/// Runs nine Replace steps in sequence, each putting this.separator before every match. Each
	/// step works on the output of the one before it, so text inserted by an earlier step can be
	/// matched again by a later one, and reordering the steps can change the result. A null value
	/// throws a NullReferenceException at the first Replace.
	/// </summary>
	private string EscapeText(string value)
	{
		string text = value;
		text = text.Replace(BookmarkStart.b("", 1), this.separator + BookmarkStart.b("", 1));
		text = text.Replace(BookmarkStart.b("", 1), this.separator + BookmarkStart.b("", 1));
		text = text.Replace(BookmarkStart.b("", 1), this.separator + BookmarkStart.b("", 1));
		text = text.Replace(BookmarkStart.b("", 1), this.separator + BookmarkStart.b("", 1));
		text = text.Replace(BookmarkStart.b("", 1), this.separator + BookmarkStart.b("", 1));
		text = text.Replace(BookmarkStart.b("", 1), this.separator + BookmarkStart.b("", 1));
		text = text.Replace(BookmarkStart.b("", 1), this.separator + BookmarkStart.b("", 1));
		text = text.Replace(BookmarkStart.b("", 1), this.separator + BookmarkStart.b("", 1));
		text = text.Replace(BookmarkStart.b("", 1), this.separator + BookmarkStart.b("", 1));
		return text;
	}
}
