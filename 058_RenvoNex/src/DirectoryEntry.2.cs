/*
 * A named tree node whose children sit in a SortedList keyed by string; FindChild returns the
 * child whose key equals the name exactly, or null.
 */
using System.Collections;
internal class DirectoryEntry {
	private readonly string name;
	private readonly SortedList children;
	private readonly uint id;
	/// <summary>
	/// Stays -1, and id 0, when only the name constructor runs.
	/// </summary>
	private readonly long ordinal = -1L;
	internal DirectoryEntry(string A_0) {
		this.name = A_0;
		this.children = new SortedList(ComparerFactory.nhs());
	}
	internal DirectoryEntry(string A_0, uint A_1, long A_2) : this(A_0) {
		this.ordinal = A_2;
		this.id = A_1;
	}
	public string GetName() {
		return this.name;
	}
	public long GetOrdinal() {
		return this.ordinal;
	}
	public SortedList GetChildren() {
		return this.children;
	}
	public uint GetId() {
		return this.id;
	}
	internal DirectoryEntry FindChild(string A_0) {
		foreach (DictionaryEntry dictionaryEntry in this.GetChildren()) {
			if ((string)dictionaryEntry.Key == A_0) {
				return (DirectoryEntry)dictionaryEntry.Value;
			}
		}
		return null;
	}
}
