/// <summary>
/// This type holds static tables only. Its nested types contribute the delegate instances and the
/// code constants that the entries refer to.
/// </summary>
internal sealed class LexerTables {
	/// <summary>
	/// This is indexed by token number and holds 137 slots, 0 to 136. Only 14 slots carry an entry;
	/// every other slot stays at default(TokenInfo), and readers must treat such a slot as having
	/// no mapping.
	/// </summary>
	internal static TokenInfo[] TokenInfos;

	/// <summary>
	/// This is indexed by rule number and holds 120 slots, 0 to 119. A slot left at
	/// default(MessageParts) has no kind, no count and no keyword list, so a reader must not expect
	/// fields to be set there.
	/// </summary>
	internal static MessageParts[] RuleEntries;

	/// <summary>
	/// The static constructor fills both tables once, before any member of LexerTables is first
	/// used. RuleEntries is published after all 120 rule slots are set, and TokenInfos after all
	/// 137 token slots, so neither field is ever seen half filled.
	/// </summary>
	static LexerTables() {
		// The array length fixes the highest valid rule index at 119. A new rule beyond that needs
		// a larger array here, or the assignment throws IndexOutOfRangeException while the type
		// initializes.
		MessageParts[] rules = new MessageParts[120];
		MessageParts emptyRule;
		// This emptyRule local is only ever default(MessageParts). Assigning it to a slot has the
		// same effect as writing default directly, as done for slots 1 to 7.
		emptyRule = default(MessageParts);
		rules[0] = emptyRule;
		rules[1] = default(MessageParts);
		rules[2] = default(MessageParts);
		rules[3] = default(MessageParts);
		rules[4] = default(MessageParts);
		rules[5] = default(MessageParts);
		rules[6] = default(MessageParts);
		rules[7] = default(MessageParts);
		// Each rule builds its own keyword array, even where the contents match another rule's.
		// Changing an element of one array therefore never changes any other rule.
		KeywordEntry[] keywords8 = new KeywordEntry[5] {
			new KeywordEntry((ContentType2)55, 48, LexerTables.KeywordNames.Equals),
			new KeywordEntry((ContentType2)139, 46, LexerTables.KeywordNames.Equals),
			new KeywordEntry((ContentType2)118, 47, LexerTables.KeywordNames.Colon),
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		// The third argument holds the rule's code. Here it is 12, the first value in TokenCodes,
		// and the constants there follow the codes of the rules in index order.
		rules[8] = new MessageParts((CalendarType)19, null, 12, keywords8);
		rules[9] = default(MessageParts);
		KeywordEntry[] keywords10 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		// A rule can carry code 0 and still have keywords, as here. A zero code by itself does not
		// mark a slot as empty.
		rules[10] = new MessageParts((CalendarType)31, null, 0, keywords10);
		KeywordEntry[] keywords11 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[11] = new MessageParts((CalendarType)6, null, 5, keywords11);
		// A rule can also have a null keyword list. Code that walks the keywords must check for
		// null before reading Length.
		rules[12] = new MessageParts((CalendarType)31, null, 0, null);
		KeywordEntry[] keywords13 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)139, 46, LexerTables.KeywordNames.Equals),
			new KeywordEntry((ContentType2)118, 47, LexerTables.KeywordNames.Colon)
		};
		rules[13] = new MessageParts((CalendarType)23, null, 0, keywords13);
		KeywordEntry[] keywords14 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[14] = new MessageParts((CalendarType)31, null, 2, keywords14);
		rules[15] = default(MessageParts);
		// Two different ContentType2 values, 47 and 201, both map to the Dot selector, but with
		// the different second numbers 36 and 37. Merging them would lose that distinction.
		KeywordEntry[] keywords16 = new KeywordEntry[3]
		{
			new KeywordEntry((ContentType2)43, 22, LexerTables.KeywordNames.Delimiter),
			new KeywordEntry((ContentType2)169, 21, LexerTables.KeywordNames.CloseBrace),
			new KeywordEntry((ContentType2)113, 20, LexerTables.KeywordNames.Identifier)
		};
		// This rule has no Semicolon or Comma entries, unlike most rules with a keyword list.
		rules[16] = new MessageParts((CalendarType)25, null, 0, keywords16);
		rules[17] = new MessageParts((CalendarType)31, null, 1, null);
		rules[18] = default(MessageParts);
		KeywordEntry[] keywords19 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[19] = new MessageParts((CalendarType)31, null, 3, keywords19);
		KeywordEntry[] keywords20 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[20] = new MessageParts((CalendarType)31, null, 0, keywords20);
		KeywordEntry[] keywords21 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[21] = new MessageParts((CalendarType)6, null, 18, keywords21);
		KeywordEntry[] keywords22 = new KeywordEntry[3]
		{
			new KeywordEntry((ContentType2)224, 25, LexerTables.KeywordNames.Identifier),
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[22] = new MessageParts((CalendarType)31, null, 1, keywords22);
		rules[23] = new MessageParts((CalendarType)31, null, 0, null);
		rules[24] = new MessageParts((CalendarType)31, null, 0, null);
		rules[25] = new MessageParts((CalendarType)8, null, 0, null);
		KeywordEntry[] keywords26 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[26] = new MessageParts((CalendarType)6, null, 14, keywords26);
		KeywordEntry[] keywords27 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[27] = new MessageParts((CalendarType)31, null, 5, keywords27);
		KeywordEntry[] keywords28 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[28] = new MessageParts((CalendarType)31, null, 10, keywords28);
		rules[29] = default(MessageParts);
		rules[30] = default(MessageParts);
		rules[31] = default(MessageParts);
		KeywordEntry[] keywords32 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[32] = new MessageParts((CalendarType)6, null, 27, keywords32);
		KeywordEntry[] keywords33 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[33] = new MessageParts((CalendarType)31, null, 4, keywords33);
		KeywordEntry[] keywords34 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[34] = new MessageParts((CalendarType)31, null, 5, keywords34);
		KeywordEntry[] keywords35 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[35] = new MessageParts((CalendarType)15, null, 26, keywords35);
		KeywordEntry[] keywords36 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[36] = new MessageParts((CalendarType)6, null, 0, keywords36);
		KeywordEntry[] keywords37 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[37] = new MessageParts((CalendarType)6, null, 0, keywords37);
		KeywordEntry[] keywords38 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[38] = new MessageParts((CalendarType)6, null, 27, keywords38);
		KeywordEntry[] keywords39 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[39] = new MessageParts((CalendarType)31, null, 5, keywords39);
		rules[40] = new MessageParts((CalendarType)31, null, 0, null);
		rules[41] = new MessageParts((CalendarType)6, null, 0, null);
		// This list is the three entries of rule 16 followed by the common Semicolon and Comma
		// pair, kept in that order.
		KeywordEntry[] keywords42 = new KeywordEntry[5]
		{
			new KeywordEntry((ContentType2)43, 22, LexerTables.KeywordNames.Delimiter),
			new KeywordEntry((ContentType2)169, 21, LexerTables.KeywordNames.CloseBrace),
			new KeywordEntry((ContentType2)113, 20, LexerTables.KeywordNames.Identifier),
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[42] = new MessageParts((CalendarType)31, null, 0, keywords42);
		rules[43] = new MessageParts((CalendarType)26, null, 0, null);
		rules[44] = default(MessageParts);
		rules[45] = default(MessageParts);
		KeywordEntry[] keywords46 = new KeywordEntry[3]
		{
			new KeywordEntry((ContentType2)160, 23, LexerTables.KeywordNames.Hash),
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[46] = new MessageParts((CalendarType)6, null, 19, keywords46);
		KeywordEntry[] keywords47 = new KeywordEntry[3]
		{
			new KeywordEntry((ContentType2)160, 23, LexerTables.KeywordNames.Hash),
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[47] = new MessageParts((CalendarType)6, null, 20, keywords47);
		KeywordEntry[] keywords48 = new KeywordEntry[3]
		{
			new KeywordEntry((ContentType2)160, 23, LexerTables.KeywordNames.Hash),
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[48] = new MessageParts((CalendarType)6, null, 21, keywords48);
		KeywordEntry[] keywords49 = new KeywordEntry[3]
		{
			new KeywordEntry((ContentType2)160, 23, LexerTables.KeywordNames.Hash),
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[49] = new MessageParts((CalendarType)6, null, 22, keywords49);
		KeywordEntry[] keywords50 = new KeywordEntry[3]
		{
			new KeywordEntry((ContentType2)160, 23, LexerTables.KeywordNames.Hash),
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[50] = new MessageParts((CalendarType)6, null, 23, keywords50);
		KeywordEntry[] keywords51 = new KeywordEntry[3]
		{
			new KeywordEntry((ContentType2)160, 23, LexerTables.KeywordNames.Hash),
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[51] = new MessageParts((CalendarType)6, null, 24, keywords51);
		rules[52] = default(MessageParts);
		// This rule, like 25, 43, 68, 80, 92, 102 and 108, sets a non-default kind with code 0 and
		// no keywords.
		rules[53] = new MessageParts((CalendarType)22, null, 0, null);
		rules[54] = default(MessageParts);
		KeywordEntry[] keywords55 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[55] = new MessageParts((CalendarType)31, null, 5, keywords55);
		rules[56] = default(MessageParts);
		KeywordEntry[] keywords57 = new KeywordEntry[3]
		{
			new KeywordEntry((ContentType2)50, 49, LexerTables.KeywordNames.Equals),
			new KeywordEntry((ContentType2)47, 36, LexerTables.KeywordNames.Dot),
			new KeywordEntry((ContentType2)201, 37, LexerTables.KeywordNames.Dot)
		};
		rules[57] = new MessageParts((CalendarType)20, null, 0, keywords57);
		KeywordEntry[] keywords58 = new KeywordEntry[3]
		{
			new KeywordEntry((ContentType2)50, 49, LexerTables.KeywordNames.Equals),
			new KeywordEntry((ContentType2)47, 36, LexerTables.KeywordNames.Dot),
			new KeywordEntry((ContentType2)201, 37, LexerTables.KeywordNames.Dot)
		};
		rules[58] = new MessageParts((CalendarType)20, null, 0, keywords58);
		rules[59] = new MessageParts((CalendarType)31, null, 0, null);
		KeywordEntry[] keywords60 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[60] = new MessageParts((CalendarType)31, null, 6, keywords60);
		rules[61] = new MessageParts((CalendarType)6, null, 0, null);
		KeywordEntry[] keywords62 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[62] = new MessageParts((CalendarType)31, null, 10, keywords62);
		rules[63] = new MessageParts((CalendarType)31, null, 0, null);
		rules[64] = new MessageParts((CalendarType)31, null, 0, null);
		KeywordEntry[] keywords65 = new KeywordEntry[3]
		{
			new KeywordEntry((ContentType2)26, 43, LexerTables.KeywordNames.OpenBrace),
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		// The OpenBrace entry pairs 26 with 43. The same pairing appears in rule 78.
		rules[65] = new MessageParts((CalendarType)16, null, 1, keywords65);
		rules[66] = default(MessageParts);
		KeywordEntry[] keywords67 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[67] = new MessageParts((CalendarType)6, null, 16, keywords67);
		rules[68] = new MessageParts((CalendarType)24, null, 0, null);
		rules[69] = new MessageParts((CalendarType)6, null, 0, null);
		KeywordEntry[] keywords70 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[70] = new MessageParts((CalendarType)15, null, 26, keywords70);
		rules[71] = default(MessageParts);
		rules[72] = default(MessageParts);
		rules[73] = new MessageParts((CalendarType)31, null, 11, null);
		rules[74] = default(MessageParts);
		rules[75] = default(MessageParts);
		// This reassignment of emptyRule is again only default(MessageParts) and does not depend
		// on any earlier value.
		emptyRule = default(MessageParts);
		rules[76] = emptyRule;
		rules[77] = new MessageParts((CalendarType)31, null, 0, null);
		KeywordEntry[] keywords78 = new KeywordEntry[3]
		{
			new KeywordEntry((ContentType2)26, 43, LexerTables.KeywordNames.OpenBrace),
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[78] = new MessageParts((CalendarType)15, null, 25, keywords78);
		rules[79] = new MessageParts((CalendarType)31, null, 0, null);
		rules[80] = new MessageParts((CalendarType)28, null, 0, null);
		KeywordEntry[] keywords81 = new KeywordEntry[3]
		{
			new KeywordEntry((ContentType2)160, 23, LexerTables.KeywordNames.Hash),
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[81] = new MessageParts((CalendarType)6, null, 13, keywords81);
		rules[82] = new MessageParts((CalendarType)31, null, 0, null);
		KeywordEntry[] keywords83 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[83] = new MessageParts((CalendarType)6, null, 17, keywords83);
		KeywordEntry[] keywords84 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[84] = new MessageParts((CalendarType)6, null, 15, keywords84);
		KeywordEntry[] keywords85 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[85] = new MessageParts((CalendarType)31, null, 0, keywords85);
		// Rules 86, 87 and 88 are identical. Each one keeps its own slot, so they are found by
		// index and not by content.
		rules[86] = new MessageParts((CalendarType)31, null, 1, null);
		rules[87] = new MessageParts((CalendarType)31, null, 1, null);
		rules[88] = new MessageParts((CalendarType)31, null, 1, null);
		KeywordEntry[] keywords89 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[89] = new MessageParts((CalendarType)31, null, 4, keywords89);
		KeywordEntry[] keywords90 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[90] = new MessageParts((CalendarType)31, null, 10, keywords90);
		emptyRule = default(MessageParts);
		rules[91] = emptyRule;
		rules[92] = new MessageParts((CalendarType)27, null, 0, null);
		KeywordEntry[] keywords93 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[93] = new MessageParts((CalendarType)31, null, 7, keywords93);
		KeywordEntry[] keywords94 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[94] = new MessageParts((CalendarType)31, null, 0, keywords94);
		KeywordEntry[] keywords95 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[95] = new MessageParts((CalendarType)31, null, 4, keywords95);
		KeywordEntry[] keywords96 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[96] = new MessageParts((CalendarType)31, null, 2, keywords96);
		emptyRule = default(MessageParts);
		rules[97] = emptyRule;
		KeywordEntry[] keywords98 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[98] = new MessageParts((CalendarType)31, null, 8, keywords98);
		KeywordEntry[] keywords99 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[99] = new MessageParts((CalendarType)31, null, 9, keywords99);
		KeywordEntry[] keywords100 = new KeywordEntry[4]
		{
			new KeywordEntry((ContentType2)224, 25, LexerTables.KeywordNames.Identifier),
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma),
			new KeywordEntry((ContentType2)47, 36, LexerTables.KeywordNames.Dot)
		};
		rules[100] = new MessageParts((CalendarType)7, null, 0, keywords100);
		emptyRule = default(MessageParts);
		rules[101] = emptyRule;
		rules[102] = new MessageParts((CalendarType)8, null, 0, null);
		// Rules 103 and 106 use the same nine entries in the same order. Here 65 and 199 both
		// select OpenBrace, with 44 and 45 as their second numbers.
		KeywordEntry[] keywords103 = new KeywordEntry[9]
		{
			new KeywordEntry((ContentType2)224, 25, LexerTables.KeywordNames.Identifier),
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma),
			new KeywordEntry((ContentType2)201, 37, LexerTables.KeywordNames.Dot),
			new KeywordEntry((ContentType2)47, 36, LexerTables.KeywordNames.Dot),
			new KeywordEntry((ContentType2)65, 44, LexerTables.KeywordNames.OpenBrace),
			new KeywordEntry((ContentType2)199, 45, LexerTables.KeywordNames.OpenBrace),
			new KeywordEntry((ContentType2)160, 23, LexerTables.KeywordNames.Hash),
			new KeywordEntry((ContentType2)37, 26, LexerTables.KeywordNames.Ellipsis)
		};
		rules[103] = new MessageParts((CalendarType)14, null, 0, keywords103);
		rules[104] = new MessageParts((CalendarType)31, null, 0, null);
		emptyRule = default(MessageParts);
		rules[105] = emptyRule;
		KeywordEntry[] keywords106 = new KeywordEntry[9]
		{
			new KeywordEntry((ContentType2)224, 25, LexerTables.KeywordNames.Identifier),
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma),
			new KeywordEntry((ContentType2)201, 37, LexerTables.KeywordNames.Dot),
			new KeywordEntry((ContentType2)47, 36, LexerTables.KeywordNames.Dot),
			new KeywordEntry((ContentType2)65, 44, LexerTables.KeywordNames.OpenBrace),
			new KeywordEntry((ContentType2)199, 45, LexerTables.KeywordNames.OpenBrace),
			new KeywordEntry((ContentType2)160, 23, LexerTables.KeywordNames.Hash),
			new KeywordEntry((ContentType2)37, 26, LexerTables.KeywordNames.Ellipsis)
		};
		rules[106] = new MessageParts((CalendarType)14, null, 0, keywords106);
		emptyRule = default(MessageParts);
		rules[107] = emptyRule;
		rules[108] = new MessageParts((CalendarType)4, null, 0, null);
		// This list drops the 47/Dot and both OpenBrace entries of rule 103, but keeps the rest in
		// the same relative order.
		KeywordEntry[] keywords109 = new KeywordEntry[6]
		{
			new KeywordEntry((ContentType2)224, 25, LexerTables.KeywordNames.Identifier),
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma),
			new KeywordEntry((ContentType2)201, 37, LexerTables.KeywordNames.Dot),
			new KeywordEntry((ContentType2)160, 23, LexerTables.KeywordNames.Hash),
			new KeywordEntry((ContentType2)37, 26, LexerTables.KeywordNames.Ellipsis)
		};
		rules[109] = new MessageParts((CalendarType)13, null, 0, keywords109);
		KeywordEntry[] keywords110 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[110] = new MessageParts((CalendarType)31, null, 10, keywords110);
		KeywordEntry[] keywords111 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[111] = new MessageParts((CalendarType)31, null, 6, keywords111);
		KeywordEntry[] keywords112 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[112] = new MessageParts((CalendarType)15, null, 26, keywords112);
		KeywordEntry[] keywords113 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[113] = new MessageParts((CalendarType)31, null, 5, keywords113);
		emptyRule = default(MessageParts);
		rules[114] = emptyRule;
		KeywordEntry[] keywords115 = new KeywordEntry[2]
		{
			new KeywordEntry((ContentType2)52, 11, LexerTables.KeywordNames.Semicolon),
			new KeywordEntry((ContentType2)57, 17, LexerTables.KeywordNames.Comma)
		};
		rules[115] = new MessageParts((CalendarType)6, null, 15, keywords115);
		emptyRule = default(MessageParts);
		rules[116] = emptyRule;
		emptyRule = default(MessageParts);
		rules[117] = emptyRule;
		emptyRule = default(MessageParts);
		rules[118] = emptyRule;
		rules[119] = default(MessageParts);
		RuleEntries = rules;
		// The array length fixes the highest valid token index at 136. Indexes outside 0 to 136
		// throw rather than returning an empty entry.
		TokenInfo[] tokens = new TokenInfo[137];
		TokenInfo emptyToken;
		// This emptyToken local is always default(TokenInfo). Each reassignment leaves the value
		// the same.
		emptyToken = default(TokenInfo);
		tokens[0] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[1] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[2] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[3] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[4] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[5] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[6] = emptyToken;
		// The same pair, 25 with Plus, is stored again at index 54.
		tokens[7] = new TokenInfo(25, LexerTables.TokenTexts.Plus);
		emptyToken = default(TokenInfo);
		tokens[8] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[9] = emptyToken;
		// The same pair, 30 with Star, is stored again at index 60.
		tokens[10] = new TokenInfo(30, LexerTables.TokenTexts.Star);
		emptyToken = default(TokenInfo);
		tokens[11] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[12] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[13] = emptyToken;
		tokens[14] = new TokenInfo(24, LexerTables.TokenTexts.Star);
		emptyToken = default(TokenInfo);
		tokens[15] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[16] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[17] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[18] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[19] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[20] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[21] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[22] = emptyToken;
		tokens[23] = new TokenInfo(36, LexerTables.TokenTexts.Star);
		emptyToken = default(TokenInfo);
		tokens[24] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[25] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[26] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[27] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[28] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[29] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[30] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[31] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[32] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[33] = emptyToken;
		tokens[34] = new TokenInfo(22, LexerTables.TokenTexts.Minus);
		emptyToken = default(TokenInfo);
		tokens[35] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[36] = emptyToken;
		tokens[37] = new TokenInfo(23, LexerTables.TokenTexts.Slash);
		emptyToken = default(TokenInfo);
		tokens[38] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[39] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[40] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[41] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[42] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[43] = emptyToken;
		// The numbers paired with mappers all lie between 20 and 37. Several token slots share a
		// number, such as 34 at indexes 81 and 108.
		tokens[44] = new TokenInfo(33, LexerTables.TokenTexts.Star);
		tokens[45] = new TokenInfo(21, LexerTables.TokenTexts.Star);
		emptyToken = default(TokenInfo);
		tokens[46] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[47] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[48] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[49] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[50] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[51] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[52] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[53] = emptyToken;
		tokens[54] = new TokenInfo(25, LexerTables.TokenTexts.Plus);
		emptyToken = default(TokenInfo);
		tokens[55] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[56] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[57] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[58] = emptyToken;
		tokens[59] = new TokenInfo(35, LexerTables.TokenTexts.Star);
		tokens[60] = new TokenInfo(30, LexerTables.TokenTexts.Star);
		tokens[61] = new TokenInfo(20, LexerTables.TokenTexts.Plus);
		emptyToken = default(TokenInfo);
		tokens[62] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[63] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[64] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[65] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[66] = emptyToken;
		tokens[67] = new TokenInfo(29, LexerTables.TokenTexts.Star);
		emptyToken = default(TokenInfo);
		tokens[68] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[69] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[70] = emptyToken;
		tokens[71] = new TokenInfo(28, LexerTables.TokenTexts.Star);
		emptyToken = default(TokenInfo);
		tokens[72] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[73] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[74] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[75] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[76] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[77] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[78] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[79] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[80] = emptyToken;
		tokens[81] = new TokenInfo(34, LexerTables.TokenTexts.Star);
		emptyToken = default(TokenInfo);
		tokens[82] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[83] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[84] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[85] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[86] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[87] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[88] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[89] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[90] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[91] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[92] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[93] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[94] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[95] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[96] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[97] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[98] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[99] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[100] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[101] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[102] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[103] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[104] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[105] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[106] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[107] = emptyToken;
		tokens[108] = new TokenInfo(34, LexerTables.TokenTexts.Star);
		emptyToken = default(TokenInfo);
		tokens[109] = emptyToken;
		tokens[110] = new TokenInfo(32, LexerTables.TokenTexts.Star);
		emptyToken = default(TokenInfo);
		tokens[111] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[112] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[113] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[114] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[115] = emptyToken;
		tokens[116] = new TokenInfo(31, LexerTables.TokenTexts.Star);
		emptyToken = default(TokenInfo);
		tokens[117] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[118] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[119] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[120] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[121] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[122] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[123] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[124] = emptyToken;
		tokens[125] = new TokenInfo(37, LexerTables.TokenTexts.Star);
		emptyToken = default(TokenInfo);
		tokens[126] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[127] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[128] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[129] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[130] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[131] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[132] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[133] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[134] = emptyToken;
		emptyToken = default(TokenInfo);
		tokens[135] = emptyToken;
		tokens[136] = default(TokenInfo);
		TokenInfos = tokens;
	}

	/// <summary>
	/// This constructor is empty. Instances carry no state, and all data lives in the static
	/// fields.
	/// </summary>
	public LexerTables() {
	}

	/// <summary>
	/// Each field wraps one TokenStreamReader factory in a ResultSelector. The entries compare
	/// these shared instances, so they are created once per AppDomain.
	/// </summary>
	internal sealed class KeywordNames {
		internal static readonly ResultSelector Identifier = new ResultSelector(TokenStreamReader.CreateDefault);

		internal static readonly ResultSelector Semicolon = new ResultSelector(TokenStreamReader.CreateSimple);

		/// <summary>
		/// TokenStreamReader.CreateWithContext is also wrapped, as a ResultMapper, in
		/// TokenTexts.Minus. The same factory is reachable through both tables.
		/// </summary>
		internal static readonly ResultSelector Delimiter = new ResultSelector(TokenStreamReader.CreateWithContext);

		internal static readonly ResultSelector CloseBrace = new ResultSelector(TokenStreamReader.CreateFiltered);

		internal static readonly ResultSelector OpenBrace = new ResultSelector(TokenStreamReader.CreateTrimmed);

		internal static readonly ResultSelector Comma = new ResultSelector(TokenStreamReader.CreateStrict);

		/// <summary>
		/// CreateCompact is also behind TokenTexts.Star, and CreateSingle, used by Hash, is also
		/// behind TokenTexts.Slash.
		/// </summary>
		internal static readonly ResultSelector Dot = new ResultSelector(TokenStreamReader.CreateCompact);

		internal static readonly ResultSelector Colon = new ResultSelector(TokenStreamReader.CreateBuffered);

		internal static readonly ResultSelector Hash = new ResultSelector(TokenStreamReader.CreateSingle);

		/// <summary>
		/// The new modifier hides the inherited static object.Equals. Inside this class, and
		/// through KeywordNames.Equals, the name refers to this delegate field, not to an equality
		/// check.
		/// </summary>
		internal static readonly new ResultSelector Equals = new ResultSelector(TokenStreamReader.CreateWithOptions);

		internal static readonly ResultSelector Ellipsis = new ResultSelector(TokenStreamReader.CreateBasic);

		public KeywordNames() {
		}
	}

	/// <summary>
	/// The explicit static constructor means these fields are set on first access to the type and
	/// not earlier. The mappers are ready by the time LexerTables reads them while it builds
	/// TokenInfos.
	/// </summary>
	internal sealed class TokenTexts {
		internal static readonly ResultMapper Plus;

		internal static readonly ResultMapper Minus;

		internal static readonly ResultMapper Star;

		internal static readonly ResultMapper Slash;

		public TokenTexts() {
		}

		/// <summary>
		/// The four mappers are the only texts that token entries use. A new mapper needs a field
		/// here and an assignment in this constructor.
		/// </summary>
		static TokenTexts() {
			Plus = new ResultMapper(TokenStreamReader.CreateLenient);
			Minus = new ResultMapper(TokenStreamReader.CreateWithContext);
			Star = new ResultMapper(TokenStreamReader.CreateCompact);
			Slash = new ResultMapper(TokenStreamReader.CreateSingle);
		}
	}

	/// <summary>
	/// These are compile-time constants, so their values are copied into every assembly that reads
	/// them. Changing one means rebuilding those callers too.
	/// </summary>
	internal sealed class TokenCodes {
		internal const int TokenCodeTwelve = 12;

		internal const int TokenCodeFive = 5;

		internal const int TokenCodeTwo = 2;

		internal const int TokenCodeOne = 1;

		internal const int TokenCodeThree = 3;

		internal const int TokenCodeEighteen = 18;

		internal const int TokenCodeOneB = 1;

		internal const int TokenCodeFourteen = 14;

		internal const int TokenCodeFiveB = 5;

		internal const int TokenCodeTen = 10;

		internal const int TokenCodeTwentySeven = 27;

		internal const int TokenCodeFour = 4;

		internal const int TokenCodeFiveC = 5;

		internal const int TokenCodeTwentySix = 26;

		internal const int TokenCodeTwentySevenB = 27;

		internal const int TokenCodeFiveD = 5;

		internal const int TokenCodeNineteen = 19;

		internal const int TokenCodeTwenty = 20;

		internal const int TokenCodeTwentyOne = 21;

		internal const int TokenCodeTwentyTwo = 22;

		internal const int TokenCodeTwentyThree = 23;

		internal const int TokenCodeTwentyFour = 24;

		internal const int TokenCodeFiveE = 5;

		internal const int TokenCodeSix = 6;

		internal const int TokenCodeTenB = 10;

		internal const int TokenCodeOneC = 1;

		internal const int TokenCodeSixteen = 16;

		internal const int TokenCodeTwentySixB = 26;

		internal const int TokenCodeEleven = 11;

		/// <summary>
		/// This zero is the only zero constant. It lies in the sequence between rule 73, whose code
		/// is 11, and rule 78, whose code is 25.
		/// </summary>
		internal const int TokenCodeZero = 0;

		internal const int TokenCodeTwentyFive = 25;

		internal const int TokenCodeThirteen = 13;

		internal const int TokenCodeSeventeen = 17;

		internal const int TokenCodeFifteen = 15;

		internal const int TokenCodeOneD = 1;

		internal const int TokenCodeOneE = 1;

		internal const int TokenCodeOneF = 1;

		internal const int TokenCodeFourB = 4;

		internal const int TokenCodeTenC = 10;

		internal const int TokenCodeSeven = 7;

		internal const int TokenCodeFourC = 4;

		internal const int TokenCodeTwoB = 2;

		internal const int TokenCodeEight = 8;

		internal const int TokenCodeNine = 9;

		internal const int TokenCodeTenD = 10;

		internal const int TokenCodeSixB = 6;

		internal const int TokenCodeTwentySixC = 26;

		internal const int TokenCodeFiveF = 5;

		internal const int TokenCodeFifteenB = 15;

		/// <summary>
		/// This constructor is empty. The type exists only for its constants.
		/// </summary>
		public TokenCodes() {
		}
	}
}
