namespace WelriTec
{
	/// <summary>
	/// How a theme colour is given (DrawingML): a system colour (a:sysClr, with its last computed value) or an RGB
	/// value (a:srgbClr). The names are the element names the theme reader and writer use.
	/// </summary>
	internal enum ThemeColorTypes
	{
		sysClr,
		srgbClr
	}
}
