/*
 * Contract with two Encode overloads, one taking an SvgImageType, plus Decode, all producing
 * strings.
 */
using System.Resources;
using LanvoDex.General.Paper.Svg;

internal interface ISvgImageEncoder {
    string Encode(byte[] data, SvgImageType imageType, string format);

    string Encode(byte[] data, string format);

    string Decode(byte[] data, string format);
}
