/*
 * Holds a mutable set of public settings with fixed starting values, many of the long fields
 * starting at long.MinValue. The static constructor builds one shared DefaultTransform.
 */
using System;

internal class FontHintParameters
{
	public bool Enabled;

	public uint MinWidth;

	public uint MaxWidth;

	public uint MinHeight;

	public uint MaxHeight;

	public uint StepX;

	public uint StepY;

	public bool ForceBounds;

	public long Offset;

	public long LowerBound = -100L;

	public long UpperBound = 50L;

	public int Depth;

	public int Precision = 2;

	public GlyphTransform transform;

	public long MinValue = long.MinValue;

	public Rectangle2 Bounds = new Rectangle2(0.0, 0.0, 0.0, 0.0);

	public long StartTime;

	/// <summary>
	/// Starts as an empty array, so Samples is not null before anything assigns it.
	/// </summary>
	public double[] Samples = new double[0];

	public long EndTime;

	public long Duration;

	public long Threshold = long.MinValue;

	public long LastValue = long.MinValue;

	public long PreviousValue = long.MinValue;

	public long SampleValue = long.MinValue;

	public uint Level;

	public uint Index;

	public uint Scale;

	public uint Flags;

	public uint Mask;

	public long Baseline = long.MinValue;

	public long Origin;

	public long Anchor;

	public long Limit;

	public long Resolution = 8720L;

	public long ClipMin = long.MinValue;

	public long ClipMax = long.MinValue;

	public long ClipLimit = long.MinValue;

	public uint Version;

	public static GlyphTransform DefaultTransform;

	static FontHintParameters()
	{
		// The six coefficients have entries 0 and 3 set to 0.001 and the rest left at zero.
		double[] array = new double[6];
		array[0] = 0.001;
		array[3] = 0.001;
		DefaultTransform = new GlyphTransform(array);
	}
}
