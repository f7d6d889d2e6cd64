/// <summary>
/// Maps a GradientStop to gray: the 0.299/0.587/0.114 weighted sum of ybi, ybj and ybk, truncated
/// to int, fills the last three constructor arguments, and ybh passes through unchanged.
/// </summary>
internal class GrayscaleFilter : ProviderBase, IInstanceFactory {
	public override GradientStop ApplyFilter (GradientStop color) {
		double luminance = 0.299 * color.ybi () + 0.587 * color.ybj () + 0.114 * color.ybk ();
		return new GradientStop (color.ybh (), (int)luminance, (int)luminance, (int)luminance);
	}

	public override IInstanceFactory CreateInstance () {
		return new GrayscaleFilter ();
	}
}
