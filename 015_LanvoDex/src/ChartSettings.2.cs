/// <summary>
/// Holds bounded integer chart settings whose setters silently ignore any out-of-range value, so
/// the field keeps its previous value. For example, setting ElementWidth to 2500 or to 10 leaves it
/// at 100.
/// </summary>
internal class ChartSettings
{
	/// <remarks>
	/// 范围从 20 到 2000 之间，缺省值为 100。
	/// </remarks>
	int elementWidth = 100;
	/// <summary>
	/// Both bounds are inclusive: 20 and 2000 are stored, while 19 and 2001 are dropped.
	/// </summary>
	internal int ElementWidth
	{
		get { return elementWidth; }
		set {
			if (value > 2000)
			{
				return;
			}
			if (value < 20)
			{
				return;
			}
			elementWidth = value; 
		}
	}
	/// <remarks>
	/// 范围从 5 到 500 之间，缺省值为 100。
	/// </remarks>
	private int elementHeight = 100;
	internal int ElementHeight
	{
		get { return elementHeight; }
		set { 
			if (value > 500)
			{
				return;
			}
			if (value < 5)
			{
				return;
			}
			elementHeight = value; 
		}
	}
	/// <remarks>
	/// 范围从 0 到 100 之间，缺省值为 30。
	/// </remarks>
	private int transparency = 30;
	internal int Transparency
	{
		get { return transparency; }
		set { 
			if (value > 100)
			{
				return;
			}
			if (value < 0)
			{
				return;
			}
			this.transparency = value; 
		}
	}
	private bool isVisible = false;
	internal bool IsVisible
	{
		get { return isVisible; }
		set { isVisible = value;}
	}
	/// <summary>
	/// Starts at 0 and accepts -90 through 90 inclusive.
	/// </summary>
	private int rotation;
	internal int Rotation
	{
		get { return rotation; }
		set {
			if (value < -90)
			{
				return;
			}
			if (value > 90)
			{
				return;
			}
			rotation = value; 
		}
	}
	/// <summary>
	/// Starts at 0 and accepts both 0 and 360.
	/// </summary>
	private int azimuth;
	internal int Azimuth
	{
		get { return azimuth; }
		set {
			if (value < 0)
			{
				return;
			}
			if (value > 360)
			{
				return;
			}
			azimuth = value; 
		}
	}
}
