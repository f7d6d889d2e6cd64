/*
 * Collects a multi-level string sequence as strings kept in insertion order, which ToArray returns
 * as a fresh array.
 */
using System;
using System.Collections;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

/// <summary>
/// 多层级的字符值序列。
/// </summary>
internal class MultiLevelStringCache : DataValue
{
	private readonly ArrayList values = new ArrayList();
	/// <summary>
	/// 初始化 MultiLevelStringCache 类的新实例。
	/// </summary>
	public MultiLevelStringCache(int index)
		: base(index, DmlChartValueType.MultiLvlString) { }

	internal override string FirstItem
	{
		// Throws ArgumentOutOfRangeException from the ArrayList indexer if Add was never called.
		get { return (string)this.values[0]; }
	}

	internal override float ValueCount
	{
		// The count comes from LevelIndex, not from the stored strings. For example, a LevelIndex
		// of 2 gives 3.
		get { return this.LevelIndex + 1; }
	}

	internal override bool IsNumeric
	{
		get { return false; }
	}

	protected override string[] ToArray()
	{
		// A new array is returned, so changing it does not alter the stored list.
		string[] result = new string[this.values.Count];
		this.values.CopyTo(result, 0);
		return result;
	}

	internal void Add(string value)
	{
		this.values.Add(value);
	}
}
