/*
 * Converts an InputStream2, under ConvertOptions, into a single ConvertedValue.
 */
using LanvoDex.General.Opentype;

using LanvoDex.General.Shaping.Script;


internal interface IConverter2
{
    ConvertedValue Convert(InputStream2 input, ConvertOptions options);
}
