using System;
using System.Collections;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// Represents a collection of conditional formats. Implements <see cref="T:MellaRio.Core.IConditionalFormats">IConditionalFormats</see>.
/// </summary>
internal class ConditionalFormatsCollection : XlsObject, IConditionalFormats
{
	#region Fields
	RangeCollection2 m_ranges;
	#endregion 
	
	#region Constructors
	/// <summary>
	/// Initializes a new instance of the <see cref="ConditionalFormatsCollection"/> class.
	/// </summary>
	/// <param name="book">Parent workbook object.</param>
	/// <param name="parent">Parent object.</param>
	internal ConditionalFormatsCollection(ApplicationImplementation book, object parent)
		: base(book, parent)
	{
		
	}
	#endregion
	
	#region Methods
	private void FindParents()
	{
		m_ranges = this.FindParent(typeof(RangeCollection2)) as RangeCollection2;

		if (m_ranges == null)
			throw new ArgumentOutOfRangeException("Range", "Range");
	}
	private void Init()
	{
		throw new NotSupportedException();
	}

	#endregion

	#region IConditionalFormats Members

	/// <summary>
	/// Gets the conditional formats of the range at the specified index.
	/// </summary>
	/// <param name="index">Index of the range.</param>
	/// <returns></returns>
	public IConditionalFormats GetFormatsAt(int index)
	{
		if (m_ranges == null)
			FindParents();

		return ((XlsRange)m_ranges[index]).ConditionalFormats;
	}

	/// <summary>
	/// Gets the number of ranges.
	/// </summary>
	/// <returns></returns>
	public int GetRangeCount()
	{
		if (m_ranges == null)
			FindParents();

		return m_ranges.Count;
	}

	/// <summary>
	/// Gets the count.
	/// </summary>
	/// <value></value>
	int IConditionalFormats.Count
	{
		get
		{
			return 0;
		}
	}

	/// <summary>
	/// Not supported.
	/// </summary>
	IConditionalFormat IConditionalFormats.this[int index]
	{
		get
		{
			throw new NotSupportedException();
		}
	}

	#endregion

	#region IConditionalFormats Members

	/// <summary>
	/// Adds the condition.
	/// </summary>
	/// <returns></returns>
	public IConditionalFormat AddCondition()
	{
		GetFormatsAt(0).AddCondition();
		int firstFormat = GetFormatsAt(0).Count - 1;
		Init();
		IConditionalFormats formats = this;
		return formats[firstFormat];
	}

    /// <summary>
    /// Removes all conditional formats for the range
    /// </summary>
    public void Remove()
    {
        throw new NotSupportedException();
    }
    /// <summary>
    /// Removes the specified condition at the specified index.
    /// </summary>
    /// <param name="iIndex">Index of condition.</param>
    public void RemoveAt(int iIndex)
    {
        throw new NotSupportedException();
    }

    #endregion

    #region IEnumerable Members

    /// <summary>
    /// Not supported.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return null;
    }

	/// <summary>
	/// Locks all conditionals formats.
	/// </summary>
	public void BeginUpdate()
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Unlocks all conditional formats.
	/// </summary>
	public void EndUpdate()
	{
		throw new NotSupportedException();
	}
    #endregion
}
