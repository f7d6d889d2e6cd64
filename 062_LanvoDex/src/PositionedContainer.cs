/*
 * Clips the writer to a rectangle built once in the constructor from the format's X, Y, Width and
 * Height values, writes each child element in order, then calls BeginText on the writer.
 */
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

class PositionedContainer : ElementList3 {
	private RectangleF bounds;

	internal PositionedContainer(FormatAttributes A_0)
		: base(A_0) {
		bounds = new RectangleF((float)A_0.ᜂ(FormatAttributeEnum.X), (float)A_0.ᜂ(FormatAttributeEnum.Y), (float)A_0.ᜂ(FormatAttributeEnum.Width), (float)A_0.ᜂ(FormatAttributeEnum.Height));
	}

	internal override void WriteTo(sprḦ A_0) {
		A_0.ClipRect(bounds);
		foreach (ElementList3 item in this) {
			item.WriteTo(A_0);
		}
		A_0.BeginText();
	}
}
