/*
 * Holds a marker's style, its size and a line layout that is created on first request; size stays
 * -1 until the setter accepts a value, and until then the getter returns 7.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class MarkerSettings
{
	internal const int DefaultSize = 7;

	private AxisLine layout;

	private MarkerStyle markerStyle;

	private int size = -1;

	public MarkerSettings()
	{
	}

	internal MarkerStyle MarkerStyle()
	{
		return markerStyle;
	}

	internal void MarkerStyle(MarkerStyle value)
	{
		markerStyle = value;
	}

	internal int Size()
	{
		if (!HasExplicitSize())
		{
			return size;
		}
		return DefaultSize;
	}

	/// <summary>
	/// Values below 2 or above 72 are dropped without error and the previous size is kept; 2 and 72
	/// themselves are accepted.
	/// </summary>
	internal void Size(int value)
	{
		if (value < 2)
		{
			return;
		}
		if (value > 72)
		{
			return;
		}
		size = value;
	}

	internal AxisLine Layout()
	{
		if (layout == null)
		{
			layout = new AxisLine();
		}
		return layout;
	}

	internal bool HasExplicitSize()
	{
		return size < 0;
	}
}
