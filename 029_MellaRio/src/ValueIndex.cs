/*
 * Groups source indexes by their value, with numeric groups in ascending order and error groups
 * ordered by GetPriorityRank. After each insertion, if there are more groups than Limit, one group
 * is dropped from the front when Unique is true and from the back otherwise. ToHashtable then maps
 * each index in the remaining groups to true.
 */
using System.Collections;
/// <summary>
/// 按值对序号进行分组，分组数超过限定数量时删除一端的分组
/// </summary>
internal class ValueIndex
{
	/// <summary>
	/// 为true时超出限定数量删除最前面的分组，否则删除最后面的分组
	/// </summary>
	internal bool Unique;
	/// <summary>
	/// 按值从小到大排列的分组列表
	/// </summary>
	private ArrayList groups;
	/// <summary>
	/// 允许保存的分组数量
	/// </summary>
	internal int Limit;
	/// <summary>
	/// 构造函数
	/// </summary>
	internal ValueIndex(bool bByRow, int baseNumber)
	{
		this.Unique = bByRow;
		this.groups = new ArrayList();
		this.Limit = baseNumber;
	}
	/// <summary>
	/// 将新的值添加到列表中
	/// </summary>
	/// <param name="val">值</param>
	/// <param name="nSrcIndex">原有系列的顺序</param>
	internal void AddValue(object val, int nSrcIndex)
	{
		if (val == null)
		{
			// A null value counts as 0.0, so it joins any group of zeros.
			AddNumber(0.0, nSrcIndex);
		}
		else if (val is double)
		{
			AddNumber((double)val, nSrcIndex);
		}
		else
		{
			// Any other non-double value is cast to ErrorValue, and the cast throws
			// InvalidCastException if the value is some other type.
			ErrorValue objSourceRefer = (ErrorValue)val;
			this.AddErrorValue(objSourceRefer, nSrcIndex);
		}
	}
	/// <summary>
	/// 处理double类型的值
	/// </summary>
	/// <param name="val">值</param>
	/// <param name="nSrcIndex">原有系列的顺序</param>
	private void AddNumber(double val, int nSrcIndex)
	{
		ValueGroup pSerie = null;
		bool bIsFind = false;
		for (int i = 0; i < this.groups.Count; i++)
		{
			pSerie = (ValueGroup)groups[i];
			// An error group is never compared: reaching one inserts the number before it. For
			// example, [1,3,#err] plus 5 becomes [1,3,5,#err], and plus 2 becomes [1,2,3,#err].
			if (!(pSerie.tuv is ErrorValue))
			{
				double oldValue = (double)pSerie.tuv;
				if (val == oldValue)
				{
					pSerie.tuw.Add(nSrcIndex);
					bIsFind = true;
					break;
				}
				if (!(val < oldValue))
				{
					continue;
				}
			}
			ValueGroup objNewSeries = new ValueGroup();
			objNewSeries.tuv = val;
			objNewSeries.tuw.Add(nSrcIndex);
			this.groups.Insert(i, objNewSeries);
			bIsFind = true;
			break;
		}
		if (!bIsFind)
		{
			ValueGroup objNewSeries = new ValueGroup();
			objNewSeries.tuv = val;
			objNewSeries.tuw.Add(nSrcIndex);
			this.groups.Add(objNewSeries);
		}
		//超过规定数量则删除一端的分组
		if (this.groups.Count > this.Limit)
		{
			if (this.Unique)
			{
				this.groups.RemoveAt(0);
			}
			else
			{
				this.groups.RemoveAt(this.groups.Count - 1);
			}
		}
	}
	/// <summary>
	/// 处理错误值
	/// </summary>
	/// <param name="val">值</param>
	/// <param name="nSrcIndex">原有系列的顺序</param>
	private void AddErrorValue(ErrorValue val, int nSrcIndex)
	{
		ValueGroup pSerie = null;
		int nNewValue = SpreadsheetUtilities.GetPriorityRank(val.GetCode());
		int nOldValue = -1;
		bool bIsFind = false;
		for (int i = 0; i < this.groups.Count; i++)
		{
			pSerie = (ValueGroup)groups[i];
			// Numeric groups are skipped. The error goes before the first error group of higher
			// rank, or at the very end if there is none.
			if (pSerie.tuv is ErrorValue)
			{
				nOldValue = SpreadsheetUtilities.GetPriorityRank(((ErrorValue)pSerie.tuv).GetCode());
				if (nNewValue == nOldValue)
				{
					pSerie.tuw.Add(nSrcIndex);
					bIsFind = true;
					break;
				}
				else if (nNewValue < nOldValue)
				{
					ValueGroup objNewSeries = new ValueGroup();
					objNewSeries.tuv = val;
					objNewSeries.tuw.Add(nSrcIndex);
					this.groups.Insert(i, objNewSeries);
					bIsFind = true;
					break;
				}
			}
		}
		if (!bIsFind)
		{
			ValueGroup objNewSeries = new ValueGroup();
			objNewSeries.tuv = val;
			objNewSeries.tuw.Add(nSrcIndex);
			this.groups.Add(objNewSeries);
		}
		//超过规定数量则删除一端的分组
		if (this.groups.Count > this.Limit)
		{
			if (this.Unique)
			{
				this.groups.RemoveAt(0);
			}
			else
			{
				this.groups.RemoveAt(this.groups.Count - 1);
			}
		}
	}
	/// <summary>
	/// 将分析的结果输出
	/// 结果格式: 以序号为key, true为value
	/// </summary>
	internal Hashtable ToHashtable()
	{
		Hashtable rltTab = new Hashtable();
		ValueGroup objSer = null;
		for (int i = 0; i < this.groups.Count; i++)
		{
			objSer = (ValueGroup)groups[i];
			for (int j = 0; j < objSer.tuw.Count; j++)
			{
				// Hashtable.Add throws on a duplicate key, so a source index added more than once
				// makes this call fail.
				rltTab.Add(objSer.tuw[j], true);
			}
		}
		return rltTab;
	}
}
