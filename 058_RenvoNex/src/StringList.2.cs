using System;
using System.Collections;
using System.Text;

/// <summary>
/// An ordered list of strings that is built by splitting on commas and written back out joined with
/// commas.
/// </summary>
class StringList
{
	private IList collData;
    public StringList()
	{
		this.collData = new ArrayList();
	}

	public StringList(string strSource)
	{
		this.collData = new ArrayList();
		StringTokenizer splitter= new StringTokenizer(strSource, ",");
		while(splitter.HasMoreTokens())
		{
			collData.Add(splitter.NextToken());
		}
	}
	public override string ToString()
	{
		StringBuilder ret = new StringBuilder();
		foreach( object item in this.collData)
		{
			// Items are not escaped, so an item that contains a comma splits into two on the next
			// parse.
			ret.Append(item).Append(',');
		}
		// Drops the trailing comma; an empty list gives "".
		if( ret.Length > 0)
			return ret.ToString(0,ret.Length-1);
		return ret.ToString();
	}
	public bool Add(string strAdd)
	{
		return this.collData.Add(strAdd) >= 0;
	}
	public IEnumerator GetEnumerator()
	{
		return this.collData.GetEnumerator();
	}
	/// <summary>
	/// Removes the passed string from the class instance
	/// </summary>
	/// <param name="item">Item to remove</param>
	/// <returns> True if the item was in the list
	/// </returns>
	public bool Remove(string item)
	{
		// The check comes before the removal, because IList.Remove gives no result. Only the first
		// match is removed.
		bool retVal = this.collData.Contains(item);
		this.collData.Remove(item);
		return retVal;
	}

	public int Count
	{
		get
		{
			return this.collData.Count;
		}
	}

	public virtual bool IsEmpty
	{
		get
		{
			return this.collData.Count == 0;
		}
	}
}
