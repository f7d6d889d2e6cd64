/*
 * Collects small internal pieces of a CSS styling and document engine: value and property types, a
 * file resource record, a node visitor, a service container that reads keyword-driven style input,
 * and an archive entry reader. Property types read CSS terms in their constructors or in
 * ParseValue, check them, and report bad input by throwing CssParseException with the term at
 * fault. ServiceLocator creates its four services lazily and hands each keyword it reads to one of
 * them. ArchiveEntryReader is a thin cursor over archive entries and needs Advance before any
 * read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal class EmptyValue : ValueBase
{
	public EmptyValue()
	{
	}
}

/// <summary>
/// Holds the horizontal and vertical repeat modes. Both are readonly, so they are fixed once
/// construction ends.
/// </summary>
internal class BorderImageRepeatProperty : CssProperty
{
	/// <summary>
	/// One term applies to both axes, and two terms give horizontal then vertical. The first term
	/// always goes to the base, so the list needs at least one item.
	/// </summary>
	internal BorderImageRepeatProperty(IList<CssTerm> A_0) : base(A_0[0])
	{
		// The same converter type reads terms here and writes the values back as text in
		// BuildCssText.
		hu<LanvoDex.General.Paper.Css.Model.BorderImageRepeat> converter = akl.ᜁ<LanvoDex.General.Paper.Css.Model.BorderImageRepeat>();
		if (A_0.Count == 1)
		{
			this.horizontalRepeat = this.verticalRepeat = converter.ᜀ(A_0[0]);
			return;
		}
		if (A_0.Count == 2)
		{
			this.horizontalRepeat = converter.ᜀ(A_0[0]);
			this.verticalRepeat = converter.ᜀ(A_0[1]);
			return;
		}
		// Reached only with three or more terms. The exception names the first extra term.
		throw new CssParseException(A_0[2]);
	}

	/// <summary>
	/// With no terms, both axes default to Stretch.
	/// </summary>
	internal BorderImageRepeatProperty() : base(CssTerm.ᜀ())
	{
		LanvoDex.General.Paper.Css.Model.BorderImageRepeat borderImageRepeat = LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Stretch;
		this.verticalRepeat = (this.horizontalRepeat = borderImageRepeat);
	}

	/// <summary>
	/// Both values are always written with a space between them, so a property built from one term
	/// gives the same word twice.
	/// </summary>
	protected override string BuildCssText()
	{
		hu<LanvoDex.General.Paper.Css.Model.BorderImageRepeat> converter = akl.ᜁ<LanvoDex.General.Paper.Css.Model.BorderImageRepeat>();
		return string.Format("{0} {1}", converter.ᜂ(this.HorizontalRepeat()), converter.ᜂ(this.VerticalRepeat()));
	}

	public static BorderImageRepeatProperty CreateDefault()
	{
		return new BorderImageRepeatProperty();
	}

	public LanvoDex.General.Paper.Css.Model.BorderImageRepeat HorizontalRepeat()
	{
		return this.horizontalRepeat;
	}

	public LanvoDex.General.Paper.Css.Model.BorderImageRepeat VerticalRepeat()
	{
		return this.verticalRepeat;
	}

	private readonly LanvoDex.General.Paper.Css.Model.BorderImageRepeat horizontalRepeat;

	private readonly LanvoDex.General.Paper.Css.Model.BorderImageRepeat verticalRepeat;
}

/// <summary>
/// Name and extension are lower-cased once at construction. Size is whatever the caller passes, and
/// it is 0 for every constructor that takes no size.
/// </summary>
internal class FileResource
{
	public FileResource(ByteStream A_0) : this(null, null, A_0, 0L)
	{
	}

	public FileResource(string A_0, ByteStream A_1) : this(null, A_0, A_1, 0L)
	{
	}

	/// <summary>
	/// No file name is stored here; only the extension, source and size are set.
	/// </summary>
	public FileResource(string A_0, ByteStream A_1, long A_2) : this(null, A_0, A_1, A_2)
	{
	}

	/// <summary>
	/// The stored name keeps its extension, and the extension loses its leading dots. For example,
	/// "Report.PDF" gives name "report.pdf" and extension "pdf". Size stays 0 here and is not the
	/// file's length.
	/// </summary>
	public FileResource(FileInfo A_0) : this(A_0.Name, A_0.Extension.TrimStart(new char[]
	{
		'.'
	}), new FileDataSource(A_0.FullName), 0L)
	{
	}

	public FileResource(string A_0, string A_1, ByteStream A_2) : this(A_0, A_1, A_2, 0L)
	{
	}

	/// <summary>
	/// Every other constructor chains here. A null name or extension stays null. ToLower() without
	/// arguments follows the current culture.
	/// </summary>
	public FileResource(string A_0, string A_1, ByteStream A_2, long A_3)
	{
		this.size = A_3;
		this.fileName = ((A_0 != null) ? A_0.ToLower() : A_0);
		this.extension = ((A_1 != null) ? A_1.ToLower() : null);
		this.source = A_2;
	}

	public string FileName()
	{
		return this.fileName;
	}

	public string Extension()
	{
		return this.extension;
	}

	public ByteStream Source()
	{
		return this.source;
	}

	public long Size()
	{
		return this.size;
	}

	private string fileName;

	private string extension;

	private ByteStream source;

	private long size;
}

internal class ChildNodeVisitor : NodeVisitor
{
	public ChildNodeVisitor(aaa A_0) : base(A_0)
	{
	}

	/// <summary>
	/// The node and two values read from it are always passed to A_1. Only when A_2 is an aab are
	/// the items from A_1.ᜀ().ᜀ() also forwarded, each to the aab overload that matches its runtime
	/// type.
	/// </summary>
	protected override void Visit(abr A_0, sprᤝ A_1, aaa A_2)
	{
		A_1.ᜀ(A_0);
		A_1.ᜀ(A_0.ᜀ(), A_0.ᜁ());
		aab aab = A_2 as aab;
		if (aab == null)
		{
			return;
		}
		foreach (wd wd in A_1.ᜀ().ᜀ())
		{
			sprᢆ sprᢆ;
			sprⲶ sprⲶ;
			abo abo;
			// Checks run in order, so an item matching several types goes to the first matching
			// branch. Items that match none of the types are skipped.
			if ((sprᢆ = (wd as sprᢆ)) != null)
			{
				aab.ᜀ(sprᢆ);
			}
			else if ((sprⲶ = (wd as sprⲶ)) != null)
			{
				aab.ᜀ(sprⲶ);
			}
			else if ((abo = (wd as abo)) != null)
			{
				aab.ᜀ(abo);
			}
			else if (wd is abp)
			{
				aab.ᜀ();
			}
		}
	}
}

/// <summary>
/// Each getter builds its default service from ixn() on first use. Setting a service to null makes
/// the next get build a fresh default.
/// </summary>
internal class ServiceLocator : StyleContextBase, IServiceHost
{
	public ServiceLocator(bah A_0) : base(A_0)
	{
	}

	internal xi Layout()
	{
		if (this.layout == null)
		{
			this.layout = new spr៨(this.ixn());
		}
		return this.layout;
	}

	internal void Layout(xi A_0)
	{
		this.layout = A_0;
	}

	public ans Canvas()
	{
		if (this.canvas == null)
		{
			this.canvas = new bxg(this.ixn());
		}
		return this.canvas;
	}

	public void Canvas(ans A_0)
	{
		this.canvas = A_0;
	}

	public bkb Resources()
	{
		if (this.resources == null)
		{
			this.resources = new sprឿ(this.ixn());
		}
		return this.resources;
	}

	public void Resources(bkb A_0)
	{
		this.resources = A_0;
	}

	public xh Parser()
	{
		if (this.parser == null)
		{
			this.parser = new sprⶊ(this.ixn());
		}
		return this.parser;
	}

	public void Parser(xh A_0)
	{
		this.parser = A_0;
	}

	/// <summary>
	/// Loops while ixm.ᜁ allows it, reading one keyword per pass and looking up its index. Index 0
	/// adds a Resources result to A_1, indexes 1–6 add a Canvas result, and indexes 7–10 call
	/// ixp().
	/// </summary>
	public void WriteStyle(rj A_0, sprᴥ A_1)
	{
		this.ixo(A_0);
		while (this.ixm.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 2)))
		{
			string text = this.ixm.ᜎ();
			int num;
			if (text != null)
			{
				// Built on first use and kept in a static field, so later calls and other
				// instances reuse the same table.
				if (CMapKeywords.uuz == null)
				{
					CMapKeywords.uuz = new Dictionary<string, int>(11)
					{
						{
							LanvoDex.Actions.PdfNamedAction.b("", 2),
							0
						},
						{
							LanvoDex.Actions.PdfNamedAction.b("", 2),
							1
						},
						{
							LanvoDex.Actions.PdfNamedAction.b("", 2),
							2
						},
						{
							LanvoDex.Actions.PdfNamedAction.b("", 2),
							3
						},
						{
							LanvoDex.Actions.PdfNamedAction.b("", 2),
							4
						},
						{
							LanvoDex.Actions.PdfNamedAction.b("", 2),
							5
						},
						{
							LanvoDex.Actions.PdfNamedAction.b("", 2),
							6
						},
						{
							LanvoDex.Actions.PdfNamedAction.b("", 2),
							7
						},
						{
							LanvoDex.Actions.PdfNamedAction.b("", 2),
							8
						},
						{
							LanvoDex.Actions.PdfNamedAction.b("", 2),
							9
						},
						{
							LanvoDex.Actions.PdfNamedAction.b("", 2),
							10
						}
					};
				}
				// Every matched index ends in continue, so ixq() runs only when the keyword is
				// null or not in the table.
				if (CMapKeywords.uuz.TryGetValue(text, out num))
				{
					switch (num)
					{
					case 0:
						A_1.ᜀ(this.Resources().ᜀ(this.ixm));
						continue;
					case 1:
					case 2:
					case 3:
					case 4:
					case 5:
					case 6:
						A_1.ᜀ(this.Canvas().ᜀ(this.ixm));
						continue;
					case 7:
					case 8:
					case 9:
					case 10:
						this.ixp();
						continue;
					}
				}
			}
			this.ixq();
		}
	}

	/// <summary>
	/// Follows the same loop as WriteStyle with a separate 15-entry table. Indexes 0 and 2 go to
	/// Layout, 1 to Resources.ᜁ, 3–8 to Canvas, 9 to Parser, and 10–14 to ixp().
	/// </summary>
	public void WriteStyleExtended(rj A_0, acs A_1)
	{
		this.ixo(A_0);
		while (this.ixm.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", 1)))
		{
			string text = this.ixm.ᜎ();
			int num;
			if (text != null)
			{
				if (CMapKeywords.uva == null)
				{
					CMapKeywords.uva = new Dictionary<string, int>(15)
					{
						{
							LanvoDex.Actions.PdfNamedAction.b("", 1),
							0
						},
						{
							LanvoDex.Actions.PdfNamedAction.b("", 1),
							1
						},
						{
							LanvoDex.Actions.PdfNamedAction.b("", 1),
							2
						},
						{
							LanvoDex.Actions.PdfNamedAction.b("", 1),
							3
						},
						{
							LanvoDex.Actions.PdfNamedAction.b("", 1),
							4
						},
						{
							LanvoDex.Actions.PdfNamedAction.b("", 1),
							5
						},
						{
							LanvoDex.Actions.PdfNamedAction.b("", 1),
							6
						},
						{
							LanvoDex.Actions.PdfNamedAction.b("", 1),
							7
						},
						{
							LanvoDex.Actions.PdfNamedAction.b("", 1),
							8
						},
						{
							LanvoDex.Actions.PdfNamedAction.b("", 1),
							9
						},
						{
							LanvoDex.Actions.PdfNamedAction.b("", 1),
							10
						},
						{
							LanvoDex.Actions.PdfNamedAction.b("", 1),
							11
						},
						{
							LanvoDex.Actions.PdfNamedAction.b("", 1),
							12
						},
						{
							LanvoDex.Actions.PdfNamedAction.b("", 1),
							13
						},
						{
							LanvoDex.Actions.PdfNamedAction.b("", 1),
							14
						}
					};
				}
				if (CMapKeywords.uva.TryGetValue(text, out num))
				{
					switch (num)
					{
					case 0:
					case 2:
						A_1.ᜀ(this.Layout().ᜀ(this.ixm));
						continue;
					case 1:
						A_1.ᜀ(this.Resources().ᜁ(this.ixm));
						continue;
					// For these indexes A_1 is cast to sprᾒ, which throws InvalidCastException if
					// A_1 is any other type.
					case 3:
					case 4:
					case 5:
					case 6:
					case 7:
					case 8:
						((sprᾒ)A_1).ᜀ(this.Canvas().ᜀ(this.ixm));
						continue;
					case 9:
						// The cast to lt throws if the parser returns an object of another type.
						A_1.ᜀ((lt)this.Parser().ᜀ(this.ixm));
						continue;
					case 10:
					case 11:
					case 12:
					case 13:
					case 14:
						this.ixp();
						continue;
					}
				}
			}
			this.ixq();
		}
	}

	private ans canvas;

	private xi layout;

	private xh parser;

	private bkb resources;
}

/// <summary>
/// Opens the archive from the stream once and walks its entries with a non-generic enumerator.
/// Advance must return true before any read, because every read uses the current entry.
/// </summary>
internal class ArchiveEntryReader
{
	public ArchiveEntryReader(Stream A_0)
	{
		this.archive = sprẶ.ᜂ(A_0);
		this.entries = ((IEnumerable)this.archive).GetEnumerator();
	}

	private sprᰁ CurrentEntry()
	{
		return (sprᰁ)this.entries.Current;
	}

	public bool Advance()
	{
		return this.entries.MoveNext();
	}

	/// <summary>
	/// Rewinds to position 0 so the caller reads the entry data from its start.
	/// </summary>
	public MemoryStream ToMemoryStream()
	{
		MemoryStream memoryStream = new MemoryStream();
		this.WriteTo(memoryStream);
		memoryStream.Position = 0L;
		return memoryStream;
	}

	public void WriteTo(Stream A_0)
	{
		this.CurrentEntry().ᜊ(A_0);
	}

	public string ReadText()
	{
		return this.CurrentEntry().twm();
	}

	private readonly IEnumerator entries;

	private readonly sprẶ archive;
}

internal class OpacityProperty : CssProperty2<gz>
{
	internal OpacityProperty(CssTerm A_0, IList<CssTerm> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Opacity, A_0, A_1)
	{
	}

	internal OpacityProperty(gz A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Opacity, A_0)
	{
	}

	private OpacityProperty()
	{
	}

	/// <summary>
	/// The current term must be a Number token and must pass LengthParser(true); otherwise
	/// CssParseException is thrown with that term.
	/// </summary>
	internal override gz ParseValue(IList<CssTerm> A_0)
	{
		CssValueParser parser = new CssValueParser(this.ᜊ(), A_0);
		parser.ᜀ();
		((CssDeclarationSetter)this).ᜀ(parser.ᜁ());
		if (parser.ᜂ().ᜅ() != LanvoDex.General.Paper.Css.Parser.TokenType.Number)
		{
			throw new CssParseException(parser.ᜂ());
		}
		FormatCulture value;
		if (!new LengthParser(true).ᜀ(parser.ᜂ(), out value))
		{
			throw new CssParseException(parser.ᜂ());
		}
		// Clamps to the range [0, 1]: 1.5 becomes 1 and -0.2 becomes 0, both rebuilt as unit
		// Number. An in-range value such as 0.4 keeps the value and unit it was parsed with.
		if (value.ᜇ() < 0f)
		{
			value = new FormatCulture(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number);
		}
		else if (value.ᜇ() > 1f)
		{
			value = new FormatCulture(1f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number);
		}
		return new gz(parser.ᜂ(), value);
	}

	protected override CssProperty2<gz> CreateEmpty()
	{
		return new OpacityProperty();
	}

	/// <summary>
	/// The default is full opacity, 1 as a plain number.
	/// </summary>
	public static OpacityProperty CreateDefault()
	{
		return new OpacityProperty(new gz(CssTerm.ᜀ(), new FormatCulture(1f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
	}
}

internal class MarqueeStyleProperty : sprᾱ<LanvoDex.General.Paper.Css.Model.MarqueeStyle>
{
	internal MarqueeStyleProperty(CssTerm A_0, IList<CssTerm> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeStyle, A_0, A_1)
	{
	}

	internal MarqueeStyleProperty(LanvoDex.General.Paper.Css.Model.MarqueeStyle A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeStyle, A_0)
	{
	}

	private MarqueeStyleProperty()
	{
	}

	protected override CssProperty2<sprⴗ<LanvoDex.General.Paper.Css.Model.MarqueeStyle>> CreateEmpty()
	{
		return new MarqueeStyleProperty();
	}

	/// <summary>
	/// The default style is Scroll; parsing comes from the base type.
	/// </summary>
	public static MarqueeStyleProperty CreateDefault()
	{
		return new MarqueeStyleProperty(LanvoDex.General.Paper.Css.Model.MarqueeStyle.Scroll);
	}
}

internal class NonNegativeValue : NumericCssValue, IRangeValidator
{
	/// <summary>
	/// Rejects negative numbers. The exception names A_1, the second term, not A_0.
	/// </summary>
	public NonNegativeValue(CssTerm A_0, CssTerm A_1) : base(A_0, A_1)
	{
		if (this.Number() < 0)
		{
			throw new CssParseException(A_1);
		}
	}

	/// <summary>
	/// True when A_0's value is at most this number, so equality counts as within the limit.
	/// </summary>
	public override bool IsWithinLimit(apf A_0)
	{
		return A_0.ᜄ().ᜂ() <= this.Number();
	}

	/// <summary>
	/// The explicit interface member forwards to ᜈ reached through the hp cast.
	/// </summary>
	bool IRangeValidator.ᜈ(apf A_0)
	{
		return ((hp)this).ᜈ(A_0);
	}
}
