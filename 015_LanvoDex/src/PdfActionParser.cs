/*
 * Builds color scheme objects from XML elements read through the nkj reader. Parse loops over
 * start elements that have the name it began on and hands each recognized one to ReadActionBody.
 * ReadActionBody picks one of six readers by local name. Each reader fills a color or group object
 * from attributes, then calls ReadModifiers for a list of adjustment objects. Every name-to-case
 * table is built on first use and cached in a SymbolTables static field, so later calls reuse it.
 */
using System.Collections;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class PdfActionParser : ActionBase, ChartElementProperties
{
	public PdfActionParser(ActionContext context)
		: base(context)
	{
	}

	/// <summary>
	/// Returns the last non-null scheme read, or null when no element in the loop produces one. nkl
	/// gets the reader first. The loop test then checks nkj against the local name captured at
	/// entry, so the loop runs only while start elements with that name follow.
	/// </summary>
	public IColorScheme Parse(XmlContentReader reader)
	{
		nkl(reader);
		string text = nkj.LocalName();
		IColorScheme result = null;
		while (nkj.IsStartElement(text))
		{
			string text2 = nkj.LocalName();
			if (text2 != null)
			{
				// The table is built on the first call and stored in SymbolTables.apax, so later
				// calls skip the Add steps.
				Dictionary<string, int> dictionary = SymbolTables.apax;
				if (dictionary == null)
				{
					dictionary = new Dictionary<string, int>(6);
					dictionary.Add(PdfNamedAction.b("ൗ", 6), 0);
					dictionary.Add(PdfNamedAction.b("\u0d57", 6), 1);
					dictionary.Add(PdfNamedAction.b("\u0d57", 6), 2);
					dictionary.Add(PdfNamedAction.b("ൗ", 6), 3);
					dictionary.Add(PdfNamedAction.b("ൗ", 6), 4);
					dictionary.Add(PdfNamedAction.b("ൗ", 6), 5);
					SymbolTables.apax = dictionary;
				}
				if (dictionary.TryGetValue(text2, out var value))
				{
					switch (value)
					{
					// All six names are handled alike by passing the element to ReadActionBody. A
					// null result leaves the earlier result in place instead of clearing it.
					case 0:
					case 1:
					case 2:
					case 3:
					case 4:
					case 5:
						{
							IColorScheme scheme = ReadActionBody(nkj);
							if (scheme != null)
							{
								result = scheme;
							}
							continue;
						}
					}
				}
			}
			// Reached only for a null name or one missing from the table; matched names return to
			// the loop test through continue and never get here.
			nkn();
		}
		return result;
	}

	/// <summary>
	/// Stores the reader in nkj so the private readers below use it, then dispatches on the current
	/// local name to one of six readers. A null or unknown name calls nkn and returns null, which
	/// Parse treats as nothing read.
	/// </summary>
	public IColorScheme ReadActionBody(XmlContentReader reader)
	{
		nkj = reader;
		string text = reader.LocalName();
		if (text != null)
		{
			// This table is cached in SymbolTables.apay, apart from the apax table Parse uses, so
			// the two lookups never share entries.
			Dictionary<string, int> dictionary = SymbolTables.apay;
			if (dictionary == null)
			{
				dictionary = new Dictionary<string, int>(6);
				dictionary.Add(PdfNamedAction.b("ൗ", 0), 0);
				dictionary.Add(PdfNamedAction.b("\u0d57", 0), 1);
				dictionary.Add(PdfNamedAction.b("\u0d57", 0), 2);
				dictionary.Add(PdfNamedAction.b("ൗ", 0), 3);
				dictionary.Add(PdfNamedAction.b("ൗ", 0), 4);
				dictionary.Add(PdfNamedAction.b("ൗ", 0), 5);
				SymbolTables.apay = dictionary;
			}
			if (dictionary.TryGetValue(text, out var value))
			{
				switch (value)
				{
				case 0:
					return ReadHslColor();
				case 1:
					return ReadNamedItem();
				case 2:
					return ReadSchemeColor();
				case 3:
					return ReadRgbColor();
				case 4:
					return ReadHexColor();
				case 5:
					return ReadLabelPair();
				}
			}
		}
		nkn();
		return null;
	}

	/// <summary>
	/// Both string attributes become string.Empty when absent. They are read before ReadModifiers,
	/// while nkj is still on this element.
	/// </summary>
	private ItemGroup ReadLabelPair()
	{
		LabelPair labelPair = new LabelPair();
		labelPair.set_Title(nkj.GetAttribute(PdfNamedAction.b("ൗ", 1), string.Empty));
		labelPair.set_Label(nkj.GetAttribute(PdfNamedAction.b("ൗ", 1), string.Empty));
		labelPair.SetItems(ReadModifiers());
		return labelPair;
	}

	/// <summary>
	/// Collects adjustment objects, in document order, from the run of start elements whose name
	/// matches the local name current at entry. Names missing from the 28-entry table add nothing.
	/// A run with no matches returns an empty list, never null.
	/// </summary>
	private System.Collections.ArrayList ReadModifiers()
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		string text = nkj.LocalName();
		while (nkj.IsStartElement(text))
		{
			string text2 = nkj.LocalName();
			if (text2 != null)
			{
				Dictionary<string, int> dictionary = SymbolTables.apaz;
				if (dictionary == null)
				{
					dictionary = new Dictionary<string, int>(28);
					dictionary.Add(PdfNamedAction.b("", 5), 0);
					dictionary.Add(PdfNamedAction.b("", 5), 1);
					dictionary.Add(PdfNamedAction.b("", 5), 2);
					dictionary.Add(PdfNamedAction.b("", 5), 3);
					dictionary.Add(PdfNamedAction.b("", 5), 4);
					dictionary.Add(PdfNamedAction.b("", 5), 5);
					dictionary.Add(PdfNamedAction.b("", 5), 6);
					dictionary.Add(PdfNamedAction.b("", 5), 7);
					dictionary.Add(PdfNamedAction.b("", 5), 8);
					dictionary.Add(PdfNamedAction.b("", 5), 9);
					dictionary.Add(PdfNamedAction.b("", 5), 10);
					dictionary.Add(PdfNamedAction.b("", 5), 11);
					dictionary.Add(PdfNamedAction.b("", 5), 12);
					dictionary.Add(PdfNamedAction.b("", 5), 13);
					dictionary.Add(PdfNamedAction.b("", 5), 14);
					dictionary.Add(PdfNamedAction.b("", 5), 15);
					dictionary.Add(PdfNamedAction.b("", 5), 16);
					dictionary.Add(PdfNamedAction.b("", 5), 17);
					dictionary.Add(PdfNamedAction.b("", 5), 18);
					dictionary.Add(PdfNamedAction.b("", 5), 19);
					dictionary.Add(PdfNamedAction.b("", 5), 20);
					dictionary.Add(PdfNamedAction.b("", 5), 21);
					dictionary.Add(PdfNamedAction.b("", 5), 22);
					dictionary.Add(PdfNamedAction.b("", 5), 23);
					dictionary.Add(PdfNamedAction.b("", 5), 24);
					dictionary.Add(PdfNamedAction.b("", 5), 25);
					dictionary.Add(PdfNamedAction.b("", 5), 26);
					dictionary.Add(PdfNamedAction.b("", 5), 27);
					SymbolTables.apaz = dictionary;
				}
				if (dictionary.TryGetValue(text2, out var value))
				{
					switch (value)
					{
					// Most cases pass a new object through ReadThickness, which sets one numeric
					// attribute on it. Cases 6, 7, 8, 15 and 16 add an object without reading
					// attributes, and cases 12 and 14 read an angle instead.
					case 0:
						arrayList.Add(ReadThickness(new TintFilter()));
						continue;
					case 1:
						arrayList.Add(ReadThickness(new ScaleLeadingTransform()));
						continue;
					case 2:
						arrayList.Add(ReadThickness(new BrightnessFilter()));
						continue;
					case 3:
						arrayList.Add(ReadThickness(new OpacityFilter()));
						continue;
					case 4:
						arrayList.Add(ReadThickness(new ScaleWidthTransform()));
						continue;
					case 5:
						arrayList.Add(ReadThickness(new AlphaOffsetTransform()));
						continue;
					case 6:
						arrayList.Add(new HueWrap());
						continue;
					case 7:
						arrayList.Add(new Prototype());
						continue;
					case 8:
						arrayList.Add(new GrayscaleFilter());
						continue;
					case 9:
						arrayList.Add(ReadThickness(new AlphaOperation()));
						continue;
					case 10:
						arrayList.Add(ReadThickness(new AlphaScale()));
						continue;
					case 11:
						arrayList.Add(ReadThickness(new OpacityFilter2()));
						continue;
					case 12:
						AddRotateFilter(arrayList);
						continue;
					case 13:
						arrayList.Add(ReadThickness(new GainFilter()));
						continue;
					case 14:
						AddRotation(arrayList);
						continue;
					case 15:
						arrayList.Add(new InvertFilter());
						continue;
					case 16:
						arrayList.Add(new CloneableElement());
						continue;
					case 17:
						arrayList.Add(ReadThickness(new ScaleFilter2()));
						continue;
					case 18:
						arrayList.Add(ReadThickness(new ScaleFilter3()));
						continue;
					case 19:
						arrayList.Add(ReadThickness(new OffsetLayout()));
						continue;
					case 20:
						arrayList.Add(ReadThickness(new SaturationFilter()));
						continue;
					case 21:
						arrayList.Add(ReadThickness(new ScaleOperation()));
						continue;
					case 22:
						arrayList.Add(ReadThickness(new BrightenFilter()));
						continue;
					case 23:
						arrayList.Add(ReadThickness(new ScaleFilter()));
						continue;
					case 24:
						arrayList.Add(ReadThickness(new LumModTransform()));
						continue;
					case 25:
						arrayList.Add(ReadThickness(new OffsetFilter()));
						continue;
					case 26:
						arrayList.Add(ReadThickness(new BrightnessFilter2()));
						continue;
					case 27:
						arrayList.Add(ReadThickness(new GammaTransform()));
						continue;
					}
				}
			}
			nkn();
		}
		return arrayList;
	}

	/// <summary>
	/// Reads one attribute as a double, wraps it in ScaledValue and returns the same instance, so
	/// callers can add it straight to the list. An absent attribute gives ScaledValue(0.0).
	/// </summary>
	private ThickPathBase ReadThickness(ThickPathBase item)
	{
		item.SetThickness(new ScaledValue(nkj.GetAttributeDouble(PdfNamedAction.b("ǦǙǧǂ", 2), 0.0)));
		return item;
	}

	/// <summary>
	/// Reads a double attribute (0.0 when absent) as an Angle for a RotationTransform2.
	/// AddRotateFilter below uses the same key expression but stores the value through
	/// RotateFilter.Angle.
	/// </summary>
	private void AddRotation(System.Collections.ArrayList items)
	{
		RotationTransform2 rotation = new RotationTransform2();
		rotation.SetRotation(new Angle(nkj.GetAttributeDouble(PdfNamedAction.b("\u0d57", 18), 0.0)));
		items.Add(rotation);
	}

	private void AddRotateFilter(System.Collections.ArrayList items)
	{
		RotateFilter rotateFilter = new RotateFilter();
		rotateFilter.Angle(new Angle(nkj.GetAttributeDouble(PdfNamedAction.b("\u0d57", 18), 0.0)));
		items.Add(rotateFilter);
	}

	/// <summary>
	/// The attribute text is stored as read, or string.Empty when absent, with no parsing here.
	/// </summary>
	private ItemGroup ReadHexColor()
	{
		HexColor hexColor = new HexColor();
		hexColor.SetValue(nkj.GetAttribute(PdfNamedAction.b("", 14), string.Empty));
		hexColor.SetItems(ReadModifiers());
		return hexColor;
	}

	private ItemGroup ReadRgbColor()
	{
		RgbColor2 rgbColor = new RgbColor2();
		// Each channel wraps its attribute text in ColorComponentValue without converting it. A
		// missing attribute gives string.Empty.
		rgbColor.SetRed(new ColorComponentValue(nkj.GetAttribute(PdfNamedAction.b("ൗ", 9), string.Empty)));
		rgbColor.SetGreen(new ColorComponentValue(nkj.GetAttribute(PdfNamedAction.b("ൗ", 9), string.Empty)));
		rgbColor.SetBlue(new ColorComponentValue(nkj.GetAttribute(PdfNamedAction.b("ൗ", 9), string.Empty)));
		rgbColor.SetItems(ReadModifiers());
		return rgbColor;
	}

	/// <summary>
	/// Compares the attribute with one fixed name. On a match it returns a ReferenceHolder that
	/// holds only the modifiers. Otherwise DestinationResolver.xtm converts the text (string.Empty
	/// when the attribute is missing) into the ThemeColor of a ThemeColorFill.
	/// </summary>
	private IColorScheme ReadSchemeColor()
	{
		string text = nkj.GetAttribute(PdfNamedAction.b("ൗ", 8), string.Empty);
		if (text == PdfNamedAction.b("ൗ", 8))
		{
			ReferenceHolder referenceHolder = new ReferenceHolder();
			referenceHolder.SetItems(ReadModifiers());
			return referenceHolder;
		}
		ThemeColorFill themeColorFill = new ThemeColorFill();
		themeColorFill.ThemeColor(DestinationResolver.xtm(text));
		themeColorFill.SetItems(ReadModifiers());
		return themeColorFill;
	}

	private ItemGroup ReadNamedItem()
	{
		NamedItem2 namedItem = new NamedItem2();
		namedItem.Label(nkj.GetAttribute(PdfNamedAction.b("ൗ", 1), string.Empty));
		namedItem.SetItems(ReadModifiers());
		return namedItem;
	}

	/// <summary>
	/// The first attribute is read as an int (0 when absent) and cast to double for an Angle, so
	/// 120 becomes Angle(120.0). The other two attributes stay as text in ColorComponentValue and
	/// go to Saturation and Hue.
	/// </summary>
	private ItemGroup ReadHslColor()
	{
		HslColor2 hslColor = new HslColor2();
		hslColor.Color(new Angle((double)nkj.GetAttributeInt(PdfNamedAction.b("ൗ", 6), 0)));
		hslColor.Saturation(new ColorComponentValue(nkj.GetAttribute(PdfNamedAction.b("ൗ", 6), string.Empty)));
		hslColor.Hue(new ColorComponentValue(nkj.GetAttribute(PdfNamedAction.b("ൗ", 6), string.Empty)));
		hslColor.SetItems(ReadModifiers());
		return hslColor;
	}
}
