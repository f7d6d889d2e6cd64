/*
 * Builds named entries by looking each name up in a replaceable color source and pairing the
 * result with a key. The two-argument method creates one entry. The parameterless overload calls
 * it once per hard-coded name/key pair and collects the results in order. Both depend on
 * ColorSource being set when they run. A new provider starts with an ActionFactory, which the
 * setter can replace before lookups are made.
 */
using LanvoDex.Actions;
using System;
using System.Collections;

internal class EntryProvider : IPartRegistry {
	/// <summary>
	/// The setter replaces the lookup source used by every later entry call; entries built earlier
	/// keep the values they already looked up.
	/// </summary>
	public IColorSource ColorSource {
		get {
			return this.colorSource;
		}
		set {
			this.colorSource = value;
		}
	}

	public NamedEntry __n5feceb66ffc86f38d952786c(string name, string key) {
		// Both arguments are checked before the color source is touched, so a null name or key
		// throws without any lookup.
		if (name == null) {
			throw new ArgumentNullException(PdfNamedAction.b("鿪", 6));
		}
		if (key == null) {
			throw new ArgumentNullException(PdfNamedAction.b("鿪", 6));
		}
		// The value comes from looking up the name, while the key is stored as given; name and key
		// can therefore differ in each entry.
		IMeasurable value = this.ColorSource.__n5feceb66ffc86f38d952786c(name);
		return new NamedEntry(key, value);
	}

	/// <summary>
	/// Returns a new list on every call, in the exact order of the Add calls below. Thirty-five
	/// entries are added, and ArrayList grows past the initial capacity of 34 to hold them.
	/// </summary>
	public ArrayList __n5feceb66ffc86f38d952786c() {
		ArrayList arrayList = new ArrayList(34);
		// Several calls below pass identical argument pairs. ArrayList keeps every addition, so
		// those repeat as separate entries rather than being merged.
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿯", 4), PdfNamedAction.b("鿁", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿹", 4), PdfNamedAction.b("鿍", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿀", 4), PdfNamedAction.b("鿄", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿗", 4), PdfNamedAction.b("鿏", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿎", 4), PdfNamedAction.b("鿊", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿐", 4), PdfNamedAction.b("鿂", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿃", 4), PdfNamedAction.b("鿅", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿉", 4), PdfNamedAction.b("鿍", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿆", 4), PdfNamedAction.b("鿐", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿏", 4), PdfNamedAction.b("鿃", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿅", 4), PdfNamedAction.b("鿂", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿂", 4), PdfNamedAction.b("鿇", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿈", 4), PdfNamedAction.b("鿏", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿏", 4), PdfNamedAction.b("鿆", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿅", 4), PdfNamedAction.b("鿃", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿆", 4), PdfNamedAction.b("鿁", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿏", 4), PdfNamedAction.b("鿍", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿈", 4), PdfNamedAction.b("鿏", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿅", 4), PdfNamedAction.b("鿂", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿆", 4), PdfNamedAction.b("鿂", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿇", 4), PdfNamedAction.b("鿆", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿈", 4), PdfNamedAction.b("鿊", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿉", 4), PdfNamedAction.b("鿍", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿍", 4), PdfNamedAction.b("鿏", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿎", 4), PdfNamedAction.b("鿃", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿏", 4), PdfNamedAction.b("鿁", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿌", 4), PdfNamedAction.b("鿆", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿍", 4), PdfNamedAction.b("鿃", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿎", 4), PdfNamedAction.b("鿆", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿅", 4), PdfNamedAction.b("鿅", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿌", 4), PdfNamedAction.b("鿇", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿉", 4), PdfNamedAction.b("鿃", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿅", 4), PdfNamedAction.b("鿀", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿅", 4), PdfNamedAction.b("鿂", 4)));
		arrayList.Add(this.__n5feceb66ffc86f38d952786c(PdfNamedAction.b("鿆", 4), PdfNamedAction.b("鿂", 4)));
		return arrayList;
	}

	/// <summary>
	/// Initialized inline so lookups work without first setting ColorSource.
	/// </summary>
	private IColorSource colorSource = new ActionFactory();
}
