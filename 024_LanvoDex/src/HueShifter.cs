internal partial class HueShifter : bv {
	public HueShifter() {
		amount = new sprῘ();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public sprῘ Amount() {
		return amount;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetAmount(sprῘ A_0) {
		amount = A_0;
	}

	public override sprṮ ShiftHue(sprṮ A_0) {
		ColorChannel channel = new ColorChannel(A_0);
		// The amount is divided by 360 before it is added, so an amount of 90 adds 0.25 to the
		// channel's value.
		channel.ᜂ(channel.ᜂ() + Amount().ᜂ() / 360.0);
		return new sprṮ(A_0.ᜁ(), channel.ᜁ());
	}

	public override Effect Clone() {
		HueShifter shifter = new HueShifter();
		// The clone takes this shifter's current amount in place of its own default one.
		shifter.SetAmount(Amount());
		return shifter;
	}
}
