/*
 * Stores the properties of a DrawingML text run in one OwnerMap keyed by DmlRunPropertiesIds.
 * Every typed accessor goes through GetProperty or SetProperty and casts whatever the map returns.
 * The map's Owner is swapped as a whole: it is the shared defaults at construction, and after that
 * whichever of CopyFrom, ApplyDefaults or AddFontResolver ran last. BuildFontStyle and ResolveFont
 * turn the stored values into System.Drawing style flags and a per-script font.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class RunProperties
{
	/// <summary>
	/// Shared by all instances and built once in the static constructor, which runs before any
	/// instance constructor, so it is already set when the first RunProperties is made.
	/// </summary>
	private static readonly sprᴛ DefaultSource;

	/// <summary>
	/// Holds this run's values; GetProperty and SetProperty are the only code here that touch it.
	/// </summary>
	private readonly OwnerMap properties = new OwnerMap();

	public RunProperties()
	{
		// Every new run starts with the same shared default source as its owner.
		properties.Owner = DefaultSource;
	}

	public string AlternativeLanguage
	{
		get { return (string)GetProperty(DmlRunPropertiesIds.AlternativeLanguage); }
		set { SetProperty(DmlRunPropertiesIds.AlternativeLanguage, value); }
	}

	/// <summary>
	/// Value-type accessors such as this one unbox the stored object, so the map must yield a boxed
	/// bool; a null or another type would throw at the cast.
	/// </summary>
	public bool Bold
	{
		get { return (bool)GetProperty(DmlRunPropertiesIds.Bold); }
		set { SetProperty(DmlRunPropertiesIds.Bold, value); }
	}

	public ScaledValue Baseline
	{
		get { return (ScaledValue)GetProperty(DmlRunPropertiesIds.Baseline); }
		set { SetProperty(DmlRunPropertiesIds.Baseline, value); }
	}

	public string BookmarkLinkTarget
	{
		get { return (string)GetProperty(DmlRunPropertiesIds.BookmarkLinkTarget); }
		set { SetProperty(DmlRunPropertiesIds.BookmarkLinkTarget, value); }
	}

	public DmlCapitalization Capitalization
	{
		get { return (DmlCapitalization)GetProperty(DmlRunPropertiesIds.Capitalization); }
		set { SetProperty(DmlRunPropertiesIds.Capitalization, value); }
	}

	public bool IsDirty
	{
		get { return (bool)GetProperty(DmlRunPropertiesIds.IsDirty); }
		set { SetProperty(DmlRunPropertiesIds.IsDirty, value); }
	}

	public bool HasSpellingError
	{
		get { return (bool)GetProperty(DmlRunPropertiesIds.HasSpellingError); }
		set { SetProperty(DmlRunPropertiesIds.HasSpellingError, value); }
	}

	public bool Italics
	{
		get { return (bool)GetProperty(DmlRunPropertiesIds.Italics); }
		set { SetProperty(DmlRunPropertiesIds.Italics, value); }
	}

	public Percent Kerning
	{
		get { return (Percent)GetProperty(DmlRunPropertiesIds.Kerning); }
		set { SetProperty(DmlRunPropertiesIds.Kerning, value); }
	}

	public bool Kumimoji
	{
		get { return (bool)GetProperty(DmlRunPropertiesIds.Kumimoji); }
		set { SetProperty(DmlRunPropertiesIds.Kumimoji, value); }
	}

	public string Language
	{
		get { return (string)GetProperty(DmlRunPropertiesIds.Language); }
		set { SetProperty(DmlRunPropertiesIds.Language, value); }
	}

	public bool NoProofing
	{
		get { return (bool)GetProperty(DmlRunPropertiesIds.NoProofing); }
		set { SetProperty(DmlRunPropertiesIds.NoProofing, value); }
	}

	public bool NormalizeHeights
	{
		get { return (bool)GetProperty(DmlRunPropertiesIds.NormalizeHeights); }
		set { SetProperty(DmlRunPropertiesIds.NormalizeHeights, value); }
	}

	public bool SmartTagsClean
	{
		get { return (bool)GetProperty(DmlRunPropertiesIds.SmartTagsClean); }
		set { SetProperty(DmlRunPropertiesIds.SmartTagsClean, value); }
	}

	public int SmartTagId
	{
		get { return (int)GetProperty(DmlRunPropertiesIds.SmartTagID); }
		set { SetProperty(DmlRunPropertiesIds.SmartTagID, value); }
	}

	public Percent Spacing
	{
		get { return (Percent)GetProperty(DmlRunPropertiesIds.Spacing); }
		set { SetProperty(DmlRunPropertiesIds.Spacing, value); }
	}

	public DmlTextStrike Strikethrough
	{
		get { return (DmlTextStrike)GetProperty(DmlRunPropertiesIds.Strikethrough); }
		set { SetProperty(DmlRunPropertiesIds.Strikethrough, value); }
	}

	public Percent FontSize
	{
		get { return (Percent)GetProperty(DmlRunPropertiesIds.FontSize); }
		set { SetProperty(DmlRunPropertiesIds.FontSize, value); }
	}

	public DmlTextUnderlineType Underline
	{
		get { return (DmlTextUnderlineType)GetProperty(DmlRunPropertiesIds.Underline); }
		set { SetProperty(DmlRunPropertiesIds.Underline, value); }
	}

	public sprᷧ Fill
	{
		get { return (sprᷧ)GetProperty(DmlRunPropertiesIds.Fill); }
		set { SetProperty(DmlRunPropertiesIds.Fill, value); }
	}

	public OutlineStyle2 Outline
	{
		get { return (OutlineStyle2)GetProperty(DmlRunPropertiesIds.Outline); }
		set { SetProperty(DmlRunPropertiesIds.Outline, value); }
	}

	public IHierarchy HighlightColor
	{
		get { return (IHierarchy)GetProperty(DmlRunPropertiesIds.HighlightColor); }
		set { SetProperty(DmlRunPropertiesIds.HighlightColor, value); }
	}

	public DefaultChartSettings LatinFont
	{
		get { return (DefaultChartSettings)GetProperty(DmlRunPropertiesIds.LatinFont); }
		set { SetProperty(DmlRunPropertiesIds.LatinFont, value); }
	}

	public sprồ EastAsianFont
	{
		get { return (sprồ)GetProperty(DmlRunPropertiesIds.EastAsianFont); }
		set { SetProperty(DmlRunPropertiesIds.EastAsianFont, value); }
	}

	public DefaultRenderer SymbolFont
	{
		get { return (DefaultRenderer)GetProperty(DmlRunPropertiesIds.SymbolFont); }
		set { SetProperty(DmlRunPropertiesIds.SymbolFont, value); }
	}

	public DefaultFontDescriptor ComplexScriptFont
	{
		get { return (DefaultFontDescriptor)GetProperty(DmlRunPropertiesIds.ComplexScriptFont); }
		set { SetProperty(DmlRunPropertiesIds.ComplexScriptFont, value); }
	}

	/// <summary>
	/// Points the owner at a ContentItem wrapping A_0's map rather than copying its entries; values
	/// already stored in this map are left as they are.
	/// </summary>
	public void CopyFrom(RunProperties A_0)
	{
		properties.Owner = new ContentItem(A_0.properties);
	}

	/// <summary>
	/// Each of the four DmlFontType cases returns the matching font property; any other value
	/// throws ArgumentOutOfRangeException.
	/// </summary>
	public TextAttributeBase ResolveFont(DmlFontType A_0)
	{
		int num = 8;
		switch (A_0)
		{
		case DmlFontType.Latin:
			return LatinFont;
		case DmlFontType.EastAsian:
			return EastAsianFont;
		case DmlFontType.Symbol:
			return SymbolFont;
		case DmlFontType.ComplexScript:
			return ComplexScriptFont;
		default:
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", num));
		}
	}

	/// <summary>
	/// Flags are OR-ed one by one onto Regular. For example, Bold and Italics true with Underline
	/// None and Strikethrough No give Bold | Italic. Any underline type except None adds Underline,
	/// and any strike except No adds Strikeout.
	/// </summary>
	internal FontStyle BuildFontStyle()
	{
		FontStyle fontStyle = FontStyle.Regular;
		if (Bold)
		{
			fontStyle |= FontStyle.Bold;
		}
		if (Underline != DmlTextUnderlineType.None)
		{
			fontStyle |= FontStyle.Underline;
		}
		if (Italics)
		{
			fontStyle |= FontStyle.Italic;
		}
		if (Strikethrough != DmlTextStrike.No)
		{
			fontStyle |= FontStyle.Strikeout;
		}
		return fontStyle;
	}

	/// <summary>
	/// Replaces the owner with a ContentItem over A_0, dropping whatever source was attached
	/// before.
	/// </summary>
	internal void ApplyDefaults(RunPropertyDefaults A_0)
	{
		properties.Owner = new ContentItem(A_0);
	}

	/// <summary>
	/// Replaces, rather than adds to, the owner with a ResolvedPropertySource for A_0 and A_1; the
	/// earlier source is dropped.
	/// </summary>
	internal void AddFontResolver(ShapeContainer2 A_0, SegmentRing A_1)
	{
		properties.Owner = new ResolvedPropertySource(A_0, A_1);
	}

	private void SetProperty(DmlRunPropertiesIds A_0, object A_1)
	{
		properties.SetValue(A_0, A_1);
	}

	private object GetProperty(DmlRunPropertiesIds A_0)
	{
		return properties.GetValue(A_0);
	}

	static RunProperties()
	{
		DefaultSource = new ContentItem(RunPropertyDefaults.Instance());
	}

	/// <summary>
	/// Looks up its bag on every read of Stream rather than at construction, so a change to the
	/// container's indent after this object is built picks a different node.
	/// </summary>
	internal class ResolvedPropertySource : sprᴛ
	{
		private readonly ShapeContainer2 container;

		private readonly SegmentRing ring;

		public ResolvedPropertySource(ShapeContainer2 A_0, SegmentRing A_1)
		{
			container = A_0;
			ring = A_1;
		}

		public AttributeBag Stream
		{
			get
			{
				// The paragraph indent doubles as the slot index in the ring; which slots are
				// valid is up to SegmentRing.GetNode.
				int slot = container.Properties.Indent;
				ParagraphSettings segment = ring.GetNode(slot);
				return segment.Tabs.properties;
			}
		}
	}
}
