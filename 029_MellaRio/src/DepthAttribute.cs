/*
 * Carries a depth for a field, either one value that must lie in 1 to 3 or a per-index array,
 * together with a target type that defaults to RelativeRefPtg.
 */
using System;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
internal sealed class DepthAttribute : Attribute
{
	private int depth = 1;

	private int[] values;

	private Type targetType;

	public int Depth => depth;

	/// <summary>
	/// With values {2, 5}, this[1] gives 5 while this[4] or this[-1] gives Depth, which stays 1 for
	/// the array constructors.
	/// </summary>
	public int this[int index]
	{
		get
		{
			if (values == null || index < 0 || index >= values.Length)
			{
				return Depth;
			}
			return values[index];
		}
	}

	public int ValueCount
	{
		get
		{
			if (values == null)
			{
				return 0;
			}
			return values.Length;
		}
	}

	public Type TargetType => targetType;

	private DepthAttribute()
	{
	}

	public DepthAttribute(int depth)
	{
		if (depth < 1)
		{
			throw new ArgumentOutOfRangeException();
		}
		if (depth <= 3)
		{
			this.depth = depth;
			targetType = typeof(RelativeRefPtg);
			return;
		}
		throw new ArgumentOutOfRangeException();
	}

	public DepthAttribute(params int[] values)
		: this(typeof(RelativeRefPtg), values)
	{
	}

	public DepthAttribute(Type type, params int[] values)
	{
		// The array is copied, so later edits to the caller's array do not change the attribute.
		this.values = new int[values.Length];
		values.CopyTo(this.values, 0);
		targetType = type;
	}

	public DepthAttribute(Type type, int depth)
	{
		targetType = type;
		this.depth = depth;
	}
}
