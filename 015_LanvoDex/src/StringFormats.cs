/*
 * Supplies preset WPFStringFormat alignments for drawing text. Each getter builds a new instance
 * on every read, so a caller can change a returned format without affecting other callers or later
 * reads.
 */
using LanvoDex.General.Render.Graphics;

internal static class StringFormats
{
	/// <summary>
	/// Sets only the vertical alignment, to the baseline. The horizontal Alignment keeps whatever
	/// default WPFStringFormat gives it.
	/// </summary>
	public static WPFStringFormat BaseLineFormat
	{
		get
		{
			WPFStringFormat format = new WPFStringFormat();
			format.LineAlignment = WPFLineAlignment.BaseLine;
			return format;
		}
	}

	public static WPFStringFormat NearFormat
	{
		get
		{
			WPFStringFormat format = new WPFStringFormat();
			format.Alignment = WPFStringAlignment.Near;
			format.LineAlignment = WPFLineAlignment.Near;
			return format;
		}
	}

	public static WPFStringFormat CenterFormat
	{
		get
		{
			WPFStringFormat format = new WPFStringFormat();
			format.Alignment = WPFStringAlignment.Center;
			format.LineAlignment = WPFLineAlignment.Center;
			return format;
		}
	}

	public static WPFStringFormat CenterNearFormat
	{
		get
		{
			WPFStringFormat format = new WPFStringFormat();
			format.Alignment = WPFStringAlignment.Center;
			format.LineAlignment = WPFLineAlignment.Near;
			return format;
		}
	}

	/// <summary>
	/// Centers horizontally and pushes the text to the far line edge.
	/// </summary>
	public static WPFStringFormat CenterFarFormat
	{
		get
		{
			WPFStringFormat format = new WPFStringFormat();
			format.Alignment = WPFStringAlignment.Center;
			format.LineAlignment = WPFLineAlignment.Far;
			return format;
		}
	}
}
