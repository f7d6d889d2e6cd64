/*
 * Holds an order key and a low/high pair: sorting compares only order, and IsValid is true only
 * when all three fields are zero.
 */
using System;

internal struct CodeRange : IComparable
{
	public int order;

	public int low;

	public int high;

	public int CompareTo(object obj)
	{
		CodeRange other = (CodeRange)obj;
		return this.order - other.order;
	}

	public bool IsValid
	{
		get
		{
			return this.order == this.low && this.low == this.high && this.high == 0;
		}
	}
}
