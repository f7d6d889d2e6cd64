/*
 * Configures a FillStyle from a chart context by passing to jgq what the shared static
 * ColorDictionary's aiyy returns for the context's ahlv value.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Shapes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Shapes.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Stx;
using System.Runtime.CompilerServices;


internal class ChartStyleSelector : FillStyle
{
	private static readonly ColorDictionary styleMap;

	static ChartStyleSelector()
	{
		styleMap = new ColorDictionary();
		// Only key 1 is registered, with an entry whose three arguments are all null.
		styleMap.aiyz(1, new StyleEntry(null, null, null));
	}

	public ChartStyleSelector(ChartContext A_0)
		: base(A_0)
	{
		jgq(styleMap.aiyy(A_0.ahlv()));
	}
}
