/*
 * Converts between FunctionCode2 values and their string names in both directions. GetName picks a
 * switch branch for the code and returns what RecordTableEnumerator.b gives back. Parse goes the
 * other way through a dictionary of 62 string keys mapped to the integers 0 to 61, then a switch
 * from that integer to an enum member. That dictionary is built on the first Parse call with a
 * non-null name and kept in the shared static LookupTables.LookupTable128, so later calls reuse it
 * rather than rebuilding it. A null or unmatched name yields FunctionCode2.Unknown.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds no instance state; both members are static, and the only state they touch is the shared
/// LookupTables.LookupTable128 field used by Parse.
/// </summary>
internal class FunctionCodeConverter
{
	/// <summary>
	/// Returns the string for a code by choosing one switch branch per member. Each branch,
	/// including Unknown and default, gets its result from RecordTableEnumerator.b with the same
	/// second argument, 8, so a member added to FunctionCode2 without its own case here falls to
	/// the default branch.
	/// </summary>
	internal static string GetName(FunctionCode2 code)
	{
		// Function0 through Function60 are listed in order, 61 members plus Unknown, which is the
		// same count as the 62 entries Parse loads into its table.
		switch (code)
		{
		case FunctionCode2.Function0:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function1:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function2:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function3:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function4:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function5:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function6:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function7:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function8:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function9:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function10:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function11:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function12:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function13:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function14:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function15:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function16:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function17:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function18:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function19:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function20:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function21:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function22:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function23:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function24:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function25:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function26:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function27:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function28:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function29:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function30:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function31:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function32:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function33:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function34:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function35:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function36:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function37:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function38:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function39:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function40:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function41:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function42:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function43:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function44:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function45:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function46:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function47:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function48:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function49:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function50:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function51:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function52:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function53:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function54:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function55:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function56:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function57:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function58:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function59:
			return RecordTableEnumerator.b("", 8);
		case FunctionCode2.Function60:
			return RecordTableEnumerator.b("", 8);
		// Unknown has its own case, and default covers any value outside the listed members, such
		// as an integer cast to FunctionCode2, so such a value still gets a string from the same
		// kind of call instead of an exception.
		case FunctionCode2.Unknown:
			return RecordTableEnumerator.b("", 8);
		default:
			return RecordTableEnumerator.b("", 8);
		}
	}

	/// <summary>
	/// Maps a name back to a code in two steps: a dictionary lookup from string to an integer
	/// index, then a switch from that index to the enum member. For example, a name stored with
	/// index 5 yields Function5, a name stored with index 61 yields Unknown, and a name absent from
	/// the table also yields Unknown.
	/// </summary>
	internal static FunctionCode2 Parse(string name)
	{
		// Receives the index from TryGetValue; it is only read when the lookup succeeds.
		int value;
		// A null name skips both the table build and the lookup and drops straight to the Unknown
		// return at the end, which also keeps TryGetValue from receiving a null key, something
		// Dictionary rejects with an ArgumentNullException.
		if (name != null)
		{
			// Builds the shared table lazily, the first time a non-null name arrives; once
			// LookupTables.LookupTable128 holds a dictionary, later calls go straight to the
			// lookup.
			if (LookupTables.LookupTable128 == null)
			{
				// Initial capacity 62 equals the number of Add calls below, so the dictionary does
				// not have to grow while it is being filled.
				Dictionary<string, int> dictionary = new Dictionary<string, int>(62);
				// Each key comes from RecordTableEnumerator.b with second argument 13 and is
				// paired with a running index from 0 upward; the index, not the insertion order,
				// is what the switch below turns into a code.
				dictionary.Add(RecordTableEnumerator.b("", 13), 0);
				dictionary.Add(RecordTableEnumerator.b("", 13), 1);
				dictionary.Add(RecordTableEnumerator.b("", 13), 2);
				dictionary.Add(RecordTableEnumerator.b("", 13), 3);
				dictionary.Add(RecordTableEnumerator.b("", 13), 4);
				dictionary.Add(RecordTableEnumerator.b("", 13), 5);
				dictionary.Add(RecordTableEnumerator.b("", 13), 6);
				dictionary.Add(RecordTableEnumerator.b("", 13), 7);
				dictionary.Add(RecordTableEnumerator.b("", 13), 8);
				dictionary.Add(RecordTableEnumerator.b("", 13), 9);
				dictionary.Add(RecordTableEnumerator.b("", 13), 10);
				dictionary.Add(RecordTableEnumerator.b("", 13), 11);
				dictionary.Add(RecordTableEnumerator.b("", 13), 12);
				dictionary.Add(RecordTableEnumerator.b("", 13), 13);
				dictionary.Add(RecordTableEnumerator.b("", 13), 14);
				dictionary.Add(RecordTableEnumerator.b("", 13), 15);
				dictionary.Add(RecordTableEnumerator.b("", 13), 16);
				dictionary.Add(RecordTableEnumerator.b("", 13), 17);
				dictionary.Add(RecordTableEnumerator.b("", 13), 18);
				dictionary.Add(RecordTableEnumerator.b("", 13), 19);
				dictionary.Add(RecordTableEnumerator.b("", 13), 20);
				dictionary.Add(RecordTableEnumerator.b("", 13), 21);
				dictionary.Add(RecordTableEnumerator.b("", 13), 22);
				dictionary.Add(RecordTableEnumerator.b("", 13), 23);
				dictionary.Add(RecordTableEnumerator.b("", 13), 24);
				dictionary.Add(RecordTableEnumerator.b("", 13), 25);
				dictionary.Add(RecordTableEnumerator.b("", 13), 26);
				dictionary.Add(RecordTableEnumerator.b("", 13), 27);
				dictionary.Add(RecordTableEnumerator.b("", 13), 28);
				dictionary.Add(RecordTableEnumerator.b("", 13), 29);
				dictionary.Add(RecordTableEnumerator.b("", 13), 30);
				dictionary.Add(RecordTableEnumerator.b("", 13), 31);
				dictionary.Add(RecordTableEnumerator.b("", 13), 32);
				dictionary.Add(RecordTableEnumerator.b("", 13), 33);
				dictionary.Add(RecordTableEnumerator.b("", 13), 34);
				dictionary.Add(RecordTableEnumerator.b("", 13), 35);
				dictionary.Add(RecordTableEnumerator.b("", 13), 36);
				dictionary.Add(RecordTableEnumerator.b("", 13), 37);
				dictionary.Add(RecordTableEnumerator.b("", 13), 38);
				dictionary.Add(RecordTableEnumerator.b("", 13), 39);
				dictionary.Add(RecordTableEnumerator.b("", 13), 40);
				dictionary.Add(RecordTableEnumerator.b("", 13), 41);
				dictionary.Add(RecordTableEnumerator.b("", 13), 42);
				dictionary.Add(RecordTableEnumerator.b("", 13), 43);
				dictionary.Add(RecordTableEnumerator.b("", 13), 44);
				dictionary.Add(RecordTableEnumerator.b("", 13), 45);
				dictionary.Add(RecordTableEnumerator.b("", 13), 46);
				dictionary.Add(RecordTableEnumerator.b("", 13), 47);
				dictionary.Add(RecordTableEnumerator.b("", 13), 48);
				dictionary.Add(RecordTableEnumerator.b("", 13), 49);
				dictionary.Add(RecordTableEnumerator.b("", 13), 50);
				dictionary.Add(RecordTableEnumerator.b("", 13), 51);
				dictionary.Add(RecordTableEnumerator.b("", 13), 52);
				dictionary.Add(RecordTableEnumerator.b("", 13), 53);
				dictionary.Add(RecordTableEnumerator.b("", 13), 54);
				dictionary.Add(RecordTableEnumerator.b("", 13), 55);
				dictionary.Add(RecordTableEnumerator.b("", 13), 56);
				dictionary.Add(RecordTableEnumerator.b("", 13), 57);
				dictionary.Add(RecordTableEnumerator.b("", 13), 58);
				dictionary.Add(RecordTableEnumerator.b("", 13), 59);
				dictionary.Add(RecordTableEnumerator.b("", 13), 60);
				// Index 61 is the last entry and the one the switch maps to Unknown rather than to
				// a FunctionN member.
				dictionary.Add(RecordTableEnumerator.b("", 13), 61);
				// The field is assigned only after all 62 entries are added, so a later call
				// taking this path finds the completed table rather than a partly filled one.
				LookupTables.LookupTable128 = dictionary;
			}
			// No comparer was passed to the dictionary, so the default string equality applies:
			// matching is exact and case-sensitive, and a name that differs only in letter case
			// misses and ends as Unknown.
			if (LookupTables.LookupTable128.TryGetValue(name, out value))
			{
				// Index N maps to FunctionN for N from 0 to 60, the same order in which GetName
				// lists its cases.
				switch (value)
				{
				case 0:
					return FunctionCode2.Function0;
				case 1:
					return FunctionCode2.Function1;
				case 2:
					return FunctionCode2.Function2;
				case 3:
					return FunctionCode2.Function3;
				case 4:
					return FunctionCode2.Function4;
				case 5:
					return FunctionCode2.Function5;
				case 6:
					return FunctionCode2.Function6;
				case 7:
					return FunctionCode2.Function7;
				case 8:
					return FunctionCode2.Function8;
				case 9:
					return FunctionCode2.Function9;
				case 10:
					return FunctionCode2.Function10;
				case 11:
					return FunctionCode2.Function11;
				case 12:
					return FunctionCode2.Function12;
				case 13:
					return FunctionCode2.Function13;
				case 14:
					return FunctionCode2.Function14;
				case 15:
					return FunctionCode2.Function15;
				case 16:
					return FunctionCode2.Function16;
				case 17:
					return FunctionCode2.Function17;
				case 18:
					return FunctionCode2.Function18;
				case 19:
					return FunctionCode2.Function19;
				case 20:
					return FunctionCode2.Function20;
				case 21:
					return FunctionCode2.Function21;
				case 22:
					return FunctionCode2.Function22;
				case 23:
					return FunctionCode2.Function23;
				case 24:
					return FunctionCode2.Function24;
				case 25:
					return FunctionCode2.Function25;
				case 26:
					return FunctionCode2.Function26;
				case 27:
					return FunctionCode2.Function27;
				case 28:
					return FunctionCode2.Function28;
				case 29:
					return FunctionCode2.Function29;
				case 30:
					return FunctionCode2.Function30;
				case 31:
					return FunctionCode2.Function31;
				case 32:
					return FunctionCode2.Function32;
				case 33:
					return FunctionCode2.Function33;
				case 34:
					return FunctionCode2.Function34;
				case 35:
					return FunctionCode2.Function35;
				case 36:
					return FunctionCode2.Function36;
				case 37:
					return FunctionCode2.Function37;
				case 38:
					return FunctionCode2.Function38;
				case 39:
					return FunctionCode2.Function39;
				case 40:
					return FunctionCode2.Function40;
				case 41:
					return FunctionCode2.Function41;
				case 42:
					return FunctionCode2.Function42;
				case 43:
					return FunctionCode2.Function43;
				case 44:
					return FunctionCode2.Function44;
				case 45:
					return FunctionCode2.Function45;
				case 46:
					return FunctionCode2.Function46;
				case 47:
					return FunctionCode2.Function47;
				case 48:
					return FunctionCode2.Function48;
				case 49:
					return FunctionCode2.Function49;
				case 50:
					return FunctionCode2.Function50;
				case 51:
					return FunctionCode2.Function51;
				case 52:
					return FunctionCode2.Function52;
				case 53:
					return FunctionCode2.Function53;
				case 54:
					return FunctionCode2.Function54;
				case 55:
					return FunctionCode2.Function55;
				case 56:
					return FunctionCode2.Function56;
				case 57:
					return FunctionCode2.Function57;
				case 58:
					return FunctionCode2.Function58;
				case 59:
					return FunctionCode2.Function59;
				case 60:
					return FunctionCode2.Function60;
				// Index 61 names Unknown explicitly; any index outside 0 to 61 matches no case and
				// leaves the switch without returning.
				case 61:
					return FunctionCode2.Unknown;
				}
			}
		}
		// Reached for a null name, for a name not in the table, or for an index that no case above
		// handles.
		return FunctionCode2.Unknown;
	}
}
