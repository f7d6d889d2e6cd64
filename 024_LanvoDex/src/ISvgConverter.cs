/*
 * An interface that turns byte data plus a name into a string result. It does this in three ways:
 * saving an image of a given SVG image type, converting, or exporting.
 */
using System;
using System.Web;
using System.Web.SessionState;

internal interface ISvgConverter
{
	string SaveImage(byte[] data, LanvoDex.General.Paper.Svg.SvgImageType imageType, string name);

	string Convert(byte[] data, string name);

	string Export(byte[] data, string name);
}
