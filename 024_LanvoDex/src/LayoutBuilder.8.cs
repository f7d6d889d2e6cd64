/*
 * Lays out content by building a PageLayoutEngine from kvx() and kvv and passing it the size and
 * A_1.akyq().
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.XPath;

internal class LayoutBuilder : LayoutBase
{
	public LayoutBuilder(LayoutContext2 A_0, LayoutOptions A_1) : base(A_0, A_1)
	{
	}

	protected override ChartLabel CreateLayout(SizeF A_0, LayoutConfig A_1)
	{
		LayoutEngine layoutEngine = new PageLayoutEngine(this.kvx(), this.kvv);
		return layoutEngine.kud(A_0, A_1.akyq());
	}
}
