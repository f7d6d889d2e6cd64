/*
 * Holds a mutable set of public option and state fields with starting values. PreviousTime and
 * every LastTime field start at long.MinValue, and a static constructor builds the shared
 * DefaultTolerances.
 */
using System;

using LanvoDex.Widget;

internal class OptimizerOptions
{
	public bool IsEnabled;
	public UInt32 StepCountLimit;
	public UInt32 RestartCount;
	public UInt32 MinStepCount;
	public UInt32 MaxStepCount;
	public UInt32 EvaluationCount;
	public UInt32 FailureCount;
    public bool UseExactGradient;
	public long StartTick;
	public long MinLogValue = -100;
	public long MaxLogValue = 50;
    public int Dimension;
	public int Order = 2;
	public BindingOptions Tolerances;
	public long PreviousTime = -9223372036854775808;
	/// <summary>
	/// Starts as a box built from four zeros.
	/// </summary>
	public BoundingBox Origin = new BoundingBox(0,0,0,0);
	public long Deadline;
	/// <summary>
	/// Starts as an empty array rather than null.
	/// </summary>
	public double[] Coefficients = new double[0];
	public long LowerBound;
	public long UpperBound;
	public long LastTimeA = -9223372036854775808;
	public long LastTimeB = -9223372036854775808;
	public long LastTimeC = -9223372036854775808;
	public long LastTimeD = -9223372036854775808;
	public uint ProbeCountA;
	public uint ProbeCountB;
	public uint ProbeCountC;
	public uint ProbeCountD;
	public uint ProbeCountE;
    public long LastTimeE = -9223372036854775808;
	public long ProbeTimeA;
	public long ProbeTimeB;
	public long ProbeTimeC;
	public long Seed = 8720;
	public long LastTimeF = -9223372036854775808;
	public long LastTimeG = -9223372036854775808;
	public long LastTimeH = -9223372036854775808;
	public uint ProbeCountF;

    public static BindingOptions DefaultTolerances;

    static OptimizerOptions()
    {
        // Six values, all zero except entries 0 and 3, which are 0.001, are passed to
        // BindingOptions.
        double[] values = new double[6];
        values[0] = 0.001;
        values[3] = 0.001;
        DefaultTolerances = new BindingOptions(values);
    }
};
