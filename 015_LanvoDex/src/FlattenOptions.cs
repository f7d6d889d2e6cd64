/// <summary>
/// Bundles settings whose defaults come from field initializers: zero sizes and counts,
/// long.MinValue for fields such as Anchor, Cursor and Horizon, Iterations of 2, an empty Weights
/// array and a zero Region. The static constructor builds DefaultTolerance once from a fixed
/// six-value array and shares it across all instances. Each instance's Tolerance is left unassigned
/// and does not pick up DefaultTolerance on its own.
/// </summary>
internal class FlattenOptions
{
    public bool IsEnabled = false;

    public uint MinWidth = 0;

    public uint MaxWidth = 0;

    public uint MinHeight = 0;

    public uint MaxHeight = 0;

    public uint Stride = 0;

    public uint Padding = 0;

    public bool IsClosed = false;

    public long StartTime = 0L;

    public long MinDelay = -100L;

    public long MaxDelay = 50L;

    public int Depth;

    public int Iterations = 2;

    public AffineTransform Tolerance;

    public static AffineTransform DefaultTolerance;

    public long MinimumAnchor = long.MinValue;

    public BoundingBox Region = new BoundingBox(0.0, 0.0, 0.0, 0.0);

    public long Deadline;

    public double[] Weights = new double[] { };

    public long Budget;

    public long Limit;

    public long Anchor = long.MinValue;

    public long Origin = long.MinValue;

    public long Cursor = long.MinValue;

    public long Marker = long.MinValue;

    public uint Columns;

    public uint Rows;

    public uint Cuts;

    public uint Threads;

    public uint Retries;

    public long Mark = long.MinValue;

    public long TimeStamp;

    public long Shift;

    public long Duration;

    public long Timeout = 8720L;

    public long Horizon = long.MinValue;

    public long Window = long.MinValue;

    public long Ceiling = long.MinValue;

    public uint Seed = 0;

    public FlattenOptions()
    {
    }

    static FlattenOptions()
    {
        double[] xa33 = new double[] { 0.001, 0.0, 0.0, 0.001, 0.0, 0.0 };
        DefaultTolerance = new AffineTransform(xa33);
    }
}
