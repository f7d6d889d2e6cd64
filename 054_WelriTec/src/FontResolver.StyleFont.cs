// Brought over from the out-of-build DocumentPainter.21 ResolveFontForCategory and FontResolver.19.3 PaintTextureStyle (names joined to the kept FontResolver rendering): the GDI+ font of a format for a character category and the paragraph shading.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
	/// <summary>
	/// The GDI+ font of a character format for a character category (the font name of the category, the sub/superscript
	/// size, the hyperlink and list-number underline); the GDI+ twin of ResolveFontForScript.
	/// </summary>
	internal Font CreateStyleFont(CharacterFormat format, WelriTec.CharacterCategory category)
	{
		RectangleF bounds = default(RectangleF);
		Font font = format.Font;
		FontStyle fontStyle = font.Style;
		string fontName = GetFontName(format, format.FontTypeHint);
		switch (category)
		{
		case WelriTec.CharacterCategory.Other:
			if (!format.IdctHint)
			{
				fontName = format.FontNameNonFarEast;
			}
			break;
		case WelriTec.CharacterCategory.FarEast:
			fontName = format.FontNameFarEast;
			break;
		case WelriTec.CharacterCategory.ComplexScript:
			fontName = format.FontNameBidi;
			break;
		}
		float size = ApplyScriptShift(format.SubSuperScript, font, ref bounds);
		if (format.CharStyleName != null && format.CharStyleName.ToLower().Equals(BookmarkStart.b("", 8)) && format.UnderlineStyle == UnderlineStyle.Single && (SelectedRange == null || !IsWithinHyperlink(SelectedRange)) && !format.HasKey(140))
		{
			fontStyle |= FontStyle.Underline;
		}
		if (UseListStyle && CurrentParagraph != null && CurrentParagraph.ListFormat.ListType == ListType.Numbered && CurrentParagraph.ListFormat.CurrentListLevel != null)
		{
			if (CurrentParagraph.ListFormat.CurrentListLevel.CharacterFormat.Font.Underline)
			{
				fontStyle |= FontStyle.Underline;
			}
			else
			{
				fontStyle &= ~FontStyle.Underline;
			}
		}
		if (format.Bidi && !string.IsNullOrEmpty(format.FontNameBidi) && format.FontName != format.FontNameBidi)
		{
			fontName = format.FontNameBidi;
		}
		return CreateStyledFont(fontName, size, fontStyle, format);
	}

	/// <summary>
	/// Paints a paragraph's shading: a percent shading fills the blend of the pattern and background colours, any other
	/// pattern is hatched.
	/// </summary>
	internal void PaintTextureStyle(TextureStyle textureStyle, Color foreColor, Color backColor, RectangleF r)
	{
		string name = textureStyle.ToString();
		if (name.Contains("Percent"))
		{
			float percent = float.Parse(name.Replace("Texture", string.Empty).Replace("Percent", string.Empty).Replace("Pt", "."), System.Globalization.CultureInfo.InvariantCulture);
			FillSolidRectangle(BlendColors(foreColor, backColor, percent), r);
		}
		else
		{
			PaintHatchTexture(textureStyle, foreColor, backColor, r);
		}
	}

	/// <summary>
	/// Mixes the pattern and background colours by the shading percent.
	/// </summary>
	private Color BlendColors(Color foreColor, Color backColor, float opacity)
	{
		int red = BlendChannelWithEmptyFlags(foreColor.R, backColor.R, opacity, foreColor.IsEmpty, backColor.IsEmpty);
		int green = BlendChannelWithEmptyFlags(foreColor.G, backColor.G, opacity, foreColor.IsEmpty, backColor.IsEmpty);
		int blue = BlendChannelWithEmptyFlags(foreColor.B, backColor.B, opacity, foreColor.IsEmpty, backColor.IsEmpty);
		return Color.FromArgb(red, green, blue);
	}

	private int BlendChannelWithEmptyFlags(int fgColor, int bgColor, float opacity, bool isFgColorEmpty, bool isBgColorColorEmpty)
	{
		if (fgColor == 0)
		{
			if (bgColor != 0)
			{
				return (int)Math.Round(bgColor * (1 - opacity / 100f));
			}
			return (int)Math.Round(255 * (1 - opacity / 100f));
		}
		if (fgColor == 255)
		{
			if (bgColor == 255)
			{
				return fgColor;
			}
			if (bgColor != 0)
			{
				return bgColor + (int)Math.Round(255 * (opacity / 100f)) - (int)Math.Round(bgColor * (opacity / 100f));
			}
			return (int)Math.Round(255 * (opacity / 100f));
		}
		if (bgColor != 0)
		{
			return bgColor + (int)Math.Round(fgColor * (opacity / 100f)) - (int)Math.Round(bgColor * (opacity / 100f));
		}
		return (int)Math.Round(fgColor * (opacity / 100f));
	}

	private void PaintHatchTexture(TextureStyle textureStyle, Color foreColor, Color backColor, RectangleF r)
	{
		if (foreColor.IsEmpty)
		{
			foreColor = colorRules.etl(backColor) ? Color.White : Color.Black;
		}
		if (textureStyle == TextureStyle.TextureSolid)
		{
			FillSolidRectangle(foreColor, r);
			return;
		}
		switch (textureStyle)
		{
		case TextureStyle.TextureDarkHorizontal:
			using (HatchBrush brush = new HatchBrush(HatchStyle.DarkHorizontal, foreColor, backColor)) eml().FillRectangle(brush, r);
			break;
		case TextureStyle.TextureDarkVertical:
			using (HatchBrush brush = new HatchBrush(HatchStyle.DarkVertical, foreColor, backColor)) eml().FillRectangle(brush, r);
			break;
		case TextureStyle.TextureDarkDiagonalDown:
			using (HatchBrush brush = new HatchBrush(HatchStyle.DarkDownwardDiagonal, foreColor, backColor)) eml().FillRectangle(brush, r);
			break;
		case TextureStyle.TextureDarkDiagonalUp:
			using (HatchBrush brush = new HatchBrush(HatchStyle.DarkUpwardDiagonal, foreColor, backColor)) eml().FillRectangle(brush, r);
			break;
		case TextureStyle.TextureDarkCross:
			using (HatchBrush brush = new HatchBrush(HatchStyle.Cross, foreColor, backColor)) eml().FillRectangle(brush, r);
			break;
		case TextureStyle.TextureDarkDiagonalCross:
			using (HatchBrush brush = new HatchBrush(HatchStyle.DiagonalCross, foreColor, backColor)) eml().FillRectangle(brush, r);
			break;
		case TextureStyle.TextureHorizontal:
			using (HatchBrush brush = new HatchBrush(HatchStyle.LightHorizontal, foreColor, backColor)) eml().FillRectangle(brush, r);
			break;
		case TextureStyle.TextureVertical:
			using (HatchBrush brush = new HatchBrush(HatchStyle.LightVertical, foreColor, backColor)) eml().FillRectangle(brush, r);
			break;
		case TextureStyle.TextureDiagonalDown:
			using (HatchBrush brush = new HatchBrush(HatchStyle.LightDownwardDiagonal, foreColor, backColor)) eml().FillRectangle(brush, r);
			break;
		case TextureStyle.TextureDiagonalUp:
			using (HatchBrush brush = new HatchBrush(HatchStyle.LightUpwardDiagonal, foreColor, backColor)) eml().FillRectangle(brush, r);
			break;
		case TextureStyle.TextureCross:
			using (HatchBrush brush = new HatchBrush(HatchStyle.Cross, foreColor, backColor)) eml().FillRectangle(brush, r);
			break;
		case TextureStyle.TextureDiagonalCross:
			using (HatchBrush brush = new HatchBrush(HatchStyle.DiagonalCross, foreColor, backColor)) eml().FillRectangle(brush, r);
			break;
		}
	}
}
