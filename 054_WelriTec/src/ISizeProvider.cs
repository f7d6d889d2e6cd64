/// <summary>
/// Measures a string as a SizeF using the supplied FontResolver.
/// </summary>
internal interface ISizeProvider
{
	System.Drawing.SizeF MeasureText(FontResolver fontResolver, string text);
}
