/*
 * Writes the document's default character settings, then a set of fallback style blocks, each
 * written only when its matching styles are absent from adit.Styles. ApplyDocumentDefaults drives
 * the sequence. It either hands off to WriteCharacterFormat or writes fonts and sizes from adit's
 * standard values, then calls the latent-style writer and the guarded block writers.
 * WriteCharacterFonts writes one font element from a CharacterFormat and records each explicit
 * font name in the admh() collection through RegisterFontName. Elements opened with vcr or vco are
 * each closed by a later parameterless vcq, so these calls must stay balanced and in nesting
 * order.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// The opens of 0623 and 0624 here are closed near the end of the method, before the latent
	/// styles and fallback blocks are written.
	/// </summary>
	private void ApplyDocumentDefaults()
	{
		this.writer.vcr("0623", this.namespaceMap["0623"]);
		this.writer.vcr("0624", this.namespaceMap["0624"]);
		// When a default character format exists, it is written whole and the whole standard-font
		// and size branch is skipped.
		if (this.adit.DefCharFormat != null)
		{
			this.WriteCharacterFormat(this.adit.DefCharFormat);
		}
		else
		{
			this.writer.vcr("0625", this.namespaceMap["0625"]);
			// The font wrapper opens only if at least one of the four standard font names is
			// non-empty, so no empty wrapper is written; inside it, each name gets its own value
			// only when it is set.
			if (!string.IsNullOrEmpty(this.adit.StandardAsciiFont) || !string.IsNullOrEmpty(this.adit.StandardFarEastFont) || !string.IsNullOrEmpty(this.adit.StandardNonFarEastFont) || !string.IsNullOrEmpty(this.adit.StandardBidiFont))
			{
				this.writer.vcr("0626", this.namespaceMap["0626"]);
				if (!string.IsNullOrEmpty(this.adit.StandardAsciiFont))
				{
					this.writer.vcq("0627", this.namespaceMap["0627"], this.adit.StandardAsciiFont);
				}
				if (!string.IsNullOrEmpty(this.adit.StandardFarEastFont))
				{
					this.writer.vcq("0628", this.namespaceMap["0628"], this.adit.StandardFarEastFont);
				}
				if (!string.IsNullOrEmpty(this.adit.StandardNonFarEastFont))
				{
					this.writer.vcq("0629", this.namespaceMap["0629"], this.adit.StandardNonFarEastFont);
				}
				if (!string.IsNullOrEmpty(this.adit.StandardBidiFont))
				{
					this.writer.vcq("062a", this.namespaceMap["062a"], this.adit.StandardBidiFont);
				}
				this.writer.vcq();
			}
			// A size of zero counts as unset and its element is omitted; a set size is doubled
			// before writing, so 11 becomes "22" and 10.5 becomes "21".
			float num = GetStyleFontSize(this.adit, 190);
			if (num != 0f)
			{
				this.writer.vcr("062b", this.namespaceMap["062b"]);
				this.writer.vcq("062c", this.namespaceMap["062c"], (num * 2f).ToString());
				this.writer.vcq();
			}
			// The size looked up with key 350 follows the same zero check and doubling.
			num = GetStyleFontSize(this.adit, 350);
			if (num != 0f)
			{
				this.writer.vcr("062d", this.namespaceMap["062d"]);
				this.writer.vcq("062e", this.namespaceMap["062e"], (num * 2f).ToString());
				this.writer.vcq();
			}
			this.writer.vcq();
		}
		this.writer.vcq();
		this.writer.vcr("062f", this.namespaceMap["062f"]);
		// adoe is called with null as its second argument, and nothing else is written inside
		// 0630.
		if (this.adit.ars != null)
		{
			this.writer.vcr("0630", this.namespaceMap["0630"]);
			this.adoe(this.adit.ars, null);
			this.writer.vcq();
		}
		// These two closes end 062f and then the outer 0623, which must happen before the latent
		// styles are written.
		this.writer.vcq();
		this.writer.vcq();
		this.WriteLatentStyles();
		// WriteFooter runs when adit has no styles at all or has none named Normal.
		if (this.adit.Styles.Count == 0 || this.adit.Styles.FindByName("Normal") == null)
		{
			this.WriteFooter();
		}
		if (!this.HasNoNonTableStyle())
		{
			this.WriteBody();
		}
		// Each of the last two blocks is written only when neither of its two style names exists,
		// so a document that defines either one keeps its own.
		if (this.adit.Styles.FindByName("0631") == null && this.adit.Styles.FindByName("0632") == null)
		{
			this.WriteHeader();
		}
		if (this.adit.Styles.FindByName("0633") == null && this.adit.Styles.FindByName("0634") == null)
		{
			this.WriteStyleDefinitions();
		}
	}

	/// <summary>
	/// Returns without writing anything when HasFontProperties finds no font value, so a null
	/// format or a format without fonts is simply skipped.
	/// </summary>
	private void WriteCharacterFonts(CharacterFormat format)
	{
		if (!this.HasFontProperties(format))
		{
			return;
		}
		this.writer.vcr("06cd", this.namespaceMap["06ce"]);
		// Each attribute is written only when its key is present: the four theme names come first,
		// then the four explicit names, then the hint.
		if (format.HasKey(530))
		{
			this.writer.vcq("06cf", this.namespaceMap["06d0"], format.AsciiTheme);
		}
		if (format.HasKey(550))
		{
			this.writer.vcq("06d1", this.namespaceMap["06d2"], format.EastAsiaTheme);
		}
		if (format.HasKey(540))
		{
			this.writer.vcq("06d3", this.namespaceMap["06d4"], format.HAnsiTheme);
		}
		if (format.HasKey(560))
		{
			this.writer.vcq("06d5", this.namespaceMap["06d6"], format.CsTheme);
		}
		if (format.HasKey(230))
		{
			this.writer.vcq("06d7", this.namespaceMap["06d8"], format.FontNameAscii);
			// Explicit names are also recorded with bold and italic flags read from keys 60 and
			// 70; the bidi name uses key 250 for both flags.
			this.RegisterFontName(format.FontNameAscii, format.HasValue(60), format.HasValue(70));
		}
		if (format.HasKey(235))
		{
			this.writer.vcq("06d9", this.namespaceMap["06da"], format.FontNameFarEast);
			this.RegisterFontName(format.FontNameFarEast, format.HasValue(60), format.HasValue(70));
		}
		if (format.HasKey(240))
		{
			this.writer.vcq("06db", this.namespaceMap["06dc"], format.FontNameNonFarEast);
			this.RegisterFontName(format.FontNameNonFarEast, format.HasValue(60), format.HasValue(70));
		}
		if (format.HasKey(270))
		{
			this.writer.vcq("06dd", this.namespaceMap["06de"], format.FontNameBidi);
			this.RegisterFontName(format.FontNameBidi, format.HasValue(250), format.HasValue(250));
		}
		if (format.HasKey(400))
		{
			// Hint values other than the three listed write no attribute, but the element is still
			// closed below.
			switch (format.FontTypeHint)
			{
				case FontTypeHint.Default:
					this.writer.vcq("06df", this.namespaceMap["06e0"], "06e1");
					break;
				case FontTypeHint.EastAsia:
					this.writer.vcq("06e2", this.namespaceMap["06e3"], "06e4");
					break;
				case FontTypeHint.ComplexScript:
					this.writer.vcq("06e5", this.namespaceMap["06e6"], "06e7");
					break;
			}
		}
		this.writer.vcq();
	}

	/// <summary>
	/// Builds a lowercase key, so names that differ only in case count as one. It then appends a
	/// suffix for bold-and-italic, bold only or italic only, and adds the key to admh() only if it
	/// is absent. For example, "Arial" with bold only yields "arial" plus the bold suffix, and a
	/// later call with "ARIAL" and bold adds nothing. fontName must not be null, because ToLower is
	/// called on it.
	/// </summary>
	private void RegisterFontName(string fontName, bool bold, bool italic)
	{
		string item = fontName.ToLower();
		if (bold && italic)
		{
			item += "06f6";
		}
		else if (bold)
		{
			item += "06f7";
		}
		else if (italic)
		{
			item += "06f5";
		}
		if (!this.admh().Contains(item))
		{
			this.admh().Add(item);
		}
	}

	/// <summary>
	/// True only for a non-null format that holds a value for at least one of the nine keys that
	/// WriteCharacterFonts reads.
	/// </summary>
	private bool HasFontProperties(CharacterFormat format)
	{
		return format != null && (format.HasValue(230) || format.HasValue(235) || format.HasValue(240) || format.HasValue(270) || format.HasValue(530) || format.HasValue(550) || format.HasValue(540) || format.HasValue(560) || format.HasValue(400));
	}

	/// <summary>
	/// Writes a style entry named Table Normal built only from constant values, so its output is
	/// the same on every call. Its four groups of four values sit side by side inside one shared
	/// parent opened with 0713.
	/// </summary>
	private void WriteStyleDefinitions()
	{
		this.writer.vco("06f8", "06f9", this.namespaceMap["06fa"]);
		this.writer.vcq("06fb", this.namespaceMap["06fc"], "Table Normal");
		this.writer.vcq("06fd", this.namespaceMap["06fe"], "0");
		this.writer.vcr("06ff", this.namespaceMap["0700"]);
		this.writer.vcq("0701", this.namespaceMap["0702"], "0703");
		this.writer.vcq();
		this.writer.vcr("0704", this.namespaceMap["0705"]);
		this.writer.vcq("0706", this.namespaceMap["0707"], "0708");
		this.writer.vcq();
		this.writer.vcr("0709", this.namespaceMap["070a"]);
		this.writer.vcr("070b", this.namespaceMap["070c"]);
		this.writer.vcq("070d", this.namespaceMap["070e"], "070f");
		this.writer.vcq("0710", this.namespaceMap["0711"], "0712");
		this.writer.vcq();
		this.writer.vcr("0713", this.namespaceMap["0714"]);
		this.writer.vcr("0715", this.namespaceMap["0716"]);
		this.writer.vcq("0717", this.namespaceMap["0718"], "0719");
		this.writer.vcq("071a", this.namespaceMap["071b"], "071c");
		this.writer.vcq("071d", this.namespaceMap["071e"], "071f");
		this.writer.vcq("0720", this.namespaceMap["0721"], "0722");
		this.writer.vcq();
		this.writer.vcr("0723", this.namespaceMap["0724"]);
		this.writer.vcq("0725", this.namespaceMap["0726"], "0727");
		this.writer.vcq("0728", this.namespaceMap["0729"], "072a");
		this.writer.vcq("072b", this.namespaceMap["072c"], "072d");
		this.writer.vcq("072e", this.namespaceMap["072f"], "0730");
		this.writer.vcq();
		this.writer.vcr("0731", this.namespaceMap["0732"]);
		this.writer.vcq("0733", this.namespaceMap["0734"], "0735");
		this.writer.vcq("0736", this.namespaceMap["0737"], "0738");
		this.writer.vcq("0739", this.namespaceMap["073a"], "073b");
		this.writer.vcq("073c", this.namespaceMap["073d"], "073e");
		this.writer.vcq();
		this.writer.vcr("073f", this.namespaceMap["0740"]);
		this.writer.vcq("0741", this.namespaceMap["0742"], "0743");
		this.writer.vcq("0744", this.namespaceMap["0745"], "0746");
		this.writer.vcq("0747", this.namespaceMap["0748"], "0749");
		this.writer.vcq("074a", this.namespaceMap["074b"], "074c");
		this.writer.vcq();
		this.writer.vcr("074d", this.namespaceMap["074e"]);
		this.writer.vcq("074f", this.namespaceMap["0750"], "0751");
		this.writer.vcq("0752", this.namespaceMap["0753"], "0754");
		this.writer.vcq("0755", this.namespaceMap["0756"], "0757");
		this.writer.vcq("0758", this.namespaceMap["0759"], "075a");
		this.writer.vcq();
		// These three closes end, in order, the 0713 parent, the 0709 element and the element
		// opened by vco.
		this.writer.vcq();
		this.writer.vcq();
		this.writer.vcq();
	}
}
