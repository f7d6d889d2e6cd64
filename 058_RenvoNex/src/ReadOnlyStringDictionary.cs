using System;
using System.Web;

/// <summary>
/// Collection class to store the additional parameters of a header value.
/// </summary>
internal class ReadOnlyStringDictionary : System.Collections.Specialized.StringDictionary {
	/// <summary>
	/// Indicates if the collection has been modified or not.
	/// </summary>
	private bool itemModified;

	/// <summary>
	/// Indicates if the collection is readonly, and cannot be updated
	/// </summary>
	private bool readOnly;

	/// <summary>
	/// CTOR
	/// </summary>
	internal ReadOnlyStringDictionary() : base() {
	}

	/// <summary>
	/// CTOR
	/// </summary>
	/// <param name="readOnly">Indicates if the collection is readonly</param>
	internal ReadOnlyStringDictionary(bool readOnly) : base() {
		// Once set here the flag cannot be changed, so every mutator below throws for the
		// instance's whole life.
		this.readOnly = readOnly;
	}

	/// <summary>
	/// Overriden get method for the indexer
	/// </summary>
	public override string this[string key] {
		get {
			return (base[key]);
		} //get
		set {
			if (readOnly)
				throw new System.InvalidOperationException("Readonly collection.");
			// The base class stores keys lower-cased, so lookups ignore case and a repeated name
			// overwrites rather than duplicates.
			base[key] = value;
			itemModified = true;
		} //set
	} //this[string]

	/// <summary>
	/// Notifies if the collection has been modified or not
	/// </summary>
	internal bool Modified {
		get {
			return (itemModified);
		}
		set {
			// Writable so a caller can reset it to false after saving the current state.
			itemModified = value;
		}
	} //Modified

	/// <summary>
	/// Overridden adder method for adding a new parameter to the collection
	/// sets the modified flag to true and all validations in base class add
	/// remains the same.
	/// </summary>
	/// <param name="key">Parameter name</param>
	/// <param name="value">Parameter value</param>
	public override void Add(string key, string value) {
		if (readOnly)
			throw new System.InvalidOperationException("Readonly collection.");
		// Base Add throws on a duplicate key, and in that case the modified flag stays unchanged.
		base.Add(key, value);
		itemModified = true;
	}

	/// <summary>
	/// Overridden clear method for the collection. sets the modified flag.
	/// </summary>
	public override void Clear() {
		if (readOnly)
			throw new System.InvalidOperationException("Readonly collection.");
		base.Clear();
		itemModified = true;
	}

	/// <summary>
	/// Overridden remove method. sets modified to true
	/// </summary>
	/// <param name="key">Key of the name/value pair to be removed</param>
	public override void Remove(string key) {
		if (readOnly)
			throw new System.InvalidOperationException("Readonly collection.");
		base.Remove(key);
		itemModified = true;
	}

	/// <summary>
	/// Parses the additional parameters of a header value and stores them
	/// in the collection.
	/// </summary>
	/// <param name="headerValue">Header value</param>
	/// <param name="startIndex">Position to start parsing from</param>
	internal void ProcessHeader(string headerValue, int startIndex) {
		// Loops once per parameter; returns as soon as no further ';' or '=' is found, so a
		// trailing fragment is dropped quietly rather than rejected.
		while (DateFormatter.itm(headerValue, ref startIndex, false)) {
			startIndex = headerValue.IndexOf(';', startIndex);
			if (startIndex >= 0) {
				//Skip blanks and repeated delimiters
				int position = startIndex;
				while (position < headerValue.Length) {
					if (headerValue[position] != ' ') {
						if (headerValue[position] != ';')
							break;
						startIndex = position;
					}
					position++;
				}
			}
			// Pre-increment steps past the ';'; a header ending on the delimiter stops here.
			if ((startIndex < 0) || (++startIndex >= headerValue.Length))
				return;
			//Get the name of the parameter
			string name = DateFormatter.itt(headerValue, ref startIndex, null);
			if (string.IsNullOrEmpty(name))
				throw new System.FormatException("Invalid character in header value.");
			int nextSemicolon = headerValue.IndexOf(';', startIndex);
			startIndex = headerValue.IndexOf('=', startIndex);
			if ((startIndex < 0) || (nextSemicolon >= 0 && nextSemicolon < startIndex) || (++startIndex >= headerValue.Length))
				return;
			if (!DateFormatter.itm(headerValue, ref startIndex, false))
				throw new System.FormatException("Invalid character in header value.");
			string value;
			// A quoted value ends at the next '"' with no escape handling, so a semicolon inside
			// quotes stays part of the value.
			if (headerValue[startIndex] == '"') { // "value"
				int quoteStart = startIndex + 1;
				if ((startIndex = headerValue.IndexOf('"', quoteStart)) < 0)
					throw new System.FormatException("Invalid character in header value.");
				value = headerValue.Substring(quoteStart, startIndex - quoteStart).Trim(' ', '\t', '\r', '\n');
				// Moves past the closing quote so the next search begins after it.
				startIndex++;
			} else { // value
				int valueStart = startIndex;
				// An unquoted value runs to the next ';' or, if there is none, to the end of the
				// string.
				if ((startIndex = headerValue.IndexOf(';', valueStart)) < 0)
					startIndex = headerValue.Length;
				value = headerValue.Substring(valueStart, startIndex - valueStart).
								Trim(' ', '\t', '\r', '\n');
			}
			// Goes through the indexer, so a read-only instance throws here and a parsed duplicate
			// name keeps the last value.
			this[name] = value;
		}
	}
}
