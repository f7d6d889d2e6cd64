internal partial class HueRotationEffect : sprᵸ {
	public HueRotationEffect() {
		this.odc = new aqm();
	}

	public aqm Angle {
		get {
			return this.odc;
		}
		set {
			this.odc = value;
		}
	}

	public override Point ᜀ(Point A_0) {
		akg akg = new akg(A_0);
		// The angle is divided by 360, so an Angle of 90 adds 0.25 to akg.ᜂ().
		akg.ᜂ(akg.ᜂ() + (double)this.Angle.ᜂ() / 360.0);
		// Only the first input component is kept; the second comes from akg.
		return new Point(A_0.ᜁ(), akg.ᜁ());
	}

	public override dq ᜂ() {
		return new HueRotationEffect
		{
			Angle = this.Angle
		};
	}
}
