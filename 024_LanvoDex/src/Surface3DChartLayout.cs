/*
 * Lays out a chart axis whose scale and rotation depend on whether lvh's chart type is
 * Surface3DChart. For a surface chart, UpdateScale sets the length to ᜯ() divided by lvh.hcl(),
 * and the rotation comes from the base class. Otherwise lvw is set to zero, lvx becomes lvd()
 * split over GetItemCount(), and the rotation is fixed at 90.
 */
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class Surface3DChartLayout : ChartAxisRenderer
{
	internal Surface3DChartLayout (ChartContext context, ChartFormat format, ChartContext3 context3, RectangleF bounds, bool flag)
		: base(context, format, context3, bounds, flag)
	{
	}

	protected override void UpdateScale()
	{
		if (IsSurface3D())
		{
			SetLength(ᜯ() / lvh.hcl());
		}
		else
		{
			lvw = 0F;
			lvx = lvd() / GetItemCount();
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override int GetRotation()
	{
		if (!IsSurface3D())
		{
			return 90;
		}

		return base.GetRotation();
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override int GetItemCount()
	{
		// Returns one less than the number of entries in lvh.ᜏ(). For example, five entries give
		// 4, so lvd() is divided into four equal parts.
		return lvh.ᜏ().Count - 1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override bool IsReversed()
	{
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Orientation Orientation()
	{
		return luw.ᜈ().ᜁ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal AxisLabel[] Series()
	{
		return luw.ᜬ().ᜇ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool IsSurface3D()
	{
		return lvh.ᜀ() == DmlChartType.Surface3DChart;
	}
}
