/*
 * Turns a section's layout settings into text fragments. WriteSection collects a section header in
 * a disposable TextBuffer, adds the output of GetPageSetupText, and then pushes the whole string
 * plus a line break onto the shared ParagraphBuffer(). GetPageSetupText writes one fragment per
 * page-setup property, scaling numeric values by 20 and skipping several sizes and margins when
 * they equal fixed values. It then appends the borders and columns text from WriteBorders2 and
 * WriteColumns. GetTextureCode is standalone, and each fixed fragment here is the shared newLine
 * field followed by what ClipboardData.b returns for a per-method key.
 */
using System;
using WelriTec;
using Spire.CompoundFile.Doc;
using WelriTec.Documents;

internal partial class DocumentTextExporter2 : ExporterBase, IDisposable
{
	/// <summary>
	/// Returns newLine followed by ClipboardData.b with key 17 for every listed style except
	/// Texture22Pt5Percent. That style, and any value the switch does not list, give String.Empty,
	/// so a caller can append the result without checking it.
	/// </summary>
	string GetTextureCode(TextureStyle texture)
	{
		switch (texture)
		{
			case TextureStyle.Texture90Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture72Pt5Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture42Pt5Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture75Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture15Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture87Pt5Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture20Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture35Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture70Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture30Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture40Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture10Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture60Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture5Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture45Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture12Pt5Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture50Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture25Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture22Pt5Percent:
				return String.Empty;
			case TextureStyle.Texture65Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture7Pt5Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture82Pt5Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture95Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture57Pt5Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture37Pt5Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture47Pt5Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture27Pt5Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture17Pt5Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture62Pt5Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture32Pt5Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture80Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture92Pt5Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture52Pt5Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture2Pt5Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture77Pt5Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture97Pt5Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture55Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture67Pt5Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.Texture85Percent:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.TextureDarkDiagonalDown:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.TextureDarkHorizontal:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.TextureDarkVertical:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.TextureDarkCross:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.TextureDarkDiagonalCross:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.TextureDarkDiagonalUp:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.TextureHorizontal:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.TextureVertical:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.TextureDiagonalDown:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.TextureDiagonalUp:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.TextureCross:
				return newLine + ClipboardData.b("斆綈", 17);
			case TextureStyle.TextureDiagonalCross:
				return newLine + ClipboardData.b("斆綈", 17);
			// Unlisted styles fall through here to an empty string, including a numeric value
			// outside the enum's named members.
			default:
				return String.Empty;
		}
	}
	/// <summary>
	/// Fragments are gathered in a local TextBuffer first, so ParagraphBuffer() receives the whole
	/// section text in one Append followed by Environment.NewLine. The buffer is disposed when the
	/// using block exits.
	/// </summary>
	private void WriteSection(Section section)
	{
		// The same key is passed to every ClipboardData.b call in this method.
		int i = 10;
		using (TextBuffer buffer = new TextBuffer())
		{
			// This leading fragment is written for every section, whatever its break type.
			buffer.Append(newLine + ClipboardData.b("", i));
			SectionBreakType breakType = section.BreakCode;
			switch (breakType)
			{
				case SectionBreakType.NoBreak:
					buffer.Append(newLine + ClipboardData.b("", i));
					break;
				case SectionBreakType.NewColumn:
					buffer.Append(newLine + ClipboardData.b("", i));
					break;
				// A NewPage break adds nothing and each other listed break type adds one fragment.
				// A break type missing from the switch also adds nothing.
				case SectionBreakType.NewPage:
					break;
				case SectionBreakType.EvenPage:
					buffer.Append(newLine + ClipboardData.b("", i));
					break;
				case SectionBreakType.Oddpage:
					buffer.Append(newLine + ClipboardData.b("", i));
					break;
			}
			if (section.PageSetup.Orientation == PageOrientation.Landscape)
			{
				buffer.Append(newLine + ClipboardData.b("", i));
			}
			// Compares against the enum's zero value. RightToLeft gets its own fragment, and any
			// other direction writes none.
			if (section.TextDirection == 0)
			{
				buffer.Append(newLine + ClipboardData.b("", i));
			}
			else if (section.TextDirection == TextDirection.RightToLeft)
			{
				buffer.Append(newLine + ClipboardData.b("", i));
			}
			// These three fragments are unconditional and must come before the page-setup text
			// appended next.
			buffer.Append(newLine + ClipboardData.b("", i));
			buffer.Append(newLine + ClipboardData.b("", i));
			buffer.Append(newLine + ClipboardData.b("", i));
			// GetPageSetupText reads the columns through pageSetup.OwnerBase, so that owner must
			// be a Section.
			buffer.Append(GetPageSetupText(section.PageSetup));
			// Note the negation: this fragment is written when lvg returns false for
			// DontVertAlignInTxbx, while the next one is written when lvg returns true for
			// DontBlnSbDbWid.
			if (!section.Document.Settings.lvd().lvg(CompatibilityOptions.DontVertAlignInTxbx))
			{
				buffer.Append(newLine + ClipboardData.b("", i));
			}
			if (section.Document.Settings.lvd().lvg(CompatibilityOptions.DontBlnSbDbWid))
			{
				buffer.Append(newLine + ClipboardData.b("", i));
			}
			ParagraphBuffer().Append(buffer.ToString());
			ParagraphBuffer().Append(System.Environment.NewLine);
		}
	}
	/// <summary>
	/// Appends fragments that share key 19, some followed by a number scaled by 20. The string is
	/// read from the buffer before the using block disposes it.
	/// </summary>
	private string GetPageSetupText(PageSetup pageSetup)
	{
		int i = 19;
		using (TextBuffer buffer = new TextBuffer())
		{
			// Zero or negative distances write nothing. The product is appended unrounded, unlike
			// the sizes and margins below, so a distance of 0.5 appends 10.
			if (pageSetup.HeaderDistance > 0)
			{
				buffer.Append(newLine + ClipboardData.b("", i));
				buffer.Append(pageSetup.HeaderDistance * 20f);
			}
			if (pageSetup.FooterDistance > 0)
			{
				buffer.Append(newLine + ClipboardData.b("", i));
				buffer.Append(pageSetup.FooterDistance * 20f);
			}
			switch (pageSetup.VerticalAlignment)
			{
				case PageAlignment.Top:
					buffer.Append(newLine + ClipboardData.b("", i));
					break;
				case PageAlignment.Middle:
					buffer.Append(newLine + ClipboardData.b("", i));
					break;
				case PageAlignment.Bottom:
					buffer.Append(newLine + ClipboardData.b("", i));
					break;
				case PageAlignment.Justified:
					buffer.Append(newLine + ClipboardData.b("", i));
					break;
			}
			if (pageSetup.DifferentFirstPageHeaderFooter)
			{
				buffer.Append(newLine + ClipboardData.b("", i));
			}
			if (pageSetup.DifferentOddAndEvenPagesHeaderFooter)
			{
				buffer.Append(newLine + ClipboardData.b("", i));
			}
			// Width and height are written only when they differ exactly from 612 and 792. The
			// product is rounded to an int, so a width of 595.25 gives 11905.
			if (pageSetup.PageSize.Width != 612f)
			{
				buffer.Append(newLine + ClipboardData.b("", i));
				buffer.Append((int)System.Math.Round(pageSetup.PageSize.Width * 20f));
			}
			if (pageSetup.PageSize.Height != 792f)
			{
				buffer.Append(newLine + ClipboardData.b("", i));
				buffer.Append((int)System.Math.Round(pageSetup.PageSize.Height * 20f));
			}
			// Left and right margins are skipped at exactly 90, and top and bottom margins at
			// exactly 72. Any other value is scaled, so a margin of 72.5 becomes 1450.
			if (pageSetup.Margins.Left != 90f)
			{
				buffer.Append(newLine + ClipboardData.b("", i));
				buffer.Append((int)System.Math.Round(pageSetup.Margins.Left * 20f));
			}
			if (pageSetup.Margins.Right != 90f)
			{
				buffer.Append(newLine + ClipboardData.b("", i));
				buffer.Append((int)System.Math.Round(pageSetup.Margins.Right * 20f));
			}
			if (pageSetup.Margins.Top != 72f)
			{
				buffer.Append(newLine + ClipboardData.b("", i));
				buffer.Append((int)System.Math.Round(pageSetup.Margins.Top * 20f));
			}
			if (pageSetup.Margins.Bottom != 72f)
			{
				buffer.Append(newLine + ClipboardData.b("", i));
				buffer.Append((int)System.Math.Round(pageSetup.Margins.Bottom * 20f));
			}
			// Gutter and default tab width are always written, so a zero gutter still appends its
			// fragment followed by 0.
			buffer.Append(newLine + ClipboardData.b("", i));
			buffer.Append((int)System.Math.Round(pageSetup.Margins.Gutter * 20f));
			buffer.Append(newLine + ClipboardData.b("", i));
			buffer.Append((int)System.Math.Round(pageSetup.DefaultTabWidth * 20f));
			// The starting number and the ToRtfPageNumberStyle text appear only when numbering
			// restarts, and only after two fragments.
			if (pageSetup.RestartPageNumbering)
			{
				buffer.Append(newLine + ClipboardData.b("", i));
				buffer.Append(newLine + ClipboardData.b("", i));
				buffer.Append(pageSetup.PageStartingNumber);
				buffer.Append(this.ToRtfPageNumberStyle(pageSetup.PageNumberStyle));
			}
			// Line pitch is always written as an unrounded product. The extra fragment follows
			// only for a LinesOnly grid.
			buffer.Append(newLine + ClipboardData.b("", i));
			buffer.Append(newLine + ClipboardData.b("", i));
			buffer.Append(pageSetup.LinePitch * 20f);
			if (pageSetup.PitchType == GridPitchType.LinesOnly)
				buffer.Append(newLine + ClipboardData.b("", i));
			buffer.Append(WriteBorders2(pageSetup.Borders));
			// If OwnerBase is not a Section, the as-cast yields null and reading Columns throws a
			// NullReferenceException.
			buffer.Append(this.WriteColumns((pageSetup.OwnerBase as Section).Columns));
			string text = buffer.ToString();
			return text;
		}
	}
}
