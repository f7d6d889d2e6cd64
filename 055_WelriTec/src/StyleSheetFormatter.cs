/*
 * Gives each style a name that is unique within the formatter. It keeps lookups from style index
 * and from style id to that name, plus per-index lists of localized names. Every name is
 * registered in numberedFont, so later names get another numeric suffix.
 */
using System.Collections;
using WelriTec.Documents;
using System.Text.RegularExpressions;

internal class StyleSheetFormatter
{
	private readonly Hashtable stylesheetNameByIndex = new Hashtable ();
	private readonly Hashtable stylesheetIdByName = new Hashtable ();
	private readonly Hashtable styleLocalizationsByIndex = new Hashtable ();
	private readonly FixedSizedStringRegionsGenerator numberedFont = new FixedSizedStringRegionsGenerator();

	private void TransformStyle (Style s) {
		string styleName;
		if (s.BuiltIn) {
			styleName = StyleIdIdentifierList.ToString (s.StyleIdentifier,s.Name);
			styleName = StyleIdIdentifierList.ToBuiltInName (styleName);
		} else {
			styleName = s.Name;
		}

		int ist = s.Istd;
		string name = ProcessWithCurly (styleName, string.Empty);
		// Hashtable.Add throws on a repeated Istd, while a repeated StyleId below just takes the
		// latest name.
		stylesheetNameByIndex.Add (ist, name);

		if (stylesheetIdByName.ContainsKey (s.StyleId)) {
			stylesheetIdByName [s.StyleId] = name;
		} else {
			stylesheetIdByName.Add (s.StyleId, name);
		}

		string localize = s.Document.Styles.GetStyleResName(s, false);
		if (!StringHelper.HasValue (localize)) {
			return;
		}

		string[] localizeArr = localize.Split (',');
		// Runs from last to first, so when the base name is taken the last entry claims the lowest
		// free suffix.
		for (int localizeIndex = localizeArr.Length - 1; localizeIndex >= 0; localizeIndex--) {
			localizeArr [localizeIndex] = ProcessWithCurly (name, localizeArr [localizeIndex]);
		}
		styleLocalizationsByIndex.Add (ist, localizeArr);
	} // transformStyle

	private string Match (string match) {
		// Always appends a number and returns the first free one from zero. For "Normal", with
		// "Normal0" taken and "Normal1" free, this gives "Normal1".
		int number = 0;
		string val = match + number;

		while (numberedFont.StringAppearsIn (val)) {
			val = match + number;
			number++;
		}

		return val;
	} // match

	private string ProcessWithCurly (string fallback, string name) {
		// Strips every region-name occurrence; an empty result falls back to the given name.
		string addend = name.Replace (numberedFont.RegionName, string.Empty);

		if (addend == string.Empty) {
			addend = fallback;
		}

		addend = Match (addend);
		numberedFont.AddString (addend);
		return addend;
	}

	internal string StyleSheetIdByIndex(int index) {
		// An index or id never added returns null here.
		return (string) stylesheetNameByIndex [index];
	} // StyleSheetIdByIndex

	internal string StyleSheetNameById(string styleName) {
		return (string) stylesheetIdByName [styleName];
	} // StyleSheetNameById

	internal string[] StyleLocalizationByIndex(int index) {
		return ((string[]) styleLocalizationsByIndex[index]);
	} // styleLocalizationByIndex

	static StyleSheetFormatter () {
		styleMatchRegex = new Regex (@"[a-zA-Z]+[1-9]", RegexOptions.Compiled | RegexOptions.Singleline);
	}

	private static readonly Regex styleMatchRegex;
} // class StyleSheetFormatter
