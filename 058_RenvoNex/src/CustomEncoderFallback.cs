// plainest working form: the original replacement table is in no folder; the replacements are made at run time from the
// framework's Unicode compatibility decompositions.
using System.Globalization;
using System.Text;

/// <summary>
/// The encoder fallback of the US-ASCII charset (CodePageLookup makes code page 20127 with it) and the replacement text
/// ElementWriter writes for a character it may not write as it stands (yfi: the replacement, or null when there is none and
/// the character stays). No copy holds its table (the twin CodePageInfo names it SubstituteEncoderFallback, declared
/// nowhere). A character's replacement is its compatibility decomposition without the combining marks when that is plain
/// ASCII ("é" -> "e", no-break space -> " ", "½" -> "1/2", "ﬁ" -> "fi"); otherwise there is none, and the encoder
/// writes '?'.
/// </summary>
internal sealed class CustomEncoderFallback : EncoderFallback
{
	private const int MaxReplacement = 18;

	public override int MaxCharCount
	{
		get { return MaxReplacement; }
	}

	public override EncoderFallbackBuffer CreateFallbackBuffer()
	{
		return new Buffer();
	}

	public override bool Equals(object value)
	{
		return value is CustomEncoderFallback;
	}

	public override int GetHashCode()
	{
		return 20127;
	}

	/// <summary>The ASCII replacement of the character, or null when it has none.</summary>
	internal static string yfi(char ch)
	{
		if (ch < 0x80 || char.IsSurrogate(ch))
		{
			return null;
		}
		string decomposed = ch.ToString().Normalize(NormalizationForm.FormKD);
		StringBuilder ascii = new StringBuilder(decomposed.Length);
		foreach (char c in decomposed)
		{
			if (CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.NonSpacingMark)
			{
				continue;
			}
			if (c >= 0x80)
			{
				return null;
			}
			ascii.Append(c);
		}
		if (ascii.Length == 0 || ascii.Length > MaxReplacement)
		{
			return null;
		}
		return ascii.ToString();
	}

	private sealed class Buffer : EncoderFallbackBuffer
	{
		private string replacement = string.Empty;
		private int position;

		public override int Remaining
		{
			get { return replacement.Length - position; }
		}

		public override bool Fallback(char charUnknown, int index)
		{
			replacement = yfi(charUnknown) ?? "?";
			position = 0;
			return true;
		}

		public override bool Fallback(char charUnknownHigh, char charUnknownLow, int index)
		{
			replacement = "?";
			position = 0;
			return true;
		}

		public override char GetNextChar()
		{
			if (position < replacement.Length)
			{
				return replacement[position++];
			}
			return '\0';
		}

		public override bool MovePrevious()
		{
			if (position > 0)
			{
				position--;
				return true;
			}
			return false;
		}

		public override void Reset()
		{
			replacement = string.Empty;
			position = 0;
		}
	}
}
