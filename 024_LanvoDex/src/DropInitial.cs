/*
 * Holds a drop initial adjustment that is either a before-adjust keyword or an after-adjust built
 * from a length, and formats whichever one is active. The private setters keep HasAfterAdjust in
 * step: setting BeforeAdjust clears it and setting AfterAdjust sets it. So the last assignment
 * decides what Format writes.
 */
using System.Text;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class DropInitial : ValueBase
{
	private DropInitialBeforeAdjust m_beforeAdjust;
	private DropInitialAfterAdjust m_afterAdjust;
	private bool m_hasAfterAdjust;

	/// <summary>
	/// With no token, the value is text-before-edge and has no after-adjust.
	/// </summary>
	internal DropInitial() : base(TokenReader.Empty)
	{
		this.BeforeAdjust = DropInitialBeforeAdjust.TextBeforeEdge;
	}

	internal DropInitial(TokenReader first) : base(first)
	{
		TokenType token = first.Type;

		switch (token)
		{
			case TokenType.KeywordBeforeEdge:
			case TokenType.KeywordCentral:
			case TokenType.KeywordHanging:
			case TokenType.KeywordMathematical:
			case TokenType.KeywordMiddle:
			case TokenType.KeywordTextBeforeEdge:
			{
				this.BeforeAdjust = EnumParser.GetConvertor<DropInitialBeforeAdjust>().Convert(first);
				break;
			}
			// Any token outside the keyword list above is handed to LengthParser, which is built
			// here with true, so a token that is not a valid length fails in that parser.
			default:
			{
				var length = new LengthParser(true).Parse(first);
				this.AfterAdjust = DropInitialAfterAdjust.Create(length);
				break;
			}
		}
	}

	internal static DropInitial CreateDefault
	{
		get
		{
			return new DropInitial();
		}
	}

	public DropInitialBeforeAdjust BeforeAdjust
	{
		get
		{
			return this.m_beforeAdjust;
		}
		private set
		{
			this.m_beforeAdjust = value;
			this.m_hasAfterAdjust = false;
		}
	}

	public DropInitialAfterAdjust AfterAdjust
	{
		get
		{
			return this.m_afterAdjust;
		}
		private set
		{
			this.m_afterAdjust = value;
			this.m_hasAfterAdjust = true;
		}
	}

	public bool HasAfterAdjust
	{
		get
		{
			return this.m_hasAfterAdjust;
		}
	}

	protected override string Format
	{
		get
		{
			StringBuilder builder = new StringBuilder();

			// The flag, not a null check on m_afterAdjust, picks the output, so an old
			// after-adjust left in place after BeforeAdjust is set is never written.
			if (!this.m_hasAfterAdjust)
			{
				builder.Append(EnumParser.GetConvertor<DropInitialBeforeAdjust>().ConvertTo(this.m_beforeAdjust));
			}
			else
			{
				builder.Append(this.m_afterAdjust);
			}

			return builder.ToString();
		}
	}
}
