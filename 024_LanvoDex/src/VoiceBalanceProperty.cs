/*
 * Defines the voice-balance CSS property: parsing passes ilz() and the tokens to a CssTokenReader
 * and wraps the result of its aaow() in a BalanceValue, while CreateDefault starts from
 * BalanceValue.wjc().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class VoiceBalanceProperty : CssProperty<BalanceValue>
{
	internal VoiceBalanceProperty(ComponentValue2 stylesheet, IList<ComponentValue2> properties) : base (PropertyType.VoiceBalance, stylesheet, properties) {		}
	internal VoiceBalanceProperty(BalanceValue initialValue) : base(PropertyType.VoiceBalance, initialValue) { }
	private VoiceBalanceProperty() { }
	internal override BalanceValue __n5feceb66ffc86f38d952786c(IList<ComponentValue2> properties)
	{
		// A new reader is built on every parse call, so no reader state carries from one call to
		// the next.
		CssTokenReader tokenProcessor = new CssTokenReader(this.ilz(), properties);
		return new BalanceValue(tokenProcessor.aaow());
	}

	protected override CssProperty<BalanceValue> __n5feceb66ffc86f38d952786c() {
		return new VoiceBalanceProperty();
	}

	public static VoiceBalanceProperty CreateDefault {
		get {
			return new VoiceBalanceProperty(BalanceValue.wjc());
		}
	}
}
