/*
 * Singleton comparer that casts both objects to string and compares them with
 * string.CompareOrdinal.
 */
using System.Collections;
internal class OrdinalStringComparer : IComparer {
	public static readonly IComparer Instance = new OrdinalStringComparer();
	private OrdinalStringComparer() { }
	public int Compare(object A_0, object A_1) {
		return string.CompareOrdinal( (string)A_0, (string)A_1);
	}
}
