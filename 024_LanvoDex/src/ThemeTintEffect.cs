/*
 * Looks up a shader for the stored theme color in the render context and evaluates it with null
 * shade options.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeTintEffect: ColorShader
{
	public ThemeColor ColorScheme()
	{
		var themeColor = gsf;
		return themeColor;
	}

	public void SetColorScheme(ThemeColor A_0)
	{
		gsf = A_0;
	}

	protected override ColorValue Transform(RenderContext A_0)
	{
		Shader shader = A_0.GetShader(ColorScheme());
		return shader.Evaluate(A_0, (ShadeOptions)null);
	}

	public override Shader Duplicate()
	{
		ThemeTintEffect copy = new ThemeTintEffect();
		// The duplicate gets this effect's theme color before CopyTo runs.
		copy.SetColorScheme(ColorScheme());
		CopyTo(copy);
		return copy;
	}
}
