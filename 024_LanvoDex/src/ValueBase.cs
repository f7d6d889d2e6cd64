using System;
using System.Collections;
using System.IO;
using System.Text;

/// <summary>
/// Abstract base for the values that Parse builds; a subclass supplies Write, and both ToBytes and
/// WriteTo send their output through it.
/// </summary>
internal abstract class ValueBase
{
	public abstract void Write(ByteWriter A_0);

	protected readonly ValueHandle Tag;

	protected readonly PdfArray2 Origin;

	protected readonly TokenReader Head;

	protected readonly PdfArray2 Rest;

	protected readonly PdfName2 NameToken;

	/// <summary>
	/// A single shared one-byte array that LoadItems puts into every rejected slot, so all such
	/// slots hold the same array instance.
	/// </summary>
	private static readonly byte[] PlaceholderItem = new byte[]
	{
		14
	};

	/// <summary>
	/// Items and Payload are not readonly because LoadItems replaces Items and SetEncodedName
	/// replaces Payload after construction.
	/// </summary>
	protected PdfArray2 Items;

	protected PdfArray2 Payload;

	/// <summary>
	/// The parameter names do not match the fields: filter goes to Payload, info to NameToken,
	/// source to Rest, parameters to Origin, result to Items, and unknownFilterName to Tag.
	/// </summary>
	protected ValueBase(TokenReader document, PdfArray2 filter, PdfName2 info,
		PdfArray2 source, PdfArray2 parameters, PdfArray2 result, ValueHandle unknownFilterName)
	{
		Head = document;
		Payload = filter;
		NameToken = info;
		Rest = source;
		Origin = parameters;
		Items = result;
		Tag = unknownFilterName;
	}

	/// <summary>
	/// Reads every section from one Lexer in a fixed sequence: head, header, entry, rest and
	/// origin, then the items and the optional handle at positions given by the dictionary.
	/// </summary>
	public static ValueBase Parse(ByteReader2 reader)
	{
		Lexer extractor = new Lexer(reader);
		TokenReader head = TokenReader.aemg(extractor);
		PdfArray2 header = extractor.aeme();
		// The header and the entry must each give exactly 1 from adbi, or Parse throws
		// InvalidOperationException before anything is built.
		if (header.adbi() != 1)
		{
			throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
		PdfArray2 entry = extractor.aeme();
		if (entry.adbi() != 1)
		{
			throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
		PdfName2 dictionary = NumberValue.yjn(entry.adbh(0));
		PdfArray2 rest = extractor.aeme();
		PdfArray2 origin = extractor.aeme();
		// A zero airi value is rejected here, before it is passed to aema to position the lexer
		// for reading items.
		if (dictionary.airi() == 0)
		{
			throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
		extractor.aema(dictionary.airi());
		PdfArray2 items = extractor.aeme();
		// e_filter is read for every input, but only the StreamValue2 branch receives it.
		ResolvedValue e_filter = ResolvedValue.__n4e07408562bedb8b60ce05c1(extractor, dictionary.airf());
		ValueHandle handle = null;
		// handle stays null when airg is zero; otherwise the lexer is moved there and the handle
		// is read using the items' adbi value.
		if (dictionary.airg() != 0)
		{
			extractor.aema(dictionary.airg());
			handle = ValueHandle.llw(extractor, items.adbi());
		}
		// When airn is true the result is a DictionaryValue, which gets no e_filter.
		if (dictionary.airn())
		{
			return new DictionaryValue(extractor, head, header, dictionary, rest, origin, items, handle);
		}
		return new StreamValue2(extractor, head, header, dictionary, rest, origin, items, handle, e_filter);
	}

	/// <summary>
	/// Discards the old Payload and replaces it with a one-element array that holds the encoded
	/// bytes.
	/// </summary>
	public void SetEncodedName(string name)
	{
		byte[] encoded = EncodeName(name);
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		arrayList.Add(encoded);
		Payload = new PdfArray2(arrayList);
	}

	/// <summary>
	/// Maps each character to one byte: regular characters are kept and all others become 95 ('_'),
	/// so "a b" gives "a_b".
	/// </summary>
	private static byte[] EncodeName(string name)
	{
		ByteBuffer buffer = new ByteBuffer();
		int count = 0;
		foreach (int c in new CharEnumerable(name))
		{
			if (IsRegularChar(c))
			{
				buffer.ahfw((byte)c);
			}
			else
			{
				buffer.ahfw((byte)95);
			}
			// The check runs after the append and count is tested before it increments, so the
			// loop stops after the 128th character and the result has at most 128 bytes.
			if (count++ >= 127)
			{
				break;
			}
		}
		return buffer.ahga();
	}

	/// <summary>
	/// Accepts only printable ASCII from 33 to 126, minus the ten delimiters [ ] ( ) { } &lt; &gt;
	/// / %, so spaces and non-ASCII characters are rejected.
	/// </summary>
	private static bool IsRegularChar(int c)
	{
		if (c < 33 || c > 126)
		{
			return false;
		}
		switch (c)
		{
			case 91:
			case 93:
			case 40:
			case 41:
			case 123:
			case 125:
			case 60:
			case 62:
			case 47:
			case 37:
				return false;
		}
		return true;
	}

	#region Implementation
	/// <summary>
	/// Rebuilds Items at the same length, keeping item i only where table.albo(i) is true and
	/// putting PlaceholderItem in the other slots.
	/// </summary>
	public virtual void LoadItems(IndexTable table)
	{
		System.Collections.ArrayList list = new System.Collections.ArrayList();
		for (int i = 0; i < Items.adbi(); i++)
		{
			// The object cast gives both branches of the conditional the same type.
			list.Add(table.albo(i) ? (object)Items.adbh(i) : PlaceholderItem);
		}
		Items = new PdfArray2(list);
	}
	#endregion

	public byte[] ToBytes()
	{
		using (MemoryStream stream = new MemoryStream())
		{
			WriteTo(stream);
			// ToArray is read inside the using block, before the stream is disposed.
			return stream.ToArray();
		}
	}

	public void WriteTo(Stream stream)
	{
		// Each call wraps the caller's stream in a new ByteWriter, and the stream is not closed
		// here.
		ByteWriter writer = new ByteWriter(stream);
		Write(writer);
	}

	/// <summary>
	/// Wraps NameToken.airs() in a one-element array and hands the visitor to that array.
	/// </summary>
	protected void AppendToken(ValueVisitor visitor)
	{
		System.Collections.ArrayList list = new System.Collections.ArrayList();
		list.Add(NameToken.airs());
		PdfArray2 arr = new PdfArray2(list);
		arr.adbi(visitor);
	}
}

internal class XmlNodeWrapper
{
	private DocumentNode2 wrappedNode;

	internal XmlNodeWrapper(DocumentNode2 node)
	{
		wrappedNode = node;
	}

	#region HelpMethods
	/// <summary>
	/// Returns the same string for elements and attributes, and null for any other node type.
	/// </summary>
	public string Prefix()
	{
		if (wrappedNode.GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.Element)
			return LanvoDex.Actions.PdfNamedAction.b("", 15);
		else if (wrappedNode.GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.Attribute)
			return LanvoDex.Actions.PdfNamedAction.b("", 15);
		else
			return null;
	}

	public string LocalName()
	{
		// For elements and attributes this returns the node's GetNamespaceUri value, and otherwise
		// null.
		if (wrappedNode.GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.Element ||
		   wrappedNode.GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.Attribute)
			return wrappedNode.GetNamespaceUri();
		else
			return null;
	}
	#endregion
}

internal class ElementMatcher : ActionFilter
{
	public ElementMatcher(CssTerm term) : base(term)
	{
	}

	/// <summary>
	/// There are three outcomes: false when the node value fails the CssCompat check, true when iwm
	/// is false, and otherwise the result of the second ActionName check.
	/// </summary>
	internal override bool Matches(ActionContext2 context)
	{
		ElementNode element = context.aiwp();
		if (!CssCompat.ge.gf.aato(element.GetNodeValue()))
		{
			return false;
		}
		if (!ActionName.iwm(element, LanvoDex.Actions.PdfNamedAction.b("", 9)))
		{
			return true;
		}
		return ActionName.__n7902699be42c8a8e46fbbb45(element, LanvoDex.Actions.PdfNamedAction.b("", 9), LanvoDex.Actions.PdfNamedAction.b("", 9));
	}
}

internal class SelectorList : CssValue
{
	private bool isUniversal;
	private System.Collections.Generic.IList<SelectorPart> parts;

	/// <summary>
	/// terms must be non-empty because terms[0] goes to the base. An identifier followed by an
	/// integer becomes an indexed part, so the terms a, 2, b give (a,2) and (b). An integer with no
	/// pending identifier throws, and other token types are skipped.
	/// </summary>
	internal SelectorList(System.Collections.Generic.IList<CssTerm> terms) : base(terms[0])
	{
		isUniversal = false;
		parts = new System.Collections.Generic.List<SelectorPart>();
		CssTerm pending = null;
		foreach (CssTerm term in terms)
		{
			if (term.ykk() == LanvoDex.General.Paper.Css.Parser.TokenType.Ident)
			{
				if (pending != null)
				{
					parts.Add(new SelectorPart(pending.ykh()));
				}
				pending = term;
			}
			else if (term.ykk() == LanvoDex.General.Paper.Css.Parser.TokenType.Integer)
			{
				if (pending == null)
				{
					throw new CssParseException(term);
				}
				CssLength length;
				new CssLengthParser(true).__n5feceb66ffc86f38d952786c(term, out length);
				// The value from jki is truncated to int by the cast.
				parts.Add(new SelectorPart(pending.ykh(), (int)length.jki()));
				pending = null;
			}
		}
		// Adds a trailing identifier that had no integer after it as a part without an index.
		if (pending != null)
		{
			parts.Add(new SelectorPart(pending.ykh()));
		}
	}

	/// <summary>
	/// The universal form leaves parts null, so callers should check IsUniversal before calling
	/// Parts.
	/// </summary>
	internal SelectorList() : base(CssTerm.ykm())
	{
		isUniversal = true;
	}

	#region HelpMethods
	public bool IsUniversal()
	{
		return isUniversal;
	}

	public System.Collections.Generic.IList<SelectorPart> Parts()
	{
		return parts;
	}

	protected override string ToString()
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		if (IsUniversal())
		{
			builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
		else
		{
			for (int i = 0; i < parts.Count; i++)
			{
				SelectorPart part = parts[i];
				if (part.HasIndex())
				{
					builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 8), part.Name(), part.Index());
				}
				else
				{
					builder.Append(part.Name());
				}
				// A separator goes between parts but not after the last one.
				if (i != parts.Count - 1)
				{
					builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 8));
				}
			}
		}
		return builder.ToString();
	}

	public static SelectorList CreateUniversal()
	{
		return new SelectorList();
	}
	#endregion

	/// <summary>
	/// index is meaningful only when hasIndex is true; the name-only constructor leaves it at 0.
	/// </summary>
	internal class SelectorPart
	{
		private readonly string name;
		private readonly int index;
		private readonly bool hasIndex;

		public SelectorPart(string name, int index)
		{
			this.name = name;
			this.index = index;
			hasIndex = true;
		}

		public SelectorPart(string name)
		{
			this.name = name;
			hasIndex = false;
		}

		#region HelpMethod
		public string Name()
		{
			return name;
		}

		public int Index()
		{
			return index;
		}

		public bool HasIndex()
		{
			return hasIndex;
		}
		#endregion
	}
}

internal class ColorSpec
{
	private System.Drawing.Color color;
	private System.Drawing.Color alternateColor;
	private CssTerm term;
	private bool isDefault;

	public ColorSpec()
	{
		isDefault = true;
	}

	public ColorSpec(System.Drawing.Color color)
	{
		this.color = color;
	}

	public ColorSpec(System.Drawing.Color color, CssTerm term)
	{
		this.color = color;
		this.term = term;
	}

	#region Property
	public bool IsDefault()
	{
		return isDefault;
	}

	internal void SetAlternateColor(System.Drawing.Color value)
	{
		alternateColor = value;
	}

	/// <summary>
	/// Only an instance made with the parameterless constructor is default, and it resolves to
	/// whatever SetAlternateColor last set.
	/// </summary>
	public System.Drawing.Color ResolveColor()
	{
		if (IsDefault())
		{
			return alternateColor;
		}
		return color;
	}

	public override string ToString()
	{
		if (IsDefault())
		{
			return LanvoDex.Actions.PdfNamedAction.b("", 4);
		}
		// A non-default instance returns its CSS term text when it has one, and otherwise
		// Color.ToString.
		if (term == null)
		{
			return color.ToString();
		}
		return term.ykh();
	}
	#endregion
}

internal class UserSource : StyleSource
{
	private string text;

	/// <summary>
	/// The base receives an empty string, and the actual text is kept here and returned by Text.
	/// </summary>
	public UserSource(string text) : base(string.Empty)
	{
		this.text = text;
	}

	#region Indexer
	public override string Text()
	{
		return text;
	}

	public override StyleSource.SourceType Origin()
	{
		return StyleSource.SourceType.User;
	}
	#endregion
}
