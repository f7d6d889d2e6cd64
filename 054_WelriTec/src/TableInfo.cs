// Written from its callers (DocumentChunkReader.CreateTextBox/ApplyTextBoxFormat, the .doc reader's shape chunk): the
// text-box component a text-box shape is read into (the chunk walker's rendering, ChunkWalker.cs, names it TableInfo too) and
// its layout (ComponentBase.Owner), the text-box counterpart of PictureFormat: outline, fill, text id and inner margins as the
// shape's properties give them ([MS-ODRAW] lineWidth 459, lineStyle 461, lineDashing 462, WrapText 133, fillColor 385,
// lineColor 448, fLine 511, lTxid 128, dxTextLeft/dyTextTop/dxTextRight/dyTextBottom 129-132), the ids the built reader
// TextBoxFormatConverter.ReadShapeProperties reads into TextBoxFormat.
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

[CLSCompliant(false)]
internal class TableInfo : ComponentBase
{
	internal TableInfo()
	{
	}

	protected internal override void Initialize()
	{
		Owner = new TextBoxShapeLayout();
	}

	// The text box's layout and format.
	internal TextBoxShapeLayout pes()
	{
		return (TextBoxShapeLayout)Owner;
	}
}

[CLSCompliant(false)]
internal class TextBoxShapeLayout : ShapeAlignmentBase
{
	private float lineWidth = 0.75f;

	private TextBoxLineStyle lineStyle;

	private LineDashing lineDashing = LineDashing.Solid;

	private global::WrapMode wrapMode;

	private Color fillColor = Color.White;

	private Color lineColor = Color.Black;

	private bool noLine;

	private float textId;

	// The inner margins in EMUs, as the shape's properties hold them.
	private uint marginLeft;

	private uint marginTop;

	private uint marginRight;

	private uint marginBottom;

	internal TextBoxShapeLayout()
	{
	}

	// The outline width in points.
	internal void SetLineWidth(float value)
	{
		lineWidth = value;
	}

	internal void SetLineStyle(TextBoxLineStyle value)
	{
		lineStyle = value;
	}

	internal void SetLineDashing(LineDashing value)
	{
		lineDashing = value;
	}

	internal void SetWrapMode(global::WrapMode value)
	{
		wrapMode = value;
	}

	// The fill colour; Color.Empty when the box is not filled.
	internal void SetFillColor(Color value)
	{
		fillColor = value;
	}

	internal void SetLineColor(Color value)
	{
		lineColor = value;
	}

	internal void SetNoLine(bool value)
	{
		noLine = value;
	}

	// The text id (lTxid) that ties the shape to its text in the text-box subdocument.
	internal void SetTextId(float value)
	{
		textId = value;
	}

	internal void SetMarginLeft(uint value)
	{
		marginLeft = value;
	}

	internal void SetMarginTop(uint value)
	{
		marginTop = value;
	}

	internal void SetMarginRight(uint value)
	{
		marginRight = value;
	}

	internal void SetMarginBottom(uint value)
	{
		marginBottom = value;
	}
}
