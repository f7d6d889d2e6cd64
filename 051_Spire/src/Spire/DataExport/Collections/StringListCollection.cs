// String list of the export library (no folder holds it), written from its callers: Add, the
// indexer, Count and Clear.
using System.Collections;

namespace Spire.DataExport.Collections
{
	public class StringListCollection : CollectionBase
	{
		public int Add(string value)
		{
			return InnerList.Add(value);
		}

		public string this[int index]
		{
			get { return (string)InnerList[index]; }
			set { InnerList[index] = value; }
		}
	}
}
