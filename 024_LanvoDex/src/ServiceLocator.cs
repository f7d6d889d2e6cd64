/// <summary>
/// Holds one process-wide instance, created in the static constructor, that hands out five shared
/// objects. Each object is created on its first request and then reused, and Instance() returns the
/// same locator on every call.
/// </summary>
internal class ServiceLocator
{
	private static ServiceLocator instance;

	private spr8407 styles;

	private spr5887 fonts;

	private spr9317 colors;

	private spr7484 borders;

	private spr6606 shadows;

	static ServiceLocator()
	{
		instance = new ServiceLocator();
	}

	public static ServiceLocator Instance()
	{
		return instance;
	}

	public spr8407 Styles()
	{
		if (styles == null)
		{
			styles = new spr8407();
		}
		return styles;
	}

	public spr5887 Fonts()
	{
		if (fonts == null)
		{
			fonts = new spr5887();
		}
		return fonts;
	}

	public spr9317 Colors()
	{
		if (colors == null)
		{
			colors = new spr9317();
		}
		return colors;
	}

	public spr7484 Borders()
	{
		if (borders == null)
		{
			borders = new spr7484();
		}
		return borders;
	}

	public spr6606 Shadows()
	{
		if (shadows == null)
		{
			shadows = new spr6606();
		}
		return shadows;
	}
}
