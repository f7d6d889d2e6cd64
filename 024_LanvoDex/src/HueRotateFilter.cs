internal partial class HueRotateFilter : FilterBase {
	public Angle Angle {
		get {
			return fsv;
		}
		set {
			fsv = value;
		}
	}

	public override ArgbPixel Apply(ArgbPixel pixel) {
		HueMatrix hue = new HueMatrix(pixel);
		// Divides the acot value by 360 before passing it to yso, so a value of 90 becomes 0.25.
		hue.yso(Angle.acot() / 360d);
		return new ArgbPixel(pixel.sfh(), hue.ysq());
	}

	public override FilterState Clone() {
		HueRotateFilter clone = new HueRotateFilter();
		// Copies the angle so the clone rotates hue the same way.
		clone.Angle = Angle;
		return clone;
	}
}
