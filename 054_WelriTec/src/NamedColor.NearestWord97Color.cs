// Written for its caller (EnumTextMappings.FormatColorName, which calls it ColorConverter.ewj): the Word 97 colour
// (highlight index) nearest to a colour. 055 NamedColor and the out Word97ColorMapper.cs (and .2.cs) are renderings of one class
// (the same packed palette Auto, Black, Blue, ... LightGray with 0xFF000000 for Auto, the same nearest-colour search);
// Word97ColorMapper.ToWord97Color(Color) is its one member from a colour to a Word97Color, NearestWord97Color(PackArgb(color)),
// which is NamedColor.NearestIndex(ToPacked(color)) over the same table in Word97Color order.
using System.Drawing;
using WelriTec.Fields.Shape;

internal partial class NamedColor
{
	internal static Word97Color ToWord97Color(Color color)
	{
		return (Word97Color)NearestIndex(color);
	}
}
