using System;
using System.Collections;

internal class FontCore : BaseResourceHolder, ConvertedObject
{
	internal FontCore(ConversionContext context)
	{
		this.primaryNameLock = new object();
		this.secondaryNameLock = new object();
		this.options = new ValueResolver(this);
		this.resources = new ResourceContainer();
		this.glyphSource = new GlyphLookup(this);
		this.pipeline = new CharMapPipeline(this);
		this.context = context;
		this.style = default(LanvoDex.General.Paper.Font.Common.FontStyle);
		this.warnings = new ArrayList();
	}

	internal ResourceContainer CharTable()
	{
		return this.resources;
	}

	internal FontTableSet[] Glyphs()
	{
		return this.glyphs;
	}

	internal void Glyphs(FontTableSet[] value)
	{
		this.glyphs = value;
	}

	public FontTableSet FallbackGlyph()
	{
		return this.fallbackGlyph;
	}

	public void FallbackGlyph(FontTableSet value)
	{
		this.fallbackGlyph = value;
	}

	internal ArrayList Warnings()
	{
		return this.warnings;
	}

	public NamedEntry2 GlyphKeys()
	{
		return ObjectTypes.ᜀ();
	}

	NamedEntry2 ConvertedObject.ᜂ()
	{
		return this.GlyphKeys();
	}

	public virtual string Name()
	{
		return this.name;
	}

	string ConvertedObject.ᜅ()
	{
		return this.Name();
	}

	public virtual void Name(string value)
	{
		this.name = value;
	}

	public virtual string FamilyName()
	{
		return this.familyName;
	}

	string ConvertedObject.ᜆ()
	{
		return this.FamilyName();
	}

	public virtual void FamilyName(string value)
	{
		this.familyName = value;
	}

	public virtual FontName PrimaryName()
	{
		if (FontName.ᜁ(this.primaryName, (string)null))
		{
			lock (this.primaryNameLock)
			{
				if (FontName.ᜁ(this.primaryName, (string)null))
				{
					this.primaryName = new FontName(this.FamilyName() != null ? this.FamilyName() : string.Empty);
				}
			}
		}
		return this.primaryName;
	}

	FontName ConvertedObject.ᜇ()
	{
		return this.PrimaryName();
	}

	public virtual void PrimaryName(FontName value)
	{
		this.primaryName = value;
	}

	public virtual FontName SecondaryName()
	{
		if (FontName.ᜁ(this.secondaryName, (string)null))
		{
			lock (this.secondaryNameLock)
			{
				if (FontName.ᜁ(this.secondaryName, (string)null))
				{
					this.secondaryName = new FontName(this.FamilyName() != null ? this.FamilyName() : string.Empty);
				}
			}
		}
		return this.secondaryName;
	}

	FontName ConvertedObject.ᜈ()
	{
		return this.SecondaryName();
	}

	public virtual void SecondaryName(FontName value)
	{
		this.secondaryName = value;
	}

	public virtual string StyleText()
	{
		return this.styleText;
	}

	string ConvertedObject.ᜃ()
	{
		return this.StyleText();
	}

	public virtual void StyleText(string value)
	{
		this.styleText = value;
		this.style = this.ParseStyle(this.styleText);
	}

	public virtual LanvoDex.General.Paper.Font.Common.FontStyle Style()
	{
		return this.style;
	}

	LanvoDex.General.Paper.Font.Common.FontStyle ConvertedObject.ᜄ()
	{
		return this.Style();
	}

	GlyphSource ConvertedObject.ᜉ()
	{
		return this.glyphSource;
	}

	public virtual FontOptions Options()
	{
		return this.options;
	}

	FontOptions ConvertedObject.ᜊ()
	{
		return this.Options();
	}

	public virtual FontPipeline Pipeline()
	{
		return this.pipeline;
	}

	FontPipeline ConvertedObject.ᜋ()
	{
		return this.Pipeline();
	}

	public virtual Canvas2 FindGlyph(ComparableValue value)
	{
		GlyphIndex2 index = value as GlyphIndex2;
		if (GlyphIndex2.ᜀ(index, (object)null))
		{
			return this.DrawGlyph(index.ᜂ());
		}
		GlyphName glyphName = value as GlyphName;
		if (ComparableValue.ᜀ(glyphName, (object)null))
		{
			return this.GetGlyphByName(glyphName.ᜂ());
		}
		throw new FontException(LanvoDex.Actions.PdfNamedAction.b("", 11));
	}

	Canvas2 ConvertedObject.ᜀ(ComparableValue value)
	{
		return this.FindGlyph(value);
	}

	public Canvas2 GetGlyphByName(string glyphName)
	{
		int index = this.GetGlyphIndex(glyphName);
		if (index == -1)
		{
			return null;
		}
		return this.DrawGlyph(index);
	}

	internal int GetGlyphIndex(string glyphName)
	{
		CharMapPipeline charMap = this.Pipeline() as CharMapPipeline;
		if (charMap == null)
		{
			return -1;
		}
		Hashtable codes = charMap.ᜁ();
		if (!codes.ContainsKey(glyphName))
		{
			return -1;
		}
		GlyphIndex2 index = (GlyphIndex2)this.Pipeline().ᜁ((char)(int)codes[glyphName]);
		return index.ᜂ();
	}

	public Canvas2 DrawGlyph(int code)
	{
		double size = 0.0;
		FontTableSet tables = this.FallbackGlyph();
		if (this.glyphs != null && this.glyphs.Length != 0)
		{
			if (!this.CharTable().GetDefaults().ᜁ(code))
			{
				return null;
			}
			byte slot = this.CharTable().GetDefaults().ᜀ(code);
			if (slot < this.glyphs.Length)
			{
				tables = this.glyphs[(int)slot];
			}
		}
		size = tables.NameTable.ᜀ;
		int offset;
		int length;
		this.resources.GetMargin().ᜀ(code, out offset, out length);
		ContentStream2 stream = new ContentStream2(this.FallbackGlyph().PrimaryTable().ᜌ);
		Canvas2 canvas = new Canvas2();
		ConcreteRenderer renderer = new ConcreteRenderer(stream, this, tables, canvas);
		stream.ᜀ((IFilter)renderer);
		renderer.Options().ᜀ(size);
		stream.ᜁ(new ByteArrayStream(this.resources.GetMargin().ᜀ(), offset, length));
		return canvas;
	}

	ComparableValue[] ConvertedObject.ᜌ()
	{
		ComparableValue[] result = new ComparableValue[this.resources.GetMargin().ᜅ()];
		int position = 0;
		for (int i = 0; i < this.resources.GetMargin().ᜅ(); i++)
		{
			result[position] = new GlyphIndex2(i);
			position++;
		}
		return result;
	}

	public LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum IdType()
	{
		return LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum.Int32Index;
	}

	LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum ConvertedObject.ᜍ()
	{
		return this.IdType();
	}

	ConversionContext ConvertedObject.ᜎ()
	{
		return this.context;
	}

	public double MeasureWidth(string text, double fontSize)
	{
		double width = 0.0;
		Hashtable codes = ((CharMapPipeline)this.Pipeline()).ᜂ();
		for (int i = 0; i < text.Length; i++)
		{
			string[] names = GlyphTable.ᜀ().ᜀ((int)text[i]);
			for (int j = 0; j < names.Length; j++)
			{
				string glyphName = names[j];
				if (!codes.ContainsKey(glyphName))
				{
					continue;
				}
				Canvas2 glyph = this.FindGlyph(new GlyphIndex2((int)codes[glyphName]));
				if (glyph == null)
				{
					continue;
				}
				width += glyph.ᜃ();
				break;
			}
		}
		return width * fontSize / 1000.0;
	}

	private LanvoDex.General.Paper.Font.Common.FontStyle ParseStyle(string text)
	{
		LanvoDex.General.Paper.Font.Common.FontStyle result = default(LanvoDex.General.Paper.Font.Common.FontStyle);
		if (text != null)
		{
			string lower = text.ToLower();
			if (lower.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 8)) != -1)
			{
				result |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
			}
			if (lower.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 8)) != -1)
			{
				result |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
			}
		}
		if (result == default(LanvoDex.General.Paper.Font.Common.FontStyle))
		{
			result = LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
		}
		return result;
	}

	private readonly object primaryNameLock;

	private readonly object secondaryNameLock;

	private FontOptions options;

	private ResourceContainer resources;

	private GlyphSource glyphSource;

	private FontPipeline pipeline;

	private ConversionContext context;

	private LanvoDex.General.Paper.Font.Common.FontStyle style;

	private ArrayList warnings;

	private FontTableSet[] glyphs;

	private FontTableSet fallbackGlyph;

	private string name;

	private string familyName;

	private FontName primaryName;

	private FontName secondaryName;

	private string styleText;
}

#if LANVODEX_015_FONTWRAPPER_COPY
// Out: no compiled user; the compiled FontWrapper is 024 cbd.cs's (its partial halves have other bases: CS0263).
internal partial class FontWrapper : FontCore, IFontWrapper, IFontChangeHandler, IFontHandle, IFontReference
{
	public override string Name()
	{
		return this.inner.Name();
	}

	public override string StyleText()
	{
		return this.inner.StyleText();
	}

	public override LanvoDex.General.Paper.Font.Common.FontStyle Style()
	{
		return this.inner.Style();
	}

	public override string FamilyName()
	{
		return this.inner.FamilyName();
	}

	public override FontName PrimaryName()
	{
		return this.inner.PrimaryName();
	}

	public override FontPipeline Pipeline()
	{
		return this.inner.Pipeline();
	}

	public IFontStore Store()
	{
		return this.store;
	}

	IFontStore IFontWrapper.ᜀ()
	{
		return this.Store();
	}

	internal FontSink Sink()
	{
		return this.sink;
	}

	public virtual ConvertedObject Model()
	{
		return this.LoadModel();
	}

	ConvertedObject IFontWrapper.ᜁ()
	{
		return this.Model();
	}

	public override Canvas2 FindGlyph(ComparableValue value)
	{
		if (this.Store().ᜂ(value))
		{
			return base.FindGlyph(value);
		}
		return null;
	}

	protected void Attach(FontCore font)
	{
		this.inner = font;
		this.attached = true;
	}

	public void Flush(object sender)
	{
		try
		{
			this.sink.ᜁ();
			this.sink.ᜃ();
		}
		finally
		{
			this.sink.ᜂ();
		}
	}

	public void Update(object sender, FontChangeArgs args)
	{
		try
		{
			this.sink.ᜁ();
			this.sink.ᜁ(this.GlyphNameOf(args.ᜀ));
		}
		finally
		{
			this.sink.ᜂ();
		}
	}

	public void Commit(object sender, FontChangeArgs args)
	{
		try
		{
			this.sink.ᜁ();
			this.sink.ᜂ(this.GlyphNameOf(args.ᜀ));
		}
		finally
		{
			this.sink.ᜂ();
		}
	}

	void IFontChangeHandler.ᜀ(object sender, FontChangeArgs args)
	{
		this.Commit(sender, args);
	}

	internal string GlyphNameOf(ComparableValue value)
	{
		GlyphIndex2 index = value as GlyphIndex2;
		if (GlyphIndex2.ᜀ(index, (object)null))
		{
			GlyphName mapped = this.Pipeline().ᜁ((char)index.ᜂ()) as GlyphName;
			if (ComparableValue.ᜀ(mapped, (object)null))
			{
				return mapped.ᜂ();
			}
			return null;
		}
		GlyphName glyphName = value as GlyphName;
		if (ComparableValue.ᜀ(glyphName, (object)null))
		{
			return glyphName.ᜂ();
		}
		return GlyphName.kof.ᜂ();
	}

	private FontCore inner;

	private IFontStore store;

	private FontSink sink;

	private readonly object modelLock;

	private bool attached;
}

#endif
internal class WidthScaler : TransformBase
{
	public override Color2 Transform(Color2 color)
	{
		return new Color2(color.ᜁ(), MathHelper.RoundToInt(color.ᜃ() * this.ᜂ().ᜀ()), color.ᜆ(), color.ᜄ());
	}

	protected override TransformBase Create()
	{
		return new WidthScaler();
	}
}

internal class ColorScaler : TransformBase
{
	public override Color2 Transform(Color2 color)
	{
		return new Color2(color.ᜁ(), color.ᜃ(), MathHelper.RoundToInt(255.0 * this.ᜂ().ᜀ()), color.ᜄ());
	}

	protected override TransformBase Create()
	{
		return new ColorScaler();
	}
}
