internal partial class ThemeColorFill : FillBase
{
	public LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor Color()
	{
		return ltw;
	}

	public void SetColor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor value)
	{
		ltw = value;
	}

	protected override Brush2 Paint(Fill2 fill)
	{
		// Resolves the theme colour through the fill into a PaintBase, then asks that paint for
		// the Brush2 with no ColorTransform.
		PaintBase paint = fill.__n5feceb66ffc86f38d952786c(Color());

		return paint.__n6b86b273ff34fce19d6b804e(fill, (ColorTransform)null);
	}

	public override PaintBase Clone()
	{
		// The copy gets the same theme colour and is passed to __n3fdba35f04dc8c462986c992 before
		// it is returned.
		ThemeColorFill c = new ThemeColorFill();
		c.SetColor(Color());
		__n3fdba35f04dc8c462986c992((FillBase)c);
		return c;
	}
}
