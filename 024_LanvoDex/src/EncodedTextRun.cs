/*
 * Wraps a run of text whose characters are stored as fixed-width big-endian codes in a byte array,
 * and turns each position into per-character measurements. Characters() returns a
 * CharacterSequence whose CharacterEnumerator calls GetGlyph for index 0, 1, 2 and onward.
 * GetGlyph builds the code, looks up its Box in the character map and, when metrics apply, scales
 * the width and offset. TotalWidth and TotalAdvance each walk that enumeration, and Layout builds
 * a second layer from the same inputs on first use and caches it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.General.Render.ViewLayer.Entities;

internal partial class EncodedTextRun : ITextLayer
{
	/// <summary>
	/// Only the resource and the byte array are checked for null; the other arguments are stored as
	/// given, and the metrics are cloned from the resource here.
	/// </summary>
	public EncodedTextRun(FontResource2 resource, string value, Identity[] descriptors, byte[] bytes, int charSize, double fontSize, Hashtable glyphMap, double charSpacing, FontFlags fontFlags, double wordSpace, ColorValue5 textColor, bool isSpaced, bool useMetrics, IFont sourceFont, FontCache2 cache)
	{
		if (resource == null)
		{
			throw new ArgumentNullException("pdfDocument");
		}
		if (bytes == null)
		{
			throw new ArgumentNullException("graphicsFont");
		}
		fontResource = resource;
		metrics = (FontMetrics)resource.__n39fa9ec190eee7b6f4dff110().Clone();
		resourceColor = resource.__nd029fa3a95e174a19934857f().__n9f14025af0065b30e47e23eb();
		color = textColor;
		size = fontSize;
		flags = fontFlags;
		charMap = glyphMap;
		spacing = charSpacing;
		text = value;
		encodedBytes = bytes;
		bytesPerChar = charSize;
		descriptorList = descriptors;
		wordSpacing = wordSpace;
		spaced = isSpaced;
		applyMetrics = useMetrics;
		font = sourceFont;
		anen = cache;
	}

	internal class CharacterSequence : ICharacterSource
	{
		private ITextLayer run;

		public CharacterSequence(ITextLayer owner)
		{
			run = owner;
		}

		/// <summary>
		/// Each call returns a new enumerator that starts at index 0, so the same sequence can be
		/// walked more than once.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return new CharacterEnumerator(run);
		}
	}

	internal struct CharacterInfo : ICharacterInfo
	{
		private char character;

		private Identity descriptor;

		private Box bounds;

		private double offset;

		private double advance;

		private int position;

		private int code;

		public CharacterInfo(int charPosition, int charCode, char value, Identity charDescriptor, Box charBounds, double charOffset, double charAdvance)
		{
			character = value;
			descriptor = charDescriptor;
			bounds = charBounds;
			offset = charOffset;
			position = charPosition;
			code = charCode;
			advance = charAdvance;
		}

		public int Position()
		{
			return position;
		}

		public char Character()
		{
			return character;
		}

		public int CharCode()
		{
			return code;
		}

		public Identity Descriptor()
		{
			return descriptor;
		}

		public Box Bounds()
		{
			return bounds;
		}

		public double Offset()
		{
			return offset;
		}

		public double Advance()
		{
			return advance;
		}
	}

	internal class CharacterEnumerator : IEnumerator
	{
		private ITextLayer run;

		private int index;

		private ICharacterInfo current;

		object IEnumerator.Current => current;

		public CharacterEnumerator(ITextLayer owner)
		{
			run = owner;
		}

		/// <summary>
		/// The end test compares index times BytesPerChar with the length of the run's ToString
		/// text; current holds the GetGlyph result for the index before it is incremented, and it
		/// is null until the first successful call.
		/// </summary>
		public bool MoveNext()
		{
			if (index * run.BytesPerChar() >= run.ToString().Length)
			{
				return false;
			}
			current = run.GetGlyph(index);
			index++;
			return true;
		}

		public void Reset()
		{
			index = 0;
		}
	}

	private readonly FontResource2 fontResource;

	private readonly string text;

	private readonly byte[] encodedBytes;

	private readonly Hashtable charMap;

	private readonly double spacing;

	private readonly double size;

	private readonly FontFlags flags;

	private int bytesPerChar;

	private Identity[] descriptorList;

	private bool spaced;

	private bool applyMetrics;

	private double wordSpacing;

	private readonly FontMetrics metrics;

	private ColorValue5 resourceColor;

	private ColorValue5 color;

	private ITextLayer layout;

	private IFont font;

	public FontCache2 RenderOptions()
	{
		return anen;
	}

	/// <summary>
	/// On the first call this builds the layer from the same inputs, passing true for the metrics
	/// flag whatever applyMetrics holds; later calls return the cached instance.
	/// </summary>
	public ITextLayer Layout()
	{
		if (layout == null)
		{
			layout = LayerFactory.CreateFontLayer(fontResource, font, text, descriptorList, encodedBytes, bytesPerChar, size, charMap, flags, spacing, wordSpacing, spaced, true, anen);
		}
		return layout;
	}

	public string Text()
	{
		return text;
	}

	public byte[] EncodedBytes()
	{
		return encodedBytes;
	}

	public Identity[] CharDescriptors()
	{
		return descriptorList;
	}

	public int BytesPerChar()
	{
		return bytesPerChar;
	}

	public IFont Context()
	{
		return font;
	}

	public double BaseWidth()
	{
		return metrics.__n785f3ec7eb32f30b90cd0fcf();
	}

	public bool IsSpaced()
	{
		return spaced;
	}

	public Hashtable CharMap()
	{
		return charMap;
	}

	/// <summary>
	/// Sums each character's Box.arle and adds, after each character, its Offset, plus its Advance
	/// when its code is 32. For two non-space characters with arle 5 and 3 and offset 1 each, the
	/// loop gives 6, the tail adds 4, and the total is 10.
	/// </summary>
	public double TotalWidth()
	{
		double num = 0.0;
		double num2 = 0.0;
		ICharacterInfo previous = null;
		foreach (ICharacterInfo item in Characters())
		{
			// The previous character's spacing is added only while the running width is positive,
			// so a character that leaves it at zero or below contributes no offset.
			if (num2 > 0.0)
			{
				if (previous.CharCode() == 32)
				{
					num2 += previous.Advance() + previous.Offset();
				}
				else
				{
					num2 += previous.Offset();
				}
				num += num2;
				num2 = 0.0;
			}
			num2 += item.Bounds().arle;
			previous = item;
		}
		if (previous != null)
		{
			if (previous.CharCode() == 32)
			{
				num2 += previous.Advance();
				num2 += previous.Offset();
			}
			else
			{
				num2 += previous.Offset();
			}
			num += num2;
		}
		return num;
	}

	public double TotalAdvance()
	{
		double result = 0.0;
		foreach (ICharacterInfo item in Characters())
		{
			result += item.Bounds().arlf;
		}
		return result;
	}

	public FontFlags FontFlags()
	{
		return flags;
	}

	public ColorValue5 SourceFont()
	{
		return metrics.__n59e19706d51d39f66711c265();
	}

	public ColorValue5 FallbackFont()
	{
		return metrics.__n35135aaa6cc23891b40cb3f3();
	}

	/// <summary>
	/// With metrics applied, the metric offset is added and the result is scaled as a percentage:
	/// spacing 0, offset 2 and scale 100 give 2.
	/// </summary>
	public double ComputedSpacing()
	{
		if (!applyMetrics)
		{
			return spacing;
		}
		double num = spacing;
		num += (double)metrics.__nf5ca38f748a1d6eaf726b8a4();
		num *= (double)metrics.__n6f4b6612125fb3a0daecd279() / 100.0;
		return num;
	}

	public double ComputedWordSpace()
	{
		if (!applyMetrics)
		{
			return wordSpacing;
		}
		double num = wordSpacing;
		// Word spacing is read in thousandths of the BaseWidth value and then scaled as a
		// percentage: 250 with base 12 gives 3, and scale 50 makes it 1.5.
		num = num / 1000.0 * metrics.__n785f3ec7eb32f30b90cd0fcf();
		num *= (double)metrics.__n6f4b6612125fb3a0daecd279() / 100.0;
		return num;
	}

	public ICharacterSource Characters()
	{
		return new CharacterSequence(this);
	}

	/// <summary>
	/// Builds the code big-endian from BytesPerChar bytes starting at index times BytesPerChar, so
	/// the bytes 0x00 0x41 at two bytes per character give 65. Past the end of the array the code
	/// stays 0.
	/// </summary>
	public ICharacterInfo GetGlyph(int index)
	{
		int num = 0;
		if (index * BytesPerChar() < EncodedBytes().Length)
		{
			for (int i = 0; i < BytesPerChar(); i++)
			{
				num <<= 8;
				num |= EncodedBytes()[i + index * BytesPerChar()];
			}
		}
		Box box = Box.arld;
		double num2 = metrics.__nf5ca38f748a1d6eaf726b8a4();
		double num3 = metrics.__n5f9c4ab08cac7457e9111a30();
		// The code is looked up as a boxed int, so map keys of another numeric type would not
		// match. A box that is found keeps its first three values and has num3 subtracted from the
		// fourth.
		if (CharMap().Contains(num))
		{
			box = (Box)CharMap()[num];
			box = new Box(box.arle, box.arlf, box.arlg, box.arlh - num3);
		}
		if (applyMetrics)
		{
			num2 = metrics.__nf5ca38f748a1d6eaf726b8a4();
			// A single-byte space also gets the metric used as Advance added to its offset; after
			// that, the width and offset are scaled by the percentage metric.
			if (Text()[index] == ' ' && BytesPerChar() == 1)
			{
				num2 += metrics.__n670671cd97404156226e5079();
			}
			box.arle *= (double)metrics.__n6f4b6612125fb3a0daecd279() / 100.0;
			num2 *= (double)metrics.__n6f4b6612125fb3a0daecd279() / 100.0;
		}
		// The advance is passed unscaled, and both the text and the descriptor array need an entry
		// at index, or this throws.
		return new CharacterInfo(index, num, Text()[index], CharDescriptors()[index], box, num2, metrics.__n670671cd97404156226e5079());
	}

	public override string ToString()
	{
		return Text();
	}
}
