/*
 * Contract for inserting HTML into a body at a given paragraph and item position, optionally with
 * paragraph and list styles, and for validating HTML.
 */
using WelriTec.Documents;
using WelriTec.Interface;

internal interface IXhtmlConverter
{
	void ConvertBody(IBody body, string html, int paragraphIndex, int paragraphItemIndex);

	void ConvertBodyWithStyles(IBody body, string html, int paragraphIndex, int paragraphItemIndex, IParagraphStyle paragraphStyle, ListStyle listStyle);

	bool ValidateXhtml(string html, XHTMLValidationType type);

	bool TryValidateXhtml(string html, XHTMLValidationType type, out string exceptionMessage);
}
