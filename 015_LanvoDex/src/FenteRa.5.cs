/*
 * Holds small support types for the renderer: a typed list of layer options, an element that
 * forwards moves to its render source, a glyph record that maps one glyph name to its code in four
 * encodings, and a parser for JBIG2 header flag bits. Glyph records resolve their Unicode values
 * on demand through GlyphList from the stored name, so the name must be set before any code check.
 * The header flags unpack one integer into keyed bit fields held by the base class.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.JBIG2;

internal class ItemList : IEnumerable
{
	private ArrayList items = new ArrayList();

	public ILayerOptions Last()
	{
		// On an empty list this passes -1, which the indexer turns into null rather than an
		// out-of-range error.
		return this[Count - 1];
	}

	public void Add(ILayerOptions item)
	{
		items.Add(item);
	}

	public void RemoveAll(ILayerOptions item)
	{
		// Only the first matching occurrence is removed, and an absent item is ignored.
		if (items.Contains(item))
		{
			items.Remove(item);
		}
	}

	public void RemoveAt(int index)
	{
		// An index at or past Count is ignored instead of throwing.
		if (Count > index)
		{
			items.RemoveAt(index);
		}
	}

	public void Clear()
	{
		items.Clear();
	}

	public ILayerOptions this[int index]
	{
		get
		{
			// Returns null for any index while empty; once items exist, an out-of-range index
			// throws from ArrayList.
			if (Count <= 0)
			{
				return null;
			}
			return (ILayerOptions)items[index];
		}
	}

	public IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}

	public int Count
	{
		get
		{
			return items.Count;
		}
	}
}

internal class BoxedElement : ElementBase
{
	private RenderSource source;

	private float x;

	private float y;

	private float width;

	private float height;

	public BoxedElement(RenderSource source)
	{
		this.source = source;
	}

	public void SetBounds(int x, int y, int width, int height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}

	public void MoveTo(int x, int y, int z)
	{
		source.MoveTo(x, y);
	}
}

internal class GlyphEncodingEntry
{
	private string name;

	private int standardCode;

	private int macCode;

	private int winCode;

	private int pdfCode;

	public GlyphEncodingEntry(string name, int standardCode, int macCode, int winCode, int pdfCode)
	{
		int num = 15;
		// Name is set first because Unicode looks it up through GlyphList; a name whose first
		// Unicode value is zero is rejected.
		Name = name;
		if (Unicode == 0)
		{
			throw new ArgumentException(PdfNamedAction.b("", num));
		}
		StandardCode = standardCode;
		MacCode = macCode;
		WinCode = winCode;
		PdfCode = pdfCode;
	}

	public GlyphEncodingEntry(string line)
	{
		string[] array = line.Split(' ');
		int num = 17;
		// Expects at least five space-separated fields: the name, then the standard, Mac, Windows
		// and PDF codes; for example, "A 65 65 65 65" sets all four codes to 65.
		if (array.Length < 5)
		{
			throw new ArgumentException(PdfNamedAction.b("", num));
		}
		Name = array[0];
		if (Unicode == 0)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("", num), Name));
		}
		// A field equal to the marker string is skipped and leaves that code at zero; any other
		// field goes through int.Parse, which throws on non-numeric text.
		if (array[1] != PdfNamedAction.b("", num))
		{
			StandardCode = int.Parse(array[1]);
		}
		if (array[2] != PdfNamedAction.b("", num))
		{
			MacCode = int.Parse(array[2]);
		}
		if (array[3] != PdfNamedAction.b("", num))
		{
			WinCode = int.Parse(array[3]);
		}
		if (array[4] != PdfNamedAction.b("", num))
		{
			PdfCode = int.Parse(array[4]);
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
		private set
		{
			name = value;
		}
	}

	public int StandardCode
	{
		get
		{
			return standardCode;
		}
		private set
		{
			standardCode = value;
		}
	}

	public int MacCode
	{
		get
		{
			return macCode;
		}
		private set
		{
			macCode = value;
		}
	}

	public int WinCode
	{
		get
		{
			return winCode;
		}
		private set
		{
			winCode = value;
		}
	}

	public int PdfCode
	{
		get
		{
			return pdfCode;
		}
		private set
		{
			pdfCode = value;
		}
	}

	public bool HasUnicode
	{
		get
		{
			return UnicodeValues.Length > 0;
		}
	}

	public int Unicode
	{
		get
		{
			return UnicodeValues[0];
		}
	}

	public int[] UnicodeValues
	{
		get
		{
			// Each access calls GlyphList again, because nothing is cached.
			return GlyphList.ToUnicode(Name);
		}
	}
}

internal class Jbig2HeaderFlags : JBIG2BaseFlags
{
	public const string HdMmrFlag = "HD_MMR";

	public const string HdTemplateFlag = "HD_TEMPLATE";

	public override void setFlags(int A_0)
	{
		int num = 10;
		flagsAsInt = A_0;
		// Bit 0 becomes a one-bit flag; for example, A_0 = 5 (binary 101) gives 1 here and (5 >>
		// 1) & 3 = 2 for the two-bit field below.
		flags.Add(PdfNamedAction.b("", num), 1 & A_0);
		flags.Add(PdfNamedAction.b("", num), (A_0 >> 1) & 3);
	}
}
