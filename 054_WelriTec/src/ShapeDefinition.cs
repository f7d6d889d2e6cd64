/*
 * Holds the settings of one shape as plain fields: text and its formatting, offsets and scale,
 * wrapping, identity and grouping, path data, effect colours kept as strings, arrow and dash
 * styles, image details, and hidden and locked flags. The only logic is the constructor, which
 * gives properties a new BorderFormat.
 */
using WelriTec.Documents;

internal class ShapeDefinition
{
	internal BorderFormat properties;

	internal int pageIndex;

	internal string textBody;

	internal string textFont;

	internal string textColor;

	internal string textAlign;

	internal string textSize;

	internal string textLinks;

	internal string textAnchor;

	internal double offsetX;

	internal double offsetY;

	internal double scaleX;

	internal double scaleY;

	internal string altTextValue;

	internal string titleText;

	internal string hyperlink;

	internal string tooltip;

	internal string footnote;

	internal string captionText;

	internal TextWrappingStyle wrapStyle;

	internal TextWrappingType wrapType;

	internal string shapeId;

	internal string groupName;

	internal string shapeKey;

	internal string pathData;

	internal string pathKind;

	internal string zOrder;

	internal string layerName;

	internal string fillHex;

	internal string strokeHex;

	internal string shadowHex;

	internal string glowHex;

	internal string reflectHex;

	internal string softEdgeHex;

	internal string bevelHex;

	internal string lineHex;

	internal string arrowHead;

	internal string arrowTail;

	internal string dashStyle;

	internal bool isHidden;

	internal string imageUrl;

	internal string imageTitle;

	internal string imageCaption;

	internal string imageAlt;

	internal bool isLocked;

	/// <summary>
	/// properties can be used right after construction because it is never left null here. Every
	/// other field keeps its default of null, zero or false.
	/// </summary>
	internal ShapeDefinition()
	{
		properties = new BorderFormat();
	}
}
