/*
 * Holds mutable public settings fields with their starting values, read and set directly by other
 * code. Many long fields start at long.MinValue, and Solver stays null until it is assigned; the
 * shared matrix is held separately in DefaultSolver.
 */
using System.Drawing;

internal partial class OptimizerSettings
{
	/// <summary>
	/// A single static instance, so every reader of this field gets the same object.
	/// </summary>
	public static AffineMatrix DefaultSolver = new AffineMatrix(new double[6]
	{
		0.001,
		0.0,
		0.0,
		0.001,
		0.0,
		0.0
	});

	public bool IsEnabled;

	public uint SizeA;

	public uint SizeB;

	public uint SizeC;

	public uint SizeD;

	public uint SizeE;

	public uint SizeF;

	public bool IsVerbose;

	public long Offset;

	public long MinValue = -100L;

	public long MaxValue = 50L;

	public int Depth;

	public int Precision = 2;

	public AffineMatrix Solver;

	/// <summary>
	/// Starts at long.MinValue, as do the Threshold and Limit fields below.
	/// </summary>
	public long MinBound = -9223372036854775808L;

	public BoundingBox3 Bounds = new BoundingBox3(0.0, 0.0, 0.0, 0.0);

	public long LowerBound;

	/// <summary>
	/// An empty array rather than null, so Length can be read before any coefficients are set.
	/// </summary>
	public double[] Coefficients = new double[0];

	public long UpperBound;

	public long Target;

	public long ThresholdA = -9223372036854775808L;

	public long ThresholdB = -9223372036854775808L;

	public long ThresholdC = -9223372036854775808L;

	public long ThresholdD = -9223372036854775808L;

	public uint CountA;

	public uint CountB;

	public uint CountC;

	public uint CountD;

	public uint CountE;

	public long ThresholdE = -9223372036854775808L;

	public long StartTime;

	public long EndTime;

	public long Elapsed;

	public long Timeout = 8720L;

	public long LimitA = -9223372036854775808L;

	public long LimitB = -9223372036854775808L;

	public long LimitC = -9223372036854775808L;

	public uint Limit;

	static OptimizerSettings()
	{
	}
}
