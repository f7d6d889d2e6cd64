/*
 * Hands out ids for link targets and reuses an id when the same normalized target is added again.
 * entries maps id to CollectionEntry and targetIndex maps target to the same object, so the
 * four-argument Add updates both together.
 */
using System.Collections;

internal class NamedEntryCollection: IEnumerable {
	private readonly SortedNameList entries;
	private readonly string basePath;
	private readonly SortedNameList targetIndex;
	private int nextId = 1;
	public NamedEntryCollection(string basePath) {
		this.basePath = basePath;
		entries = new SortedNameList(true);
		targetIndex = new SortedNameList(false);
	}
	public int Count {
		get {
			return entries.Count;
		}
	}
	public string BasePath {
		get {
			return basePath;
		}
	}
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
		return this.entries.GetValueList().GetEnumerator();
	}
	public string Add(string value, string target, bool isExternal) {
		if (isExternal) {
			if (UrlUtil.IsRooted(target)) {
				target = " " + target;
				target = UrlUtil.EscapeIfNeeded(target);
			}
		}
		else {
			target = ArchiveBase2.vkb(this.basePath, target);
		}
		// The lookup uses only the normalized target, so a repeat call returns the first id,
		// ignores its new value and isExternal, and does not advance nextId.
		CollectionEntry existing = (CollectionEntry)this.targetIndex[target];
		if (existing != null)
			return existing.alud();
		string result = string.Format(" {0}", this.nextId);
		this.nextId = this.nextId + 1;
		this.Add(result, value, target, isExternal);
		return result;
	}
	public void Add(string id, string value, string target, bool isExternal) {
		CollectionEntry entry = new CollectionEntry(id, value, target, isExternal);
		this.entries[id] = entry;
		this.targetIndex[target] = entry;
	}
	public CollectionEntry GetEntry(string id) {
		return (CollectionEntry)this.entries[id];
	}
	/// <summary>
	/// Scans every entry in turn and returns null when no name matches.
	/// </summary>
	public CollectionEntry FindByName(string name) {
		foreach (CollectionEntry entry in this.entries.GetValueList()) {
			if (entry.alue() == name)
				return entry;
		}
		return null;
	}
}
