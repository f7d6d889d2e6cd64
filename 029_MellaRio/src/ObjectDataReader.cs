/*
 * Exposes a collection of objects as a forward-only record reader. Each Read advances one
 * enumerator over the items, and both indexers read a property of the current item through its
 * PropertyDescriptor, by position or by name. Field names are reported upper-cased, while the
 * lookup table keeps the original names.
 */
using System.Collections;
using System.ComponentModel;

internal class ObjectDataReader : DataRecordBase {
	internal string[] upperNames;

	internal ICollection items;

	private Hashtable descriptorsByName;

	private IEnumerator enumerator;

	private PropertyDescriptorCollection descriptors;

	internal ObjectDataReader(ICollection source, PropertyDescriptorCollection properties) {
		items = source;
		descriptors = properties;
		upperNames = new string[descriptors.Count];
		descriptorsByName = new Hashtable(descriptors.Count);
		for (int i = 0; i < properties.Count; i++) {
			upperNames[i] = properties[i].Name.ToUpper();
			descriptorsByName.Add(properties[i].Name, properties[i]);
		}
		enumerator = items.GetEnumerator();
	}

	public string[] FieldNames() {
		return upperNames;
	}

	public int FieldCount() {
		return items.Count;
	}

	public void Reset() {
		enumerator = items.GetEnumerator();
	}

	/// <summary>
	/// Both indexers read enumerator.Current, so they are only meaningful after Read has returned
	/// true.
	/// </summary>
	public object this[int index] => descriptors[index].GetValue(enumerator.Current);

	/// <summary>
	/// The default Hashtable compares keys case-sensitively, so the name must match the declared
	/// property name rather than the upper-cased form from FieldNames.
	/// </summary>
	public object this[string name] => ((PropertyDescriptor)descriptorsByName[name]).GetValue(enumerator.Current);

	public bool Read() {
		if (enumerator == null) {
			return false;
		}
		return enumerator.MoveNext();
	}
}
