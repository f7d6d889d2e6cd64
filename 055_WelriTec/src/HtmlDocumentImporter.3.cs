/*
 * Runs text through two fixed chains of ordinal substring replacements, each chain held in its own
 * private method of the partial importer. A method fixes an integer key, then passes each
 * two-character literal through ColumnCollection.DecodeString with that key to get a search string
 * and its replacement, and feeds the result of one Replace into the next. Neither method reads or
 * writes fields, so they share no state with the rest of the class and can be called in either
 * order. A caller applying both may still get output that depends on which chain runs first.
 */
using System;

internal partial class HtmlDocumentImporter : DocumentImporterBase, IDisposable
{
	/// <summary>
	/// Applies 39 replacements in the order written, decoding every pair with key 7 and returning
	/// the final string. Each step works on the output of the previous one, so text produced by an
	/// earlier replacement can be matched and rewritten again by a later one. Moving a line
	/// therefore changes the result whenever one replacement string contains a later search string.
	/// A null input fails at the first Replace call with a NullReferenceException.
	/// </summary>
	private string ApplyBulkReplacementsSeven(string input)
	{
		// Held in a local so the same value reaches every DecodeString call below: one edit here
		// alters the input to all 78 decode calls (39 search strings and 39 replacements).
		int key = 7;
		// This is the string overload of Replace, which compares ordinally and case-sensitively
		// and replaces every non-overlapping occurrence from left to right. Strings are immutable,
		// so the result must be reassigned to input for the next line to see it. Both arguments
		// are decoded anew each time the method runs; nothing is cached, so the decode cost is
		// paid on every call.
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("뜨뜪", key), WelriTec.Collections.ColumnCollection.DecodeString("뜨뜫", key));
		// From here on each step sees text already changed by the steps above. For example, if
		// input has one match of the first search string and the first replacement happens to
		// contain this line's search string, that spot is rewritten twice, once by each line.
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("뜭뜮", key), WelriTec.Collections.ColumnCollection.DecodeString("뜯뜰", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("뜱뜲", key), WelriTec.Collections.ColumnCollection.DecodeString("뜳뜴", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("뜵뜶", key), WelriTec.Collections.ColumnCollection.DecodeString("뜷뜸", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("뜹뜺", key), WelriTec.Collections.ColumnCollection.DecodeString("뜻뜼", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("뜽뜾", key), WelriTec.Collections.ColumnCollection.DecodeString("뜿띀", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("띁띂", key), WelriTec.Collections.ColumnCollection.DecodeString("띃띄", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("띅띆", key), WelriTec.Collections.ColumnCollection.DecodeString("띇띈", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("띉띊", key), WelriTec.Collections.ColumnCollection.DecodeString("띋띌", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("띍띎", key), WelriTec.Collections.ColumnCollection.DecodeString("띏띐", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("띑띒", key), WelriTec.Collections.ColumnCollection.DecodeString("띓띔", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("띕띖", key), WelriTec.Collections.ColumnCollection.DecodeString("띗띘", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("띙띚", key), WelriTec.Collections.ColumnCollection.DecodeString("띛띜", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("띝띞", key), WelriTec.Collections.ColumnCollection.DecodeString("띟띠", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("띡띢", key), WelriTec.Collections.ColumnCollection.DecodeString("띣띤", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("띥띦", key), WelriTec.Collections.ColumnCollection.DecodeString("띧띨", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("띩띪", key), WelriTec.Collections.ColumnCollection.DecodeString("띫띬", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("띭띮", key), WelriTec.Collections.ColumnCollection.DecodeString("띯띰", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("띱띲", key), WelriTec.Collections.ColumnCollection.DecodeString("띳띴", key));
		// Every line scans the whole current string once and decodes two literals. An input of
		// length n is therefore scanned 39 times in this method, and the work grows with n times
		// the number of pairs.
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("띵띶", key), WelriTec.Collections.ColumnCollection.DecodeString("띷띸", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("띹띺", key), WelriTec.Collections.ColumnCollection.DecodeString("띻라", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("락띾", key), WelriTec.Collections.ColumnCollection.DecodeString("띿란", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("랁랂", key), WelriTec.Collections.ColumnCollection.DecodeString("랃랄", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("랅랆", key), WelriTec.Collections.ColumnCollection.DecodeString("랇랈", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("랉랊", key), WelriTec.Collections.ColumnCollection.DecodeString("랋람", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("랍랎", key), WelriTec.Collections.ColumnCollection.DecodeString("랏랐", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("랑랒", key), WelriTec.Collections.ColumnCollection.DecodeString("랓랔", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("랕랖", key), WelriTec.Collections.ColumnCollection.DecodeString("랗래", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("랙랚", key), WelriTec.Collections.ColumnCollection.DecodeString("랛랜", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("랝랞", key), WelriTec.Collections.ColumnCollection.DecodeString("랟랠", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("랡랢", key), WelriTec.Collections.ColumnCollection.DecodeString("랣랤", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("랥랦", key), WelriTec.Collections.ColumnCollection.DecodeString("랧램", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("랩랪", key), WelriTec.Collections.ColumnCollection.DecodeString("랫량", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("랭랮", key), WelriTec.Collections.ColumnCollection.DecodeString("랯랰", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("랱랲", key), WelriTec.Collections.ColumnCollection.DecodeString("랳랴", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("략랶", key), WelriTec.Collections.ColumnCollection.DecodeString("랷랸", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("랹랺", key), WelriTec.Collections.ColumnCollection.DecodeString("랻랼", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("랽랾", key), WelriTec.Collections.ColumnCollection.DecodeString("랿럀", key));
		// Last step of this chain. A pair appended after it would run on text already changed by
		// all 38 earlier steps, and nothing above would see its output.
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("럁럂", key), WelriTec.Collections.ColumnCollection.DecodeString("럃럄", key));
		// The caller's own string is left as it was, since Replace builds new strings. Only the
		// returned value carries the changes. If no search string occurs, the returned text has
		// the same content as the input.
		return input;
	}

	/// <summary>
	/// Applies 52 replacements with key 16, working like the key-7 method: decode a pair, call
	/// Replace, reassign, move on. It calls no other member of the class, so its output depends
	/// only on input and the 52 decoded pairs, taken top to bottom. The same ordering rule holds
	/// here: a later line can rewrite what an earlier one produced, never the reverse.
	/// </summary>
	private string ApplyBulkReplacementsSixteen(string input)
	{
		// Passed to all 104 decode calls below (52 pairs). This value differs from the key-7
		// method's, so a literal moved here from that method would be decoded with 16 instead of
		// 7.
		int key = 16;
		// Matching is ordinal, so a difference in letter case or in Unicode normalization between
		// the input and a decoded search string is enough to prevent a match at this or any later
		// line.
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("럪럫", key), WelriTec.Collections.ColumnCollection.DecodeString("러럭", key));
		// As in the other chain, this step runs on the output of the one above, so the two lines
		// cannot be swapped without checking whether either replacement contains the other line's
		// search string.
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("럮럯", key), WelriTec.Collections.ColumnCollection.DecodeString("런럱", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("럲럳", key), WelriTec.Collections.ColumnCollection.DecodeString("럴럵", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("럶럷", key), WelriTec.Collections.ColumnCollection.DecodeString("럸럹", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("럺럻", key), WelriTec.Collections.ColumnCollection.DecodeString("럼럽", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("럾럿", key), WelriTec.Collections.ColumnCollection.DecodeString("렀렁", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("렂렃", key), WelriTec.Collections.ColumnCollection.DecodeString("렄렅", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("렆렇", key), WelriTec.Collections.ColumnCollection.DecodeString("레렉", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("렊렋", key), WelriTec.Collections.ColumnCollection.DecodeString("렍렎", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("렏렐", key), WelriTec.Collections.ColumnCollection.DecodeString("렑렒", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("렓렔", key), WelriTec.Collections.ColumnCollection.DecodeString("렕렖", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("렗렘", key), WelriTec.Collections.ColumnCollection.DecodeString("렙렚", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("렛렜", key), WelriTec.Collections.ColumnCollection.DecodeString("렝렞", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("렟렠", key), WelriTec.Collections.ColumnCollection.DecodeString("렡렢", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("렣려", key), WelriTec.Collections.ColumnCollection.DecodeString("력렦", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("렧련", key), WelriTec.Collections.ColumnCollection.DecodeString("렩렪", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("렫렬", key), WelriTec.Collections.ColumnCollection.DecodeString("렭렮", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("렯렰", key), WelriTec.Collections.ColumnCollection.DecodeString("렱렲", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("렳렴", key), WelriTec.Collections.ColumnCollection.DecodeString("렵렶", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("렷렸", key), WelriTec.Collections.ColumnCollection.DecodeString("령렺", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("렻렼", key), WelriTec.Collections.ColumnCollection.DecodeString("렽렾", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("렿례", key), WelriTec.Collections.ColumnCollection.DecodeString("롁롂", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("롃롄", key), WelriTec.Collections.ColumnCollection.DecodeString("롅롆", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("롇롈", key), WelriTec.Collections.ColumnCollection.DecodeString("롉롊", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("롋롌", key), WelriTec.Collections.ColumnCollection.DecodeString("롍롎", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("롏롐", key), WelriTec.Collections.ColumnCollection.DecodeString("롑롒", key));
		// Around this point the string has already passed through about half of the 52 steps. An
		// input of length n is scanned once per line, 52 times in this method.
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("롓롔", key), WelriTec.Collections.ColumnCollection.DecodeString("롕롖", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("롗롘", key), WelriTec.Collections.ColumnCollection.DecodeString("롙롚", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("롛로", key), WelriTec.Collections.ColumnCollection.DecodeString("록롞", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("롟론", key), WelriTec.Collections.ColumnCollection.DecodeString("롡롢", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("롣롤", key), WelriTec.Collections.ColumnCollection.DecodeString("롥롦", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("롧롨", key), WelriTec.Collections.ColumnCollection.DecodeString("롩롪", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("롫롬", key), WelriTec.Collections.ColumnCollection.DecodeString("롭롮", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("롯롰", key), WelriTec.Collections.ColumnCollection.DecodeString("롱롲", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("롳롴", key), WelriTec.Collections.ColumnCollection.DecodeString("롵롶", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("롷롸", key), WelriTec.Collections.ColumnCollection.DecodeString("롹롺", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("롻롼", key), WelriTec.Collections.ColumnCollection.DecodeString("롽롾", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("롿뢀", key), WelriTec.Collections.ColumnCollection.DecodeString("뢁뢂", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("뢃뢄", key), WelriTec.Collections.ColumnCollection.DecodeString("뢅뢆", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("뢇뢈", key), WelriTec.Collections.ColumnCollection.DecodeString("뢉뢊", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("뢋뢌", key), WelriTec.Collections.ColumnCollection.DecodeString("뢍뢎", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("뢏뢐", key), WelriTec.Collections.ColumnCollection.DecodeString("뢑뢒", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("뢓뢔", key), WelriTec.Collections.ColumnCollection.DecodeString("뢕뢖", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("뢗뢘", key), WelriTec.Collections.ColumnCollection.DecodeString("뢙뢚", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("뢛뢜", key), WelriTec.Collections.ColumnCollection.DecodeString("뢝뢞", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("뢟뢠", key), WelriTec.Collections.ColumnCollection.DecodeString("뢡뢢", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("뢣뢤", key), WelriTec.Collections.ColumnCollection.DecodeString("뢥뢦", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("뢧뢨", key), WelriTec.Collections.ColumnCollection.DecodeString("뢩뢪", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("뢫뢬", key), WelriTec.Collections.ColumnCollection.DecodeString("뢭뢮", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("뢯뢰", key), WelriTec.Collections.ColumnCollection.DecodeString("뢱뢲", key));
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("뢳뢴", key), WelriTec.Collections.ColumnCollection.DecodeString("뢵뢶", key));
		// Final step of this chain. Anything it produces is not revisited by the lines above, so a
		// match created here stays in the returned string unless the caller runs the text through
		// again.
		input = input.Replace(WelriTec.Collections.ColumnCollection.DecodeString("뢷뢸", key), WelriTec.Collections.ColumnCollection.DecodeString("뢹뢺", key));
		// The result reflects all 52 steps in order. Calling this method twice on the same text
		// can give a different result than calling it once, because the second pass can match text
		// created by the first.
		return input;
	}
}
