/*
 * Rewrites a string by running it through fixed tables of search-and-replace pairs, one table per
 * private method. Each method holds an integer key, passes it to BookmarkStart.b to decode every
 * search literal and every replacement literal, and hands each pair to String.Replace, carrying
 * the result into the next call. Because the calls are chained, each pair works on the output of
 * all earlier pairs in the same method, so the order of the calls is part of the result. The
 * methods read and write no fields; each depends only on its argument, its local key and
 * BookmarkStart.b.
 */
using System;
using WelriTec;

internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable
{
	/// <summary>
	/// Applies its pairs in the order written, with 11 as the decoding key. String.Replace is
	/// ordinal and case-sensitive, replaces every non-overlapping occurrence from left to right,
	/// and leaves the content unchanged when nothing matches. An input holding none of the search
	/// texts therefore comes back with the same content, and a null value throws a
	/// NullReferenceException at the first Replace.
	/// </summary>
	private string ReplaceBookmarkTokensEleven(string value)
	{
		// The key is used for both the search and the replacement literal of every pair, so
		// changing it alters every decoded string in this method at once, while the other methods
		// keep their own keys.
		int key = 11;
		// Each call reassigns value, so the next pair scans the rewritten text rather than the
		// original input, and text inserted here can be matched by a later search.
		value = value.Replace(BookmarkStart.b("د؝؟؝ٻ؋أ؜ح", key), BookmarkStart.b("ةخخ٭ڃ؜؝خ", key));
		// The encoded literal searched for here is also the replacement output of several later
		// pairs; because those run afterwards, the text they insert is not passed back through
		// this pair and stays in the result.
		value = value.Replace(BookmarkStart.b("ةۆۃۃہۃۄۃج", key), BookmarkStart.b("۫۫۫۬ۆۃۃۄ", key));
		// The literal searched for here is produced again as output further down, and that later
		// output is kept as is, since this pair has already run.
		value = value.Replace(BookmarkStart.b("ۯۀۇھۃۯۀۇۯۀۇ", key), BookmarkStart.b("ۏۆؔ؁۴ۃۄۯۀ", key));
		value = value.Replace(BookmarkStart.b("د؟د؟د؟دأؠ", key), BookmarkStart.b("رؕرؕرؕؓئ", key));
		value = value.Replace(BookmarkStart.b("ۤڜۤۤۢۤ؃", key), BookmarkStart.b("ۦۤۤۦۤ؜؟", key));
		value = value.Replace(BookmarkStart.b("رؕرؕرؕرؐ٫", key), BookmarkStart.b("ۏۆ؋؜رؕ", key));
		value = value.Replace(BookmarkStart.b("رؕرؕرؕرؓج", key), BookmarkStart.b("ۏۆۜؑۤۚ", key));
		value = value.Replace(BookmarkStart.b("۪ۧ׳۪ۭۧۧ׮", key), BookmarkStart.b("ڃۣ۪ۖؑۧ", key));
		value = value.Replace(BookmarkStart.b("رؕرؕرؕرؚ؀", key), BookmarkStart.b("؝؜؝؜؝؜؝ا", key));
		value = value.Replace(BookmarkStart.b("ۜ؟خۥخۥخۥ؃", key), BookmarkStart.b("؝؜؝؜؝؜؝ء", key));
		// This pair and the next map different search literals to one replacement, so distinct
		// inputs converge on the same text, and later pairs cannot tell which input an occurrence
		// came from.
		value = value.Replace(BookmarkStart.b("رؕرؕرؕرؙؼ", key), BookmarkStart.b("ةۆۃۃہۃۄۃج", key));
		value = value.Replace(BookmarkStart.b("رؕرؕرؕرؕؿ", key), BookmarkStart.b("ةۆۃۃہۃۄۃج", key));
		value = value.Replace(BookmarkStart.b("رؕرؕرؕرؑ٪", key), BookmarkStart.b("ۤڜۤۤۢۤ؃", key));
		value = value.Replace(BookmarkStart.b("رؕرؕرؕرؐ٬", key), BookmarkStart.b("ةۆۃۃہۃۄۃج", key));
		value = value.Replace(BookmarkStart.b("رؕرؕرؕرؚؾ", key), BookmarkStart.b("۪ۧתۧۦۭ۪ۧ", key));
		value = value.Replace(BookmarkStart.b("رؕرؕرؕرؕؿ", key), BookmarkStart.b("אۨؼנۭ۫۬", key));
		value = value.Replace(BookmarkStart.b("رؕرؕرؕرؑ٭", key), BookmarkStart.b("ۯۀۇھۃۯۀۇۯۀۇ", key));
		value = value.Replace(BookmarkStart.b("رؕرؕرؕرؒ٬", key), BookmarkStart.b("ڃؘۖۘۖۛۖۙۗۖۖ", key));
		value = value.Replace(BookmarkStart.b("رؕرؕرؕرؙؽ", key), BookmarkStart.b("ة؜؝ٿ٬ٹٽةةه", key));
		value = value.Replace(BookmarkStart.b("ةۄۄ۔ۄۄۄۙ", key), BookmarkStart.b("׮׉؃؃׮ׯ׮׮ר", key));
		value = value.Replace(BookmarkStart.b("۫ۦۧۢۧۨۧۧۧ", key), BookmarkStart.b("رؕرؕرؕػؾ", key));
		value = value.Replace(BookmarkStart.b("ۿ۾ۨ۔ۨۮۨ۲ۨ", key), BookmarkStart.b("رؕرؕرؕػؿ", key));
		value = value.Replace(BookmarkStart.b("ڃڂڄڄڄڂ؋", key), BookmarkStart.b("۪ۧתۧۦۭ۪ۧ", key));
		value = value.Replace(BookmarkStart.b("خ؛خ؛خ؛؝؜", key), BookmarkStart.b("٬ٙٙٙٚٙٙٙ٬", key));
		value = value.Replace(BookmarkStart.b("ۜ؝؞כ؞؟؞ؘ؞", key), BookmarkStart.b("ۜ؝؝כ؞ؘ؞ؙ", key));
		value = value.Replace(BookmarkStart.b("ۣ۬ۧۨۨ۩ۨ۬ۨ", key), BookmarkStart.b("ڃۣ۪۪۪ۖؑۧۧۧ", key));
		value = value.Replace(BookmarkStart.b("ۼۻ۵ۅ۵۵۵ۧ", key), BookmarkStart.b("ڃۣ۪ۖؑۧ۬۬ۮ", key));
		value = value.Replace(BookmarkStart.b("د؛د؛د؛؞؝", key), BookmarkStart.b("ڃۣ۪ۖؑۧۨۨۨۨ", key));
		value = value.Replace(BookmarkStart.b("؁؀־؀؁־؜", key), BookmarkStart.b("رؕرؕرؕػؾ", key));
		value = value.Replace(BookmarkStart.b("؜؜٢؜؜؜ؕؕ", key), BookmarkStart.b("ةۆۃۃہۃۄۃج", key));
		value = value.Replace(BookmarkStart.b("۟ۚۛۖۛۜۖۖۖ۞", key), BookmarkStart.b("ڃ؞ڃ؟؀ڃ؞ڃ", key));
		value = value.Replace(BookmarkStart.b("ۦۡۢ۞ۣۢ۞۫۞", key), BookmarkStart.b("ۤۥۤۥۤۥۤۥ", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		// Returns the text after the last pair; the caller's string is not modified, because each
		// Replace returns a string rather than changing its receiver.
		return value;
	}

	/// <summary>
	/// Applies a second table, decoding each literal with 13, so the same encoded text passed to
	/// BookmarkStart.b here is decoded with a different key than in the other two methods.
	/// </summary>
	private string ReplaceBookmarkTokensThirteen(string value)
	{
		int key = 13;
		value = value.Replace(BookmarkStart.b("د؟د؟د؟دأؠ", key), BookmarkStart.b("رؕرؕرؕرؐ٫", key));
		value = value.Replace(BookmarkStart.b("ۤڜۤۤۢۤ؃", key), BookmarkStart.b("رؕرؕرؕرؐ٥", key));
		value = value.Replace(BookmarkStart.b("۪ۧ׳۪ۭۧۧ׮", key), BookmarkStart.b("رؕرؕرؕرؓج", key));
		value = value.Replace(BookmarkStart.b("ةۆۃۃہۃۄۃج", key), BookmarkStart.b("رؕرؕرؕرؚؾ", key));
		value = value.Replace(BookmarkStart.b("رؕرؕرؕؒة", key), BookmarkStart.b("ڃۖ׫۪ۧۨۨۨ", key));
		value = value.Replace(BookmarkStart.b("ۯۀۇھۃۯۀۇۯۀۇ", key), BookmarkStart.b("رؕرؕرؕرؕؿ", key));
		value = value.Replace(BookmarkStart.b("׮׉؃؃׮ׯ׮׮ר", key), BookmarkStart.b("رؕرؕرؕرؚؾ", key));
		value = value.Replace(BookmarkStart.b("ڃؘۖۘۖۛۖۙۗۖۖ", key), BookmarkStart.b("رؕرؕرؕرؕؿ", key));
		value = value.Replace(BookmarkStart.b("ة؜؝ٿ٬ٹٽةةه", key), BookmarkStart.b("ۤڜۤۤۢۤ؜", key));
		// The output of this pair, and of another a few pairs down, is the literal searched for
		// again near the end of the table, so both insertions are rewritten a second time there.
		value = value.Replace(BookmarkStart.b("ۜ؝؝כ؞ؘ؞ؙ", key), BookmarkStart.b("ةۆۃۃہۃۄۃج", key));
		value = value.Replace(BookmarkStart.b("ۜ؟خۥخۥخۥ؃", key), BookmarkStart.b("ۯۀۇھۃۯۀۇۯۀۇ", key));
		value = value.Replace(BookmarkStart.b("ۼ٭ټڌټٳټ", key), BookmarkStart.b("رؕرؕرؕرؑ٤", key));
		value = value.Replace(BookmarkStart.b("ۘ؛ؚۆۚۓۚۙۚ", key), BookmarkStart.b("رؕرؕرؕرؑ٥ؕ", key));
		value = value.Replace(BookmarkStart.b("ڃڂڄڄڄڂ؋", key), BookmarkStart.b("ةۆۃۃہۃۄۃج", key));
		value = value.Replace(BookmarkStart.b("ڃ١؍٤؍ٻ؍ه", key), BookmarkStart.b("ۤڜۤۤۢۤ؃", key));
		// Repeats an earlier search with a different replacement; since that earlier pair already
		// consumed the occurrences present then, this one applies only to occurrences that the
		// pairs in between put back.
		value = value.Replace(BookmarkStart.b("ۜ؟خۥخۥخۥ؃", key), BookmarkStart.b("؝؜؝؜؝؜؝ء", key));
		value = value.Replace(BookmarkStart.b("ۣۤۧۤۤۥ۩", key), BookmarkStart.b("۪۪۪۪ۧۧۧۧ", key));
		value = value.Replace(BookmarkStart.b("رؕرؕرؕالئ", key), BookmarkStart.b("رؕرؕرؕػؾ", key));
		value = value.Replace(BookmarkStart.b("رؕرؕرؙؕة", key), BookmarkStart.b("ۯۀۇھۃۯۀۇۯۀۇ", key));
		value = value.Replace(BookmarkStart.b("خ؜رؕرؕرؕئ؅", key), BookmarkStart.b("҄ٶץܔٗ٘ٙ", key));
		// From here the table searches again for literals it replaced above; each call acts on
		// whatever occurrences the string holds at this point, including text that intervening
		// pairs inserted, not on the original input.
		value = value.Replace(BookmarkStart.b("۪ۧ׳۪ۭۧۧ׮", key), BookmarkStart.b("U", key));
		value = value.Replace(BookmarkStart.b("ةۆۃۃہۃۄۃج", key), BookmarkStart.b("W", key));
		value = value.Replace(BookmarkStart.b("رؕرؕرؕؒة", key), BookmarkStart.b("X", key));
		// Two earlier pairs insert exactly this search literal, so their output is rewritten again
		// here and the final form comes from both steps.
		value = value.Replace(BookmarkStart.b("ۯۀۇھۃۯۀۇۯۀۇ", key), BookmarkStart.b("Y", key));
		value = value.Replace(BookmarkStart.b("׮׉؃؃׮ׯ׮׮ר", key), BookmarkStart.b("Z", key));
		value = value.Replace(BookmarkStart.b("ڃؘۖۘۖۛۖۙۗۖۖ", key), BookmarkStart.b("س", key));
		value = value.Replace(BookmarkStart.b("ة؅ڃڃ؅ٵ؅٦", key), BookmarkStart.b("]", key));
		value = value.Replace(BookmarkStart.b("ۜ؝؝כ؞ؘ؞ؙ", key), BookmarkStart.b("_", key));
		// Repeats the search of a few pairs above, so it finds only occurrences that came into the
		// string after that pair ran.
		value = value.Replace(BookmarkStart.b("ۯۀۇھۃۯۀۇۯۀۇ", key), BookmarkStart.b("غ", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		value = value.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
		// Returns the rewritten string; as in the other methods, content with no search text in it
		// comes back unchanged.
		return value;
	}

	/// <summary>
	/// Applies a third table, decoding each literal with 9; the same chaining holds, and value must
	/// not be null.
	/// </summary>
	private string ReplaceBookmarkTokensNine(string value)
	{
		int key = 9;
		value = value.Replace(BookmarkStart.b("ۂہہ؂ہہہؐ", key), BookmarkStart.b("زؔؔزؔؗؔ", key));
		value = value.Replace(BookmarkStart.b("ؒ؎؎ؑ؎؏؎؍", key), BookmarkStart.b("ؑؓؓلؓؒؓؒ", key));
		// This literal is both searched for and produced several times in this table: occurrences
		// in the input change at this step, later pairs insert the same literal again, and still
		// later pairs rewrite those insertions.
		value = value.Replace(BookmarkStart.b("ۯۀۇھۃۯۀۇۯۀۇ", key), BookmarkStart.b("ؕأأظأئأء", key));
		value = value.Replace(BookmarkStart.b("ڃ؏ک؏ک؏ک؎؈", key), BookmarkStart.b("ؚ؞؞؞؞؟؞؜", key));
		value = value.Replace(BookmarkStart.b("ۣۤۘ۔ۣۣۣۙۜ", key), BookmarkStart.b("۱ۤۤۤۤۤۤ", key));
		value = value.Replace(BookmarkStart.b("ۂںۂۂ۠ۂہ", key), BookmarkStart.b("۩۩۩۩۩۩۩۩", key));
		value = value.Replace(BookmarkStart.b("ۣۤۗۗۓۗۤۗ", key), BookmarkStart.b("۩۶۸ۘ۷۩۰۩", key));
		value = value.Replace(BookmarkStart.b("ڃۖڅ۞ڇۖڅۖڅ", key), BookmarkStart.b("ڇ۬۬چ۬ڃۮۗ", key));
		value = value.Replace(BookmarkStart.b("۪۪ۧ۱ۭ۪ۧۢۧ", key), BookmarkStart.b("۫ۦ۫ۦ۳ۦۦو", key));
		value = value.Replace(BookmarkStart.b("ةمة؜؝ٿ٬ٹٽةةه", key), BookmarkStart.b("؝ة؝ة؝ة؎ؑ", key));
		value = value.Replace(BookmarkStart.b("ۜۑۂ۟۝۞۝ۘ۝", key), BookmarkStart.b("۔ۺۺۭۺۼۺۺ", key));
		value = value.Replace(BookmarkStart.b("ۜۚۜۜۡۜۜۧۘ", key), BookmarkStart.b("ۘۿۿٲۿ۵ۿۘ", key));
		value = value.Replace(BookmarkStart.b("ۣۤۗۗۓۗۤۤۗ", key), BookmarkStart.b("۫ۥۥۦۥۤۥۤ", key));
		value = value.Replace(BookmarkStart.b("خ؛خ؛خ؛؝؜", key), BookmarkStart.b("ٓٹٹٺٹٵٹ", key));
		// This pair and the next share one output, as do the two pairs after them, so several
		// input forms end up as one text.
		value = value.Replace(BookmarkStart.b("۪۪ۧۧۨۧۧۧ", key), BookmarkStart.b("ئغغةغ؟غ؛غ؛", key));
		value = value.Replace(BookmarkStart.b("د؟د؟د؟دӑ؆", key), BookmarkStart.b("ئغغةغ؟غ؛غ؛", key));
		value = value.Replace(BookmarkStart.b("ڃۣ۪ۖؑۧۨۨۨ", key), BookmarkStart.b("ئ۷۷۴۷۲۷۷", key));
		value = value.Replace(BookmarkStart.b("۪۱ڃۖڅۖڃۖڅ", key), BookmarkStart.b("ئ۷۷۴۷۲۷۷", key));
		value = value.Replace(BookmarkStart.b("ةۆۃۃہۃۄۃج", key), BookmarkStart.b("ؐ؞؞ؓ؞ؑ؞؞", key));
		value = value.Replace(BookmarkStart.b("ۯۀۇھۃۯۀۇۯۀۇ", key), BookmarkStart.b("ؐأأظأئأء", key));
		value = value.Replace(BookmarkStart.b("ؑؗآلآؗآؖ", key), BookmarkStart.b("؞؞؝؞؝؝؞", key));
		// The same search literal was replaced above and is searched again on the next pair; this
		// call consumes the occurrences present now, so the next pair sees only those created
		// after it.
		value = value.Replace(BookmarkStart.b("ڃۣ۪ۖؑۧۨۨۨ", key), BookmarkStart.b("خ؞؞؜؞؝؞؞", key));
		// The literal inserted here is searched for again by a later pair and rewritten there, so
		// this insertion is an intermediate form.
		value = value.Replace(BookmarkStart.b("ڃۣ۪ۖؑۧۨۨۨ", key), BookmarkStart.b("ۯۀۇھۃۯۀۇۯۀۇ", key));
		value = value.Replace(BookmarkStart.b("ۤۗؒ۔ؒۙؒۜؒ", key), BookmarkStart.b("۔ؒؒػؒؒؒ", key));
		value = value.Replace(BookmarkStart.b("ؕؗؔ۔ؔۙؔۜؔ", key), BookmarkStart.b("ؕۿٻۿۿۿۿ", key));
		value = value.Replace(BookmarkStart.b("ۜۑۜۜۦۡۜۦۨ", key), BookmarkStart.b("۳۩۩٭ۮ۩۩۩", key));
		value = value.Replace(BookmarkStart.b("ۣۤۗۗۓۗۤۤۗ", key), BookmarkStart.b("ةۆۃۃہۃۄۃج", key));
		value = value.Replace(BookmarkStart.b("۪۪ۭ۪ۧۧۧۧ", key), BookmarkStart.b("ۯۀۇھۃۯۀۇۯۀۇ", key));
		value = value.Replace(BookmarkStart.b("ڃۖڅۖڇۖڅۖڅ", key), BookmarkStart.b("ۙ؜؜ٷ؜ڄؘ", key));
		// Repeats an earlier search with a different replacement, so it applies only to
		// occurrences that reappeared after that earlier pair.
		value = value.Replace(BookmarkStart.b("ۜۑۜۜۦۡۜۦۨ", key), BookmarkStart.b("۔ۺۺۭۺۼۺۺ", key));
		value = value.Replace(BookmarkStart.b("خ،خخ؎ڃڇر", key), BookmarkStart.b("׮د؛ئۨۨؔة", key));
		value = value.Replace(BookmarkStart.b("ۂںۂۂ١؎٥؛", key), BookmarkStart.b("׮د؛ئۨۨؔة", key));
		// Repeats an earlier pair exactly, so it rewrites only occurrences that the pairs between
		// them produced.
		value = value.Replace(BookmarkStart.b("ةۆۃۃہۃۄۃج", key), BookmarkStart.b("ؐ؞؞ؓ؞ؑ؞؞", key));
		value = value.Replace(BookmarkStart.b("د؟د؟د؟دأؠ", key), BookmarkStart.b("ؐأأظأئأء", key));
		value = value.Replace(BookmarkStart.b("ۯۀۇھۃۯۀۇۯۀۇ", key), BookmarkStart.b("؞؞؝؞؝؝؞", key));
		// The literal this pair inserts is searched for two pairs later and turned into a
		// different text there; the pair in between searches for a different literal and leaves it
		// alone.
		value = value.Replace(BookmarkStart.b("ڃۣ۪ۖؑۧۨۨۨ", key), BookmarkStart.b("ۯۀۇھۃۯۀۇۯۀۇ", key));
		value = value.Replace(BookmarkStart.b("ڃۣ۪ۖؑۧۨۨۨ", key), BookmarkStart.b("ؐ۾ۿۡۤ۾۾۾", key));
		value = value.Replace(BookmarkStart.b("ۯۀۇھۃۯۀۇۯۀۇ", key), BookmarkStart.b("ؐػػغػػػ", key));
		value = value.Replace(BookmarkStart.b("ئ؟ئئؔئؖئؖ", key), BookmarkStart.b("۫۱ۭۣۣۘۤۤ", key));
		// Returns the result of the final pair. If an output text contains a search text, running
		// the result through this method again can change it further.
		return value;
	}
}
