/*
 * Stores a marker style, an ImageResources object created on first access, and a size that reads
 * as 7 until a value from 2 to 72 is set.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class MarkerSettings
{
	internal const int DefaultSize = 7;
	private ImageResources settings;
	private MarkerStyle markerStyle;
	internal MarkerStyle MarkerStyle
	{
		get
		{
			return this.markerStyle;
		}
		set
		{
			this.markerStyle = value;
		}
	}
	internal int Size
	{
		get
		{
			if (!this.IsUnset)
			{
				return this.size;
			}
			return 7;
		}
		set
		{
			// Values outside 2 to 72 are ignored without error, so setting 80 keeps the earlier
			// size, or 7 if none was set.
			if (value < 2)
			{
				return;
			}
			if (value > 72)
			{
				return;
			}
			this.size = value;
		}
	}
	internal ImageResources Settings
	{
		get
		{
			if (this.settings == null)
			{
				this.settings = new ImageResources();
			}
			return this.settings;
		}
	}
	internal bool IsUnset
	{
		get
		{
			return this.size < 0;
		}
	}
	/// <summary>
	/// -1 means no size has been set, and IsUnset treats any negative value that way.
	/// </summary>
	private int size = -1;
}
