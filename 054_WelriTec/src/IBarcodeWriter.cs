/*
 * Encodes contents into gx at a given format, width and height; the second overload adds hints
 * keyed by EncodeHint, whose object values implementers must cast.
 */
using System.Collections.Generic;

internal interface IBarcodeWriter
{
	gx Encode(string contents, ImageFormatFlag format, int width, int height);
	gx Encode(string contents, ImageFormatFlag format, int width, int height, IDictionary<EncodeHint, object> hints);
}
