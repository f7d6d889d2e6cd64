/*
 * Converts between enum values and text names: ToRecordName turns a FontFamilyKind into a string
 * produced by RecordTableEnumerator.Decode, and ParseRecordIdentifier turns a string back into a
 * PageOrientation through a lookup table. The lookup table is built on the first call from 27
 * decoded strings, each paired with its position 0 to 26. It is cached in the shared static
 * FunctionTable.RecordIdentifiers, so later calls only do a dictionary lookup and then a switch on
 * the stored position. Unmatched input never throws: each method sends it to a single fallback
 * result instead.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellTokenMapper {
	/// <summary>
	/// Each case decodes its own literal with the same local key, so a new FontFamilyKind member
	/// needs its own case here to get a distinct name. Any value not listed, including an integer
	/// cast to the enum, falls to the default branch and still receives a decoded string rather
	/// than an exception.
	/// </summary>
	internal static string ToRecordName(FontFamilyKind mode) {
		// The key is passed to every branch, so changing it changes the output of every case at
		// once.
		int key = 5;
		switch (mode) {
		case FontFamilyKind.A:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AZ:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AL:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AK:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.X:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.Y:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.G:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.H:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.T:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.I:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.F:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.V:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.M:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.E:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.BA:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.N:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.Z:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.B:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.C:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AD:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.L:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AF:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AG:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.BB:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.O:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.K:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.J:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AE:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.BC:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AH:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AI:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.R:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.S:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.D:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.W:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AA:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AT:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.P:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.Q:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.BD:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.U:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AB:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AC:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AM:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AN:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AO:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AP:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AQ:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AR:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AS:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AU:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AV:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AW:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AX:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AJ:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AY:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.BE:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.BF:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.BG:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.BH:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.BI:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.BJ:
			return RecordTableEnumerator.Decode("", key);
		// Reached by any enum value without its own case above.
		default:
			return RecordTableEnumerator.Decode("", key);
		}
	}

	/// <summary>
	/// Returns Item25 in three situations: null input, a string missing from the table, and the
	/// string stored at position 12. Callers cannot tell these apart from the result alone.
	/// Matching uses the dictionary's default string comparer, which is ordinal and case-sensitive.
	/// </summary>
	internal static PageOrientation ParseRecordIdentifier(string identifier) {
		// This key differs from the one in ToRecordName, so the strings in this table are decoded
		// independently of the names produced there.
		int key = 13;
		int index;
		// The check must come before TryGetValue, which throws ArgumentNullException for a null
		// key.
		if (identifier == null) {
			return PageOrientation.Item25;
		}
		// Only the first call, or any call made while the shared field is still null, builds the
		// table; every later call reuses the cached dictionary.
		if (FunctionTable.RecordIdentifiers == null) {
			// The capacity equals the number of entries added below, so the dictionary does not
			// resize while it is filled.
			Dictionary<string, int> identifiers = new Dictionary<string, int>(27);
			// Each value is the position that the switch below turns into a PageOrientation.
			// Reordering these Add calls, or inserting one, shifts the mapping unless the switch
			// cases are changed to match.
			identifiers.Add(RecordTableEnumerator.Decode("", key), 0);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 1);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 2);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 3);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 4);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 5);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 6);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 7);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 8);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 9);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 10);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 11);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 12);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 13);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 14);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 15);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 16);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 17);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 18);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 19);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 20);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 21);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 22);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 23);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 24);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 25);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 26);
			// The field is assigned only after all 27 entries are added, so a partly filled
			// dictionary is never published through it.
			FunctionTable.RecordIdentifiers = identifiers;
		}
		// A string that is absent from the table gets the same fallback as a null input.
		if (!FunctionTable.RecordIdentifiers.TryGetValue(identifier, out index)) {
			return PageOrientation.Item25;
		}
		// Each case number must match the value given to one Add call above. For example, the
		// string added with 9 comes back as Width, and the one added with 10 as Height.
		switch (index) {
		case 0:
			return PageOrientation.Scenarios;
		case 1:
			return PageOrientation.ScenarioRecordsOffset;
		case 2:
			return PageOrientation.ConsolidationMethod;
		case 3:
			return PageOrientation.CloseButton;
		case 4:
			return PageOrientation.Theme;
		case 5:
			return PageOrientation.SheetName;
		case 6:
			return PageOrientation.Version;
		case 7:
			return PageOrientation.KeepAlive;
		case 8:
			return PageOrientation.Layout;
		case 9:
			return PageOrientation.Width;
		case 10:
			return PageOrientation.Height;
		case 11:
			return PageOrientation.Aspect;
		// Position 12 yields the same value as the fallback, so a match here looks the same as a
		// miss to the caller.
		case 12:
			return PageOrientation.Item25;
		case 13:
			return PageOrientation.VariableRowHeight;
		case 14:
			return PageOrientation.Name;
		case 15:
			return PageOrientation.ScenariosAttrOffset;
		case 16:
			return PageOrientation.HidePrompt;
		case 17:
			return PageOrientation.PromptBoxOptions;
		case 18:
			return PageOrientation.MinRefreshableVersion;
		case 19:
			return PageOrientation.Item23;
		case 20:
			return PageOrientation.Item24;
		case 21:
			return PageOrientation.ShowErrorMessages;
		case 22:
			return PageOrientation.Tag;
		case 23:
			return PageOrientation.NeedPassword;
		case 24:
			return PageOrientation.Item26;
		case 25:
			return PageOrientation.Result;
		case 26:
			return PageOrientation.Topzone;
		// Covers any stored position outside 0 to 26, which the Add calls above never produce.
		default:
			return PageOrientation.Item25;
		}
	}
}
