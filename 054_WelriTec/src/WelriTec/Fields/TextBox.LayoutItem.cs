// Written from its callers: a text box as a layout item. ColumnBalancer.LayoutObject gives a text box that has no shape of its
// own (one made in code) the leaf layouter, which measures it through DocElement (PictureLayouter.Layout); its size is the box of its
// format, as the table layouter measures a text box on a line by Format.Width (TableLayoutEngine.ComputeCellWidths).
using System.Drawing;

namespace WelriTec.Fields
{
	public partial class TextBox : DocElement
	{
		SizeF DocElement.__nd4735e3a265e16eee03f5971(FontResolver painter)
		{
			return new SizeF(Format.Width, Format.Height);
		}
	}
}
