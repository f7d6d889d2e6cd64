/*
 * Builds a font-face description from a cascaded style set; each of family, sources, style and
 * weight is taken only when its property is present with the expected type.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontFaceRule2 : IFontDescriptor
{
	private string familyName;
	private IList<FontDescriptor2> sources;
	private FontStyle style;
	private FontWeightValue weight;

	public FontFaceRule2(CascadedStyleSet styles)
	{
		// Weight starts as normal so an absent or differently typed FontWeight still leaves a
		// value.
		weight = FontWeightValue.CreateNormal();
		FontFamilyProperty familyProperty = styles.Get(PropertyType.FontFamily) as FontFamilyProperty;
		// Only the first listed family becomes the name; an empty list leaves it null.
		if (familyProperty != null && familyProperty.Value().ikv().Count != 0)
		{
			familyName = familyProperty.Value().ikv()[0];
		}
		SrcProperty srcProperty = styles.Get(PropertyType.Src) as SrcProperty;
		// Without a Src property Sources stays null rather than empty; each entry's Url, Format
		// and IsLocal go into a new FontDescriptor2.
		if (srcProperty != null)
		{
			sources = new List<FontDescriptor2>(srcProperty.Value().Entries().Count);
			foreach (FontFaceSource.SourceEntry entry in srcProperty.Value().Entries)
			{
				FontDescriptor2 descriptor = new FontDescriptor2();
				descriptor.afrz(entry.Url);
				descriptor.afry(entry.Format);
				descriptor.afry(entry.IsLocal);
				sources.Add(descriptor);
			}
		}
		FontStyleProperty styleProperty = styles.Get(PropertyType.FontStyle) as FontStyleProperty;
		if (styleProperty != null)
		{
			style = styleProperty.Value().ilz();
		}
		FontWeightProperty weightProperty = styles.Get(PropertyType.FontWeight) as FontWeightProperty;
		if (weightProperty != null)
		{
			weight = weightProperty.Value();
		}
	}

	public string FamilyName
	{
		get { return familyName; }
		set { familyName = value; }
	}

	public IList<FontDescriptor2> Sources
	{
		get { return sources; }
		set { sources = value; }
	}

	public FontStyle Style
	{
		get { return style; }
	}

	public FontWeightValue Weight
	{
		get { return weight; }
	}
}
