/*
 * Font object whose names come from the ResourceMonitor cast of __n785f3ec7eb32f30b90cd0fcf():
 * font, family and style names map to its address, name and label. Creating an element, lookup by
 * name or face, and listing faces all throw PdfException. The element-setting overload does
 * nothing. The style is derived from the label and a numeric value.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Common;

internal class StyledFont : FontBase3, ContentStream4
{
	private FontMetricsReader metricsReader;

	internal StyledFont(DocumentTree document)
		: base(document)
	{
		// Built once here and returned by __nf74efabef12ea619e30b79bd, so every call shares one
		// reader bound to this font.
		metricsReader = new FontMetricsReader(this);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override PdfObject CreateElement()
	{
		throw new PdfException(PdfNamedAction.b("圊䅹䔻吽䀿℁ሃɅሇɉ", 19));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override void __nc75cb66ae28d8ebc6eded002(PdfObject element)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ICharMapper GetFontDescriptor()
	{
		return base.__n535fa30d7e25dd8a49f15367();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetFontName()
	{
		return ((ResourceMonitor)(object)__n785f3ec7eb32f30b90cd0fcf()).GetAddress();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetFamilyName()
	{
		return ((ResourceMonitor)(object)__n785f3ec7eb32f30b90cd0fcf()).GetName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetStyleName()
	{
		return ((ResourceMonitor)(object)__n785f3ec7eb32f30b90cd0fcf()).GetLabel();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual FontStyle GetFontStyle()
	{
		return ComputeFontStyle();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override CMapTable __nf74efabef12ea619e30b79bd()
	{
		return metricsReader;
	}

	public override Diagram __nc75cb66ae28d8ebc6eded002(string name)
	{
		throw new PdfException(PdfNamedAction.b("埁吃äƅÇ", 13));
	}

	public override Diagram __nc75cb66ae28d8ebc6eded002(FontFace2 face)
	{
		throw new PdfException(PdfNamedAction.b("媵女夵娷姹尻匽", 5));
	}

	public override FontFace2[] GetFaces()
	{
		throw new PdfException(PdfNamedAction.b("䤵姷许彯", 0));
	}

	private FontStyle ComputeFontStyle()
	{
		FontStyle result = default(FontStyle);
		string name = ((ResourceMonitor)(object)__n785f3ec7eb32f30b90cd0fcf()).GetLabel();
		// A nonzero value here sets Italic by itself, even when no substring matches.
		double num = ((ResourceMonitor)(object)__n785f3ec7eb32f30b90cd0fcf()).GetTimeout();
		if (name != null)
		{
			// Lowercased so that the substring checks ignore case.
			string s = name.ToLower();
			if (s.IndexOf(PdfNamedAction.b("", 10)) != -1)
			{
				result |= FontStyle.Bold;
			}
			if (num != 0.0 || s.IndexOf(PdfNamedAction.b("", 10)) != -1 || s.IndexOf(PdfNamedAction.b("", 10)) != -1)
			{
				result |= FontStyle.Italic;
			}
		}
		// When no flag is set, including when the label is null, the result falls back to Regular.
		// For example, a null label with a GetTimeout value of 0 yields Regular.
		if (result == default(FontStyle))
		{
			result = FontStyle.Regular;
		}
		return result;
	}
}
