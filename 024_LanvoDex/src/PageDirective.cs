/*
 * Builds the text of an @page directive from its body followed by the entries in its
 * MarginBoxEntry list.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Model;

internal class PageDirective : DirectiveBase {

	private List<MarginBoxEntry> pageSelectors;

	#region Constructors
	internal PageDirective()
		: base(DirectiveType.Page) {
		pageSelectors = new List<MarginBoxEntry>();
	}
	#endregion

	#region Properties
	/// <summary>
	/// Returns the live list, so entries callers add here appear in BuildText.
	/// </summary>
	public List<MarginBoxEntry> Rules {
		get {
			return pageSelectors;
		}
	}

	#endregion

	#region Directive Members

	public override string BuildText() {
		StringBuilder sb = new StringBuilder();

		sb.AppendFormat("@page {0}", GetBody());

		if (Rules.Count > 0) {
			// Drops the last character of the body text before the entries. Both branches append a
			// comma, so every entry, including the last, is followed by one.
			sb.Remove(sb.Length - 1, 1);
			for (int i = 0; i < Rules.Count; i++) {
				sb.Append(Rules[i]);
				if (i != Rules.Count - 1) {
					sb.Append(",");
				} else {
					sb.Append(",");
				}

			}
		}
		return sb.ToString();
	}

	#endregion
}
