/*
 * Holds a voice-balance value as either a number or a VoiceBalance keyword, with isKeyword telling
 * which field applies; the reader constructor picks the form from the current token type, and
 * ToString prints only that form.
 */
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VoiceBalanceValue : ValueBase
{
	internal VoiceBalanceValue(TokenReader reader) : base(reader)
	{
		// A Number token takes the numeric path; any other token is parsed as a keyword, leaving
		// number unset.
		if (reader.ᜅ() == TokenType.Number)
		{
			this.number = sprᷟ.ᜀ(new LengthParser(true).ᜀ(reader));
			this.isKeyword = false;
			return;
		}
		this.balance = EnumParser.ᜁ<VoiceBalance>().ᜀ(reader);
		this.isKeyword = true;
	}

	internal VoiceBalanceValue(VoiceBalance balance) : base(TokenReader.ᜀ())
	{
		this.balance = balance;
		this.isKeyword = true;
	}

	public bool IsKeyword()
	{
		return this.isKeyword;
	}

	public sprể Number()
	{
		return this.number;
	}

	public VoiceBalance Balance()
	{
		return this.balance;
	}

	protected override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		if (!this.IsKeyword())
		{
			stringBuilder.Append(this.Number());
		}
		else
		{
			stringBuilder.Append(EnumParser.ᜁ<VoiceBalance>().ᜆ(this.Balance()));
		}
		return stringBuilder.ToString();
	}

	public static VoiceBalanceValue CenterDefault()
	{
		// The default is the Center keyword, built without reading any tokens.
		return new VoiceBalanceValue(VoiceBalance.Center);
	}

	private readonly VoiceBalance balance;

	private readonly sprᷟ number;

	private readonly bool isKeyword;
}
