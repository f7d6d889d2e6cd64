/*
 * Holds seven public unsigned 32-bit counters that callers read and change directly.
 */
using System;

internal class CounterSet
{
	public UInt32 Counter1;

	public UInt32 Counter2;

	public UInt32 Counter3;

	public UInt32 Counter4;

	public UInt32 Counter5;

	public UInt32 Counter6;

	public UInt32 Counter7;

	public CounterSet()
	{
		// Every counter starts at zero, the same value the fields would get by default.
		this.Counter1 = 0u;
		this.Counter2 = 0u;
		this.Counter3 = 0u;
		this.Counter4 = 0u;
		this.Counter5 = 0u;
		this.Counter6 = 0u;
		this.Counter7 = 0u;
	}
}
