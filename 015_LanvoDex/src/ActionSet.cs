/*
 * Keeps a PdfDictionary together with an enabled flag, either adopting a caller's dictionary or
 * building a new one from a string value, a name and a boolean. Each setter writes into that same
 * dictionary under keys from PdfNamedAction.b, and Flag hands the dictionary itself out as the
 * IFlagHolder.
 */
using System;
using System.Windows.Controls;

internal class ActionSet: IFlagProvider {
	private PdfDictionary dictionary;
	private bool isEnabled;

	public ActionSet(PdfDictionary dictionary, bool isEnabled) {
		this.dictionary = dictionary;
		this.isEnabled = isEnabled;
	}

	/// <summary>
	/// Dictionaries built here always start enabled, unlike those passed to the other constructor.
	/// </summary>
	public ActionSet(string value, string name, bool flag) {
		dictionary = new PdfDictionary {
			[LanvoDex.Actions.PdfNamedAction.b("", 15)] = new PdfString(value),
			[LanvoDex.Actions.PdfNamedAction.b("", 15)] = new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 15)),
			[LanvoDex.Actions.PdfNamedAction.b("", 15)] = new PdfName(name),
			[LanvoDex.Actions.PdfNamedAction.b("", 15)] = new FlagAction(flag)
		};
		isEnabled = true;
	}

	public IFlagHolder Flag() {
		return dictionary;
	}

	public bool GetIsEnabled() {
		return isEnabled;
	}

	public void SetNamedAction(string value) {
		// Null, empty or whitespace-only values are ignored, so any entry already present stays.
		if (value != null && value.Trim() != "") {
			dictionary[LanvoDex.Actions.PdfNamedAction.b("", 11)] = new PdfString(value);
		}
	}

	/// <summary>
	/// Returns the same key string that SetDestinationName writes under.
	/// </summary>
	public string GetActionName() {
		return LanvoDex.Actions.PdfNamedAction.b("", 14);
	}

	public void SetDestinationName(string value) {
		if (value != null && value.Trim() != "") {
			dictionary[LanvoDex.Actions.PdfNamedAction.b("", 14)] = new PdfString(value);
		}
	}

	/// <summary>
	/// Unlike the string setters, this always overwrites the entry, false included.
	/// </summary>
	public void SetShowState(bool value) {
		dictionary[LanvoDex.Actions.PdfNamedAction.b("", 18)] = new FlagAction(value);
	}
}
