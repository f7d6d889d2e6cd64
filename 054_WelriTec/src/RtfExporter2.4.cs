/*
 * Turns a section's document-level compatibility settings into one buffer of text pieces. A single
 * method walks a fixed list of option values in a set order and asks the settings object, through
 * zie().zin, whether each one holds. For every test that passes, it appends the separator field
 * followed by the string from BookmarkStart.b. Some tests append when the option holds and others
 * when it does not, so both set and unset options can add text. Of the section, only its
 * Document.Settings is read, and the separator field is the only other state used.
 */
using System;
using WelriTec;
using LanvoDex;

internal partial class RtfExporter2 : RtfWriterBase, IDisposable {
	/// <summary>
	/// A_0, its Document and its Settings must be non-null, and so must whatever zie() returns, or
	/// the first member access throws a NullReferenceException before any text is added. The number
	/// of pieces equals the number of passing tests. There are 67 tests: 29 add a piece when the
	/// option holds and 38 when it does not. So settings where zin is false for every option yield
	/// 38 pieces, and settings where it is true for every option yield 29.
	/// </summary>
	private RtfExporter2.ContentBuffer BuildSectionContent(WelriTec.Section A_0) {
		// The buffer is created new on each call and handed back, so repeated calls never share or
		// pile up pieces; if no test passes it is returned with nothing added.
		RtfExporter2.ContentBuffer cf1 = new RtfExporter2.ContentBuffer();
		// Pieces are appended in the order the tests appear, which is not numeric order (1, 4, 3,
		// 2, ...). Keep that order when adding or moving a test, since the buffer keeps no record
		// of which option produced which piece. Settings.zie() is called again for each test
		// rather than held in a local.
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)1)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)4)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)3)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)2)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)5)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)6)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)8)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)7)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)9)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)12)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)11)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)23)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)25)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)24)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)19)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		// This is the first test that appends when zin returns false. Here an unset option 16
		// contributes a piece and a set one contributes none, the reverse of the tests above.
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)16)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)32)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)31)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)30)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)33)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)34)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)37)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)39)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)40)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)41)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)42)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		// Tests that append on true still sit among those that append on false, as with 46 here
		// and 22 and 26 further down. Read the sense of each test on its own rather than assuming
		// it from its position.
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)46)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)47)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)44)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)48)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)21)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)15)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)22)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)45)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)26)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)28)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)27)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)36)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		// From this test to the end of the list, 24 of the 29 tests append on a false result; only
		// 17, 38, 10, 20 and the final 23 append on true.
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)63)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)14)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)35)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)17)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)38)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)10)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)61)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)62)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)59)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)52)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)43)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		// This is the last test that appends on true before the end. The 16 tests that follow it,
		// up to option 60, all add a piece only when zin returns false.
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)20)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)56)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)55)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)51)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)13)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)68)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)67)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)49)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)53)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)57)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)64)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)65)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)58)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)66)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)50)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)54)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		if (!A_0.Document.Settings.zie().zin((CompatibilityOption)60)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		// Option 23 is also tested near the top of the list, so when it holds it adds two pieces,
		// one at each of the two positions.
		if (A_0.Document.Settings.zie().zin((CompatibilityOption)23)) {
			cf1.AddText(this.separator + BookmarkStart.b("", 13));
		}
		// The caller receives the buffer. No closing text is appended here, so any terminator or
		// wrapping is left to whoever writes the buffer out.
		return cf1;
	}
}
