/*
 * Holds a font name and four integer metrics, built either from separate values or from one
 * space-separated text line. Both constructors reject a name whose first code from ParseCodes is
 * 0. All setters are private, so the values never change once the object is built.
 */
using LanvoDex.Actions;
using System;

internal class FontDescriptor2
{
	private string name;
	private int flags;
	private int ascent;
	private int descent;
	private int size;
	public FontDescriptor2(string name, int flags, int ascent, int descent, int size)
	{
		SetName(name);
		if (GetFirstCode() == 0)
		{
			throw new ArgumentException(PdfNamedAction.b("m\u0019*Y;\u0012T", 11));
		}
		SetFlags(flags);
		SetAscent(ascent);
		SetDescent(descent);
		SetSize(size);
	}
	public FontDescriptor2(string line)
	{
		// Splitting on single spaces turns doubled spaces into empty fields, which int.Parse
		// rejects; any fields after the fifth are ignored.
		string[] array = line.Split(new char[1] { ' ' });
		if (array.Length < 5)
		{
			throw new ArgumentException(PdfNamedAction.b("", 10));
		}
		SetName(array[0]);
		if (GetFirstCode() == 0)
		{
			throw new ArgumentException(string.Format(PdfNamedAction.b("\u001d$\u0012CaR*SRerW3\u007f{q!M$\u0002D.\u0018%HS", 10), GetName()));
		}
		// A field equal to the fixed placeholder string leaves its value at 0. Otherwise, a line
		// such as "X 32 700 -200 1000" sets flags, ascent, descent and size to 32, 700, -200 and
		// 1000.
		if (array[1] != PdfNamedAction.b("f\"V.SaNr\u0002CaDa\u0017LM`", 10))
		{
			SetFlags(int.Parse(array[1]));
		}
		if (array[2] != PdfNamedAction.b("f\"V.SaNr\u0002CaDa\u0017LM`", 10))
		{
			SetAscent(int.Parse(array[2]));
		}
		if (array[3] != PdfNamedAction.b("f\"V.SaNr\u0002CaDa\u0017LM`", 10))
		{
			SetDescent(int.Parse(array[3]));
		}
		if (array[4] != PdfNamedAction.b("f\"V.SaNr\u0002CaDa\u0017LM`", 10))
		{
			SetSize(int.Parse(array[4]));
		}
	}

	public string GetName()
	{
		return name;
	}
	private void SetName(string value)
	{
		name = value;
	}

	public int GetFlags()
	{
		return flags;
	}
	private void SetFlags(int value)
	{
		flags = value;
	}

	public int GetAscent()
	{
		return ascent;
	}
	private void SetAscent(int value)
	{
		ascent = value;
	}

	public int GetDescentValue()
	{
		return descent;
	}
	private void SetDescent(int value)
	{
		descent = value;
	}

	public int GetSize()
	{
		return size;
	}
	private void SetSize(int value)
	{
		size = value;
	}

	public bool HasCodes()
	{
		return ParseCodes().Length > 0;
	}
	public int GetFirstCode()
	{
		// Reads element 0 without checking HasCodes, so an empty code array throws
		// IndexOutOfRangeException.
		return ParseCodes()[0];
	}
	public int[] ParseCodes()
	{
		// Recomputed from the current name on every call; nothing is cached.
		return CharCodeHelper.__n6b86b273ff34fce19d6b804e(GetName());
	}
}
