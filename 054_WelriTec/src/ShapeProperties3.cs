internal class ShapeProperties3
{
	internal ShapeLayout Layout;

	internal int Index;

	internal string Name;

	internal string Id;

	internal string Title;

	internal string Description;

	internal string Caption;

	internal string Source;

	internal string Target;

	internal double PositionX;

	internal double PositionY;

	internal double Width;

	internal double Height;

	internal string Link;

	internal string Color;

	internal string FontName;

	internal string FontColor;

	internal string Alignment;

	internal string Format;

	/// <summary>
	/// Starts at the enum's zero value unless assigned.
	/// </summary>
	internal WelriTec.Documents.TextWrappingStyle WrappingStyle;

	internal WelriTec.Documents.TextWrappingType WrappingType;

	internal string Prefix;

	internal string Suffix;

	internal string Comment;

	internal string Author;

	internal string Owner;

	internal string Category;

	internal string Tag;

	internal string Key;

	internal string Value;

	internal string Style;

	internal string Border;

	internal string Fill;

	internal string Shadow;

	internal string Unit;

	internal string Notes;

	internal string Reference;

	internal string Path;

	internal string Url;

	internal bool IsLocked;

	internal string Summary;

	internal string Footer;

	internal string Header;

	internal string Language;

	/// <summary>
	/// Defaults to false, so a new instance is hidden until this is set.
	/// </summary>
	internal bool IsVisible;

#if WELRITEC_SHAPEPROPERTIES3_CTOR_UNUSED // nothing built makes a ShapeProperties3 (its one namer, ShapeFieldWriter2, is out and reads a Default it lacks); which of the seven ShapeLayout renderings Layout means no twin settles (the built ShapeLayout.2 is made from a shape)
	/// <summary>
	/// Only Layout is created here; every string field starts null and every number at zero.
	/// </summary>
	internal ShapeProperties3()
	{
		Layout = new ShapeLayout();
	}
#endif
}
