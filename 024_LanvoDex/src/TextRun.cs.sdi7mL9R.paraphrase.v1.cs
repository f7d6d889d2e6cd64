internal partial class TextRun : ElementBase
{
	internal TextRun(Document4 A_0, string A_1, System.Drawing.FontStyle A_2)
		: base(A_0, A_1, A_2, false)
	{
		// There is one flag per char code from 0 through 256, and ashd starts at 256 so the first
		// marked char becomes the new minimum.
		ashc = new bool[257];
		ashd = 'Ā';
		ashf = new StyleWriter(A_0, this);
	}

	/// <summary>
	/// Precondition: every char must be at most U+0100, which IsLatin1 checks, or the index into
	/// ashc throws. Marks each char and widens the ashd..ashe range.
	/// </summary>
	internal void MarkCharacters(string A_0)
	{
		for (int num = 0; num < A_0.Length; num++)
		{
			char text = A_0[num];
			ashc[text] = true;
			if (text < ashd)
			{
				ashd = text;
			}
			if (text > ashe)
			{
				ashe = text;
			}
		}
	}

	public override void Render(ContentWriter A_0)
	{
		// WriteDictionary creates ashg, so it has to run before ashg.Render.
		WriteDictionary(A_0);
		ashg.Render(A_0);
		ashf.Render(A_0);
	}

	private void WriteDictionary(ContentWriter A_0)
	{
		int num = 5;
		A_0.akbd(this);
		A_0.acsr();
		A_0.acsn(spr5768.getNativeString(num), spr5768.getNativeString(num));
		A_0.acsn(spr5768.getNativeString(num), spr5768.getNativeString(num));
		A_0.acsn(spr5768.getNativeString(num), string.Format(spr5768.getNativeString(num), nvr));
		A_0.acsm(spr5768.getNativeString(num), (int)ashd);
		A_0.acsm(spr5768.getNativeString(num), (int)ashe);
		// ashg is rebuilt on every call from the current marked range.
		ashg = new LinkWriter(ntb, EncodeRange());
		A_0.acsn(spr5768.getNativeString(num), ashg.ntf());
		A_0.acsn(spr5768.getNativeString(num), ashf.ntf());
		A_0.acsn(spr5768.getNativeString(num), spr5768.getNativeString(num));
		A_0.acss();
		A_0.akbe();
	}

	protected override void ApplyFontStyle()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(GetBaseName());
		int num = 13;
		// Bold-and-italic is tested first, because the single-flag checks below would also match
		// it.
		if ((nvp & (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic)) == (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))
		{
			stringBuilder.Append(spr5768.getNativeString(num));
		}
		else if ((nvp & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
		{
			stringBuilder.Append(spr5768.getNativeString(num));
		}
		else if ((nvp & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
		{
			stringBuilder.Append(spr5768.getNativeString(num));
		}
		nvr = stringBuilder.ToString();
	}

	internal override string EncodeRange()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		int num = 17;
		stringBuilder.Append(spr5768.getNativeString(num));
		// One entry is written per code from ashd to ashe. Marked chars get their glyph's value
		// and unmarked ones get a filler, with a separator between entries but not after the last.
		for (char ch = ashd; ch <= ashe; ch++)
		{
			if (ashc[ch])
			{
				Glyph glyph = nvq.wef().wcn(ch);
				stringBuilder.Append(__n4523540f1504cd17100c4835(glyph.agyh()));
			}
			else
			{
				stringBuilder.Append(spr5768.getNativeString(num));
			}
			if (ch < ashe)
			{
				stringBuilder.Append(spr5768.getNativeString(num));
			}
		}
		stringBuilder.Append(spr5768.getNativeString(num));
		return stringBuilder.ToString();
	}

	private string GetBaseName()
	{
		int arg = 19;
		string text = nvq.wed();
		// When wed() yields null, the name is derived from wea() with one substring replaced.
		if (text == null)
		{
			string nativeString = spr5768.getNativeString(arg);
			string newValue = spr5768.getNativeString(arg);
			text = nvq.wea().Replace(nativeString, newValue);
		}
		return text;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsDirect()
	{
		return false;
	}

	internal static bool IsLatin1(string A_0)
	{
		// An empty string returns true. Any char above U+0100 returns false, and U+0100 itself
		// passes.
		for (int index = 0; index < A_0.Length; index++)
		{
			if (A_0[index] > '\u0100')
			{
				return false;
			}
		}
		return true;
	}
}
