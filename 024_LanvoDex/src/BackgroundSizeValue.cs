/*
 * Holds a parsed background size in one of three forms: a cover flag, a contain flag, or a
 * horizontal and vertical pair of length-or-auto values. The Format override writes whichever form
 * is set. The token-list constructor picks the form from the number of terms. The second
 * constructor and CreateAuto build the pair form directly, with no source token.
 */
using System.Collections.Generic;
using System.Text;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

class BackgroundSizeValue : ValueBase
{
	private LengthOrAuto m_horizontal;
	private LengthOrAuto m_vertical;
	private bool m_isCover;
	private bool m_isContain;

	/// <summary>
	/// Passing terms[0] to the base needs at least one term, so an empty list fails there before
	/// the count checks run.
	/// </summary>
	internal BackgroundSizeValue(IList<TokenReader> terms) : base(terms[0])
	{
		if (terms.Count == 1)
		{
			TokenReader keyword = terms[0];

			if (keyword.Type == TokenType.KeywordCover)
			{
				this.m_isCover = true;
			}
			else if (keyword.Type == TokenType.KeywordContain)
			{
				this.m_isContain = true;
			}
			else
			{
				// A single term that is neither keyword sets only the horizontal value and the
				// vertical falls back to auto, so one "10px" term gives 10px by auto.
				this.m_horizontal = new LengthOrAuto(keyword);
				this.m_vertical = LengthOrAuto.Auto;
			}
		}
		else if (terms.Count == 2)
		{
			this.m_horizontal = new LengthOrAuto(terms[0]);
			this.m_vertical = new LengthOrAuto(terms[1]);
		}
		else
		{
			// Three or more terms are rejected, and the error is reported at the third term.
			throw new CssParseException(terms[2]);
		}
	}

	internal BackgroundSizeValue(LengthOrAuto horizontal, LengthOrAuto vertical) : base(TokenReader.Empty)
	{
		this.m_horizontal = horizontal;
		this.m_vertical = vertical;
	}

	public static BackgroundSizeValue CreateAuto
	{
		get
		{
			return new BackgroundSizeValue(LengthOrAuto.Auto, LengthOrAuto.Auto);
		}
	}

	public LengthOrAuto Horizontal
	{
		get
		{
			return this.m_horizontal;
		}
	}

	public LengthOrAuto Vertical
	{
		get
		{
			return this.m_vertical;
		}
	}

	public bool IsCover
	{
		get
		{
			return this.m_isCover;
		}
	}

	public bool IsContain
	{
		get
		{
			return this.m_isContain;
		}
	}

	protected override string Format
	{
		get
		{
			StringBuilder builder = new StringBuilder();

			// The constructors never set both flags, and a flagged value ignores the two lengths.
			if (this.m_isCover)
			{
				builder.Append(PdfNamedAction.DecodeString("", 0));
			}
			else if (this.m_isContain)
			{
				builder.Append(PdfNamedAction.DecodeString("", 0));
			}
			else
			{
				builder.AppendFormat(PdfNamedAction.DecodeString("", 0), this.m_horizontal, this.m_vertical);
			}

			return builder.ToString();
		}
	}
}
