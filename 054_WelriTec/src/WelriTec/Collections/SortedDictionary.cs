namespace WelriTec.Collections
{
	/// <summary>
	/// Represents a collection of key/value pairs that are sorted by key based on the IComparable implementation of the key.
	/// </summary>
	/// <typeparam name="TKey">The type of the keys in the collection.</typeparam>
	/// <typeparam name="TValue">The type of the values in the collection.</typeparam>
	public class SortedDictionary<TKey, TValue> : TypedSortedListEx<TKey, TValue> where TKey : System.IComparable
	{
		/// <summary>
		/// Constructor for SortedDictionary.
		/// </summary>
		public SortedDictionary()
		{
		}
	}
}
