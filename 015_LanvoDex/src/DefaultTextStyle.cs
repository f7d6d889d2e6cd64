/*
 * Builds a shared table of default text styles once, and each instance then applies the entry
 * keyed by its source's value.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class DefaultTextStyle : ee
{
	private static readonly spr᫁ styles;

	static DefaultTextStyle()
	{
		styles = new spr᫁();
		styles[1] = new sprἲ(new spr᠖(0, ThemeColor.Text1, (sprᤵ)iw.ᜁ(50d)), (aiw)null, (sprᱤ)null);
		styles[41] = new sprἲ(new spr᠖(0, ThemeColor.Dark1, (sprᤵ)iw.ᜁ(90d)), (aiw)null, (sprᱤ)null);
	}

	public DefaultTextStyle(sprᤣ source) : base(source)
	{
		ᜀ(styles[source.ᜇ()]);
	}
}
