/*
 * Stores text that reads back as empty instead of null, and turns it into a color by hashing it;
 * empty text gets a fixed value instead.
 */
using System.Runtime.CompilerServices;

internal partial class TextValue : PropertyBase
{
	[SpecialName]
	public string GetText()
	{
		if (this.afml == null)
		{
			// Storing "" means later reads and hashing never see null.
			this.afml = "";
		}
		return this.afml;
	}

	[SpecialName]
	public void SetText(string value)
	{
		this.afml = value;
	}

	protected override Amount ToColor(ColorSource A_0)
	{
		if (this.GetText().Length == 0)
		{
			return Amount.zos;
		}
		return TextValue.ToColor(this.GetText());
	}

	public override ValueCopy Clone()
	{
		TextValue copy = new TextValue();
		copy.SetText(this.GetText());
		// Copies the base-class state onto the clone.
		this.__n3fdba35f04dc8c462986c992((PropertyBase)copy);
		return copy;
	}

	internal static Amount ToColor(string A_0)
	{
		// ORing with -16777216 sets every bit of the hash's top byte.
		return new Amount(-16777216 | HashUtil.aqrd(A_0));
	}

	public TextValue()
	{
	}

	public TextValue(string A_0) : this()
	{
		this.SetText(A_0);
	}
}
