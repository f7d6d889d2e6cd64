using System.Collections;
using System.Drawing;
using System.Xml;

#if WELRITEC_FORMATOWNER_UNUSED // ICharacterFormatOwner: its base sprプ and source sprぢ are declared nowhere; nothing built implements or names it (the WelriTec.3.cs copy is under #if too)
/// <summary>
/// Adds paragraph, document and character-format access to the base contract. ReadCharacterFormat
/// and WriteCharacterFormat are the read and write pair for this owner's own format.
/// </summary>
internal interface ICharacterFormatOwner : sprプ
{
	WelriTec.Documents.Paragraph GetParagraph();

	WelriTec.Document GetDocument();

	/// <summary>
	/// The caller supplies the source that the format is resolved against.
	/// </summary>
	WelriTec.Formatting.CharacterFormat GetCharacterFormat(sprぢ source);

	WelriTec.Formatting.CharacterFormat ReadCharacterFormat();

	void WriteCharacterFormat(WelriTec.Formatting.CharacterFormat characterFormat);
}
#endif

/// <summary>
/// A single integer slot that is read and written as a pair.
/// </summary>
internal interface IValueHolder
{
	int ReadValue();

	void WriteValue(int value);
}

#if WELRITEC_FORMATOWNER_UNUSED // IStyleManager: over sprヱ, declared nowhere; nothing built implements or names it
/// <summary>
/// Style lookup and naming. Styles can be found either by a pair of ints or by a key.
/// </summary>
internal interface IStyleManager
{
	void SetStyleNames(WelriTec.Documents.Style style, string firstName, string secondName);

	void SetStyleRange(WelriTec.Documents.Style style, int first, int second);

	void SetStyleKeys(WelriTec.Documents.Style style, sprヱ firstKey, sprヱ secondKey);

	WelriTec.Documents.Style FindStyle(int first, int second);

	WelriTec.Documents.Style FindStyleByKey(sprヱ key, bool option);

	int CountStyles();

	string GetStyleName(WelriTec.Documents.Style style, bool option);
}
#endif

/// <summary>
/// Attributes are addressed by int key. GetAttribute and GetAttributeValue are separate entry
/// points, so callers must pick the one their key expects.
/// </summary>
internal interface IAttributeStore
{
	object GetAttribute(int key);

	object GetAttributeValue(int key);

	void SetAttribute(int key, object value);

	/// <summary>
	/// SortedList keeps its entries ordered by key, and its Add method throws on a duplicate key.
	/// Any caller that fills or merges this table must overwrite through the indexer.
	/// </summary>
	SortedList GetAttributeTable();
}

internal interface IToggleNode
{
	bool IsEnabled();

	IToggleNode GetToggleNode();
}

/// <summary>
/// Pairs MergeWith with UnmergeFrom so that a merge can be reversed against the same other node.
/// </summary>
internal interface IMergeableNode : IStructuralNode
{
	IMergeableNode MergeWith(IMergeableNode other);

	void UnmergeFrom(IMergeableNode other);
}

/// <summary>
/// Pairs SplitWith with JoinWith for the reverse operation against the same other node.
/// </summary>
internal interface ISplittableNode : IStructuralNode
{
	ISplittableNode SplitWith(ISplittableNode other);

	void JoinWith(ISplittableNode other);
}

/// <summary>
/// Writes a keyed value into a caller-owned FormatBase rather than into the implementer.
/// </summary>
internal interface IAttributeWriter
{
	void WriteAttribute(WelriTec.Formatting.FormatBase attributes, int key, object value);
}

internal interface IAttributeValueSetter
{
	void SetAttributeValue(WelriTec.Formatting.FormatBase attributes, int key, object value);
}

internal interface IIndexedReader
{
	object ReadIndexed(int index);
}

#if WELRITEC_FORMATOWNER_UNUSED // IShapeContainer: over IShapeRegistry, declared nowhere; nothing built implements or names it
/// <summary>
/// Shapes and OLE objects are registered by string name. ContainsShape lets a caller check a name
/// before fetching by it.
/// </summary>
internal interface IShapeContainer
{
	WelriTec.Document GetShapeDocument();

	IShapeRegistry GetShapeRegistry();

	/// <summary>
	/// Returns a DocOleObject, which callers should use in place of the argument passed in.
	/// </summary>
	WelriTec.Fields.DocOleObject AddOleObject(string name, WelriTec.Fields.DocOleObject oleObject);

	byte[] GetShapeBytes(string name);

	string GetShapeText(string name);

	bool ContainsShape(string name);

	void AddShape(WelriTec.Fields.Shape.ShapeBase shape);

	void AddNamedShape(string name, WelriTec.Fields.Shape.ShapeBase shape);

	WelriTec.Fields.Shape.ShapeBase GetShape(string name);

	void ClearShapes();

	void RemoveShape(WelriTec.Fields.Shape.ShapeBase shape);

	/// <summary>
	/// Reads XML from the reader's current position into the given shape. The reader is advanced,
	/// so the caller's position changes.
	/// </summary>
	void ReadShapeXml(XmlReader reader, WelriTec.Fields.Shape.ShapeBase shape);

	void InsertShape(IShapeRegistry registry, WelriTec.Fields.Shape.ShapeBase shape);

	void AddShapeEntry(string name, ShapeAttributes attributes);

	ShapeAttributes GetShapeEntry(string name);
}
#endif

#if WELRITEC_FORMATOWNER_UNUSED // IEncodingProvider: over sprㆈ, declared nowhere; nothing built implements or names it
/// <summary>
/// Turns ints, byte arrays and strings into text, and exposes the name, label, options and flags of
/// the encoding in use.
/// </summary>
internal interface IEncodingProvider
{
	string EncodeInt(int value);

	string EncodeBytes(byte[] data);

	string EncodeString(string text);

	ArrayList GetEncodingList();

	sprㆈ GetEncodingOptions();

	string GetEncodingName();

	string GetEncodingLabel();

	void SetEncodingFlag(bool value);

	bool IsEncodingFlagSet();

	void SetEncodingEnabled(bool value);
}
#endif

/// <summary>
/// Keyed property bag. HasProperty lets a caller tell an absent key apart from a stored value
/// before calling RemoveProperty or GetProperty.
/// </summary>
internal interface IPropertyStore
{
	object GetProperty(int key);

	object GetPropertyValue(int key);

	object GetPropertyRaw(int key);

	void SetProperty(int key, object value);

	void RemoveProperty(int key);

	bool HasProperty(int key);
}

#if WELRITEC_FORMATOWNER_UNUSED // IStyleFormatting (over sprづ/sprて/sprで, declared nowhere; nothing built implements or names it) and ProcessingMode Mode0..Mode2, a placeholder repeat of the built Enums.cs ProcessingMode (None/Read/Write...), whose members no file names
/// <summary>
/// A style that also carries paragraph, character, table and list formatting.
/// </summary>
internal interface IStyleFormatting : WelriTec.Interface.IStyle
{
	WelriTec.Formatting.ParagraphFormat GetParagraphFormat();

	WelriTec.Formatting.CharacterFormat CharacterFormat { get; }

	sprづ GetParagraphFormatting();

	sprて GetTableFormatting();

	sprで GetListFormatting();
}

internal enum ProcessingMode : int
{
	Mode0 = 0,
	Mode1 = 1,
	Mode2 = 2,
}
#endif

internal enum MarkerKind : byte
{
	Marker0 = 0,
	Marker1 = 1,
	Marker2 = 2,
	Marker3 = 3,
	/// <summary>
	/// No member has the value 4. A byte read from a stream and cast to this type may still hold 4,
	/// or any value above 8, and Enum.IsDefined returns false for those.
	/// </summary>
	Marker4 = 5,
	Marker5 = 6,
	Marker6 = 7,
	Marker7 = 8,
}

internal enum StateKind : int
{
	State0 = 0,
	State1 = 1,
	State2 = 2,
	State3 = 3,
}

internal enum Direction : int
{
	/// <summary>
	/// The values are -1, 0 and +1, so a member cast to int works as a step sign. For example,
	/// position + (int)Backward * 3 moves three units back, and None leaves the position unchanged.
	/// </summary>
	Backward = -1,
	None = 0,
	Forward = 1,
}

internal enum AlignmentKind : int
{
	Alignment0 = 0,
	Alignment1 = 1,
	Alignment2 = 2,
}

internal enum UpdateMode : int
{
	Update0 = 0,
	Update1 = 1,
	Update2 = 2,
}

internal enum MatchMode : int
{
	Match0 = 0,
	Match1 = 1,
	Match2 = 2,
}

internal enum LevelKind : int
{
	Level0 = 0,
	Level1 = 1,
	Level2 = 2,
	Level3 = 3,
	Level4 = 4,
}

internal enum SourceKind : int
{
	Source0 = 0,
	Source1 = 1,
	Source2 = 2,
	Source3 = 3,
	Source4 = 4,
	Source5 = 5,
}

internal enum SwitchState : int
{
	Off = 0,
	On = 1,
}

#if WELRITEC_FORMATOWNER_UNUSED // ScopeKind Scope0..Scope2: placeholder repeat of src/ScopeKind.cs (Value0..Value2), whose members the built OoxmlSaveOptions names; that one is built
internal enum ScopeKind : int
{
	Scope0 = 0,
	Scope1 = 1,
	Scope2 = 2,
}
#endif

#if WELRITEC_FORMATOWNER_UNUSED // IFieldUpdater: over sprゕ/sprゑ, declared nowhere; nothing built implements or names it
internal interface IFieldUpdater
{
	void UpdateFields(sprゕ context, sprゑ[] items);
}
#endif

internal interface IIndexLookup
{
	int FindIndex(ArrayList items, string name);
}

internal enum PositionKind : int
{
	Position0 = 0,
	Position1 = 1,
	Position2 = 2,
	Position3 = 3,
}

internal enum CodeTable : int
{
	/// <summary>
	/// Values jump from 1 to 7 and later step by 2 between 200 and 232. Treat the table as sparse
	/// and never index an array directly by these codes.
	/// </summary>
	Code0 = 0,
	Code1 = 1,
	Code2 = 7,
	Code3 = 8,
	Code4 = 9,
	Code5 = 10,
	Code6 = 11,
	Code7 = 12,
	Code8 = 13,
	Code9 = 14,
	Code10 = 15,
	Code11 = 16,
	Code12 = 17,
	Code13 = 18,
	Code14 = 19,
	Code15 = 20,
	Code16 = 21,
	Code17 = 22,
	Code18 = 23,
	Code19 = 24,
	Code20 = 25,
	Code21 = 26,
	Code22 = 27,
	Code23 = 28,
	Code24 = 29,
	Code25 = 30,
	Code26 = 31,
	Code27 = 32,
	Code28 = 33,
	Code29 = 34,
	Code30 = 35,
	Code31 = 36,
	Code32 = 37,
	Code33 = 38,
	Code34 = 39,
	Code35 = 40,
	Code36 = 41,
	Code37 = 42,
	Code38 = 43,
	Code39 = 44,
	Code40 = 45,
	Code41 = 46,
	Code42 = 47,
	Code43 = 48,
	Code44 = 49,
	Code45 = 50,
	Code46 = 51,
	Code47 = 52,
	Code48 = 53,
	Code49 = 54,
	Code50 = 55,
	Code51 = 56,
	Code52 = 57,
	Code53 = 58,
	Code54 = 59,
	Code55 = 60,
	Code56 = 61,
	Code57 = 62,
	Code58 = 63,
	Code59 = 64,
	Code60 = 65,
	Code61 = 66,
	Code62 = 67,
	Code63 = 68,
	Code64 = 69,
	Code65 = 70,
	Code66 = 71,
	Code67 = 72,
	Code68 = 73,
	Code69 = 74,
	Code70 = 75,
	Code71 = 76,
	Code72 = 77,
	Code73 = 78,
	Code74 = 79,
	Code75 = 80,
	Code76 = 81,
	Code77 = 82,
	Code78 = 83,
	Code79 = 84,
	Code80 = 85,
	Code81 = 86,
	Code82 = 87,
	Code83 = 88,
	Code84 = 89,
	Code85 = 90,
	Code86 = 91,
	Code87 = 92,
	Code88 = 93,
	Code89 = 94,
	Code90 = 95,
	Code91 = 96,
	Code92 = 97,
	Code93 = 98,
	Code94 = 99,
	Code95 = 100,
	Code96 = 101,
	Code97 = 102,
	Code98 = 103,
	Code99 = 104,
	Code100 = 105,
	Code101 = 106,
	Code102 = 107,
	Code103 = 108,
	Code104 = 109,
	Code105 = 110,
	Code106 = 111,
	Code107 = 112,
	Code108 = 113,
	Code109 = 114,
	Code110 = 115,
	Code111 = 116,
	Code112 = 117,
	Code113 = 118,
	Code114 = 119,
	Code115 = 120,
	Code116 = 121,
	Code117 = 122,
	Code118 = 123,
	Code119 = 124,
	Code120 = 125,
	Code121 = 126,
	Code122 = 127,
	Code123 = 128,
	Code124 = 129,
	Code125 = 130,
	Code126 = 131,
	Code127 = 132,
	Code128 = 133,
	Code129 = 134,
	Code130 = 135,
	Code131 = 136,
	Code132 = 137,
	Code133 = 138,
	Code134 = 139,
	Code135 = 140,
	Code136 = 141,
	Code137 = 142,
	Code138 = 143,
	Code139 = 144,
	Code140 = 145,
	Code141 = 146,
	Code142 = 147,
	Code143 = 148,
	Code144 = 149,
	Code145 = 150,
	Code146 = 151,
	Code147 = 152,
	Code148 = 153,
	Code149 = 154,
	Code150 = 155,
	Code151 = 156,
	Code152 = 157,
	Code153 = 158,
	Code154 = 159,
	Code155 = 160,
	Code156 = 161,
	Code157 = 162,
	Code158 = 163,
	Code159 = 164,
	Code160 = 165,
	Code161 = 166,
	Code162 = 167,
	Code163 = 168,
	Code164 = 169,
	Code165 = 170,
	Code166 = 171,
	Code167 = 172,
	Code168 = 173,
	Code169 = 174,
	Code170 = 175,
	Code171 = 176,
	Code172 = 177,
	Code173 = 178,
	Code174 = 179,
	Code175 = 180,
	Code176 = 181,
	Code177 = 182,
	Code178 = 183,
	Code179 = 184,
	Code180 = 185,
	Code181 = 186,
	Code182 = 187,
	Code183 = 188,
	Code184 = 189,
	Code185 = 190,
	Code186 = 191,
	Code187 = 192,
	Code188 = 193,
	Code189 = 194,
	Code190 = 195,
	Code191 = 196,
	Code192 = 197,
	Code193 = 198,
	Code194 = 199,
	Code195 = 200,
	Code196 = 202,
	Code197 = 204,
	Code198 = 208,
	Code199 = 210,
	Code200 = 212,
	Code201 = 214,
	Code202 = 216,
	Code203 = 218,
	Code204 = 220,
	Code205 = 222,
	Code206 = 224,
	Code207 = 226,
	Code208 = 228,
	Code209 = 230,
	Code210 = 232,
	Code211 = 233,
	Code212 = 234,
	Code213 = 240,
}

internal enum RecordType : int
{
	/// <summary>
	/// Every value lies between 0xF000 (61440) and 0xF122 (61730), so each fits in an unsigned
	/// 16-bit field but not in a signed short. Match by value, because declaration order is not
	/// ascending.
	/// </summary>
	Record0 = 61440,
	Record1 = 61441,
	Record2 = 61442,
	Record3 = 61443,
	Record4 = 61444,
	Record5 = 61445,
	Record6 = 61446,
	Record7 = 61447,
	Record8 = 61448,
	Record9 = 61449,
	Record10 = 61450,
	Record11 = 61451,
	Record12 = 61453,
	Record13 = 61455,
	Record14 = 61456,
	Record15 = 61457,
	Record16 = 61458,
	Record17 = 61459,
	Record18 = 61460,
	Record19 = 61461,
	Record20 = 61463,
	Record21 = 61464,
	Record22 = 61466,
	Record23 = 61467,
	Record24 = 61468,
	Record25 = 61469,
	Record26 = 61470,
	Record27 = 61471,
	Record28 = 61482,
	Record29 = 61720,
	Record30 = 61722,
	Record31 = 61726,
	Record32 = 61725,
	Record33 = 61730,
}

internal enum PropertyKey : int
{
	/// <summary>
	/// Values run up to 63073, so they fit in an unsigned 16-bit field but overflow a signed short
	/// above 32767. Declaration order is not ascending (for example, Key84 = 51830 sits between
	/// 10896 and 11776), so never use member order as a sort or a range test.
	/// </summary>
	Key0 = 0,
	Key1 = 2048,
	Key2 = 2049,
	Key3 = 2050,
	Key4 = 2054,
	Key5 = 2058,
	Key6 = 2065,
	Key7 = 2072,
	Key8 = 2101,
	Key9 = 2102,
	Key10 = 2103,
	Key11 = 2104,
	Key12 = 2105,
	Key13 = 2106,
	Key14 = 2107,
	Key15 = 2108,
	Key16 = 2132,
	Key17 = 2133,
	Key18 = 2134,
	Key19 = 2136,
	Key20 = 2138,
	Key21 = 2139,
	Key22 = 2140,
	Key23 = 2141,
	Key24 = 2152,
	Key25 = 2165,
	Key26 = 2178,
	Key27 = 9219,
	Key28 = 9220,
	Key29 = 9221,
	Key30 = 9222,
	Key31 = 9223,
	Key32 = 9224,
	Key33 = 9225,
	Key34 = 9228,
	Key35 = 9238,
	Key36 = 9239,
	Key37 = 9251,
	Key38 = 9258,
	Key39 = 9264,
	Key40 = 9265,
	Key41 = 9267,
	Key42 = 9268,
	Key43 = 9269,
	Key44 = 9270,
	Key45 = 9271,
	Key46 = 9272,
	Key47 = 9275,
	Key48 = 9281,
	Key49 = 9283,
	Key50 = 9284,
	Key51 = 9287,
	Key52 = 9288,
	Key53 = 9291,
	Key54 = 9292,
	Key55 = 9307,
	Key56 = 9308,
	Key57 = 9313,
	Key58 = 9314,
	Key59 = 9325,
	Key60 = 9326,
	Key61 = 9727,
	Key62 = 9730,
	Key63 = 9738,
	Key64 = 9755,
	Key65 = 9792,
	Key66 = 9828,
	Key67 = 10329,
	Key68 = 10351,
	Key69 = 10361,
	Key70 = 10764,
	Key71 = 10768,
	Key72 = 10802,
	Key73 = 10803,
	Key74 = 10804,
	Key75 = 10814,
	Key76 = 10818,
	Key77 = 10820,
	Key78 = 10822,
	Key79 = 10824,
	Key80 = 10835,
	Key81 = 10883,
	Key82 = 10886,
	Key83 = 10896,
	Key84 = 51830,
	Key85 = 11776,
	Key86 = 12288,
	Key87 = 12289,
	Key88 = 61955,
	Key89 = 61956,
	Key90 = 12293,
	Key91 = 12294,
	Key92 = 20487,
	Key93 = 20488,
	Key94 = 12297,
	Key95 = 12298,
	Key96 = 20491,
	Key97 = 36876,
	Key98 = 12301,
	Key99 = 12302,
	Key100 = 12305,
	Key101 = 12306,
	Key102 = 12307,
	Key103 = 12308,
	Key104 = 20501,
	Key105 = 36886,
	Key106 = 45079,
	Key107 = 45080,
	Key108 = 12313,
	Key109 = 12314,
	Key110 = 20507,
	Key111 = 20508,
	Key112 = 28740,
	Key113 = 12317,
	Key114 = 45087,
	Key115 = 45088,
	Key116 = 45089,
	Key117 = 45090,
	Key118 = 36899,
	Key119 = 36900,
	Key120 = 45093,
	Key121 = 20518,
	Key122 = 12840,
	Key123 = 12842,
	Key124 = 28715,
	Key125 = 28716,
	Key126 = 28717,
	Key127 = 28718,
	Key128 = 21039,
	Key129 = 28720,
	Key130 = 36913,
	Key131 = 20530,
	Key132 = 20531,
	Key133 = 53812,
	Key134 = 53813,
	Key135 = 53814,
	Key136 = 53815,
	Key137 = 12857,
	Key138 = 28730,
	Key139 = 12347,
	Key140 = 12348,
	Key141 = 12350,
	Key142 = 20543,
	Key143 = 20544,
	Key144 = 20545,
	Key145 = 20546,
	Key146 = 53827,
	Key147 = 13315,
	Key148 = 13316,
	Key149 = 13837,
	Key150 = 13413,
	Key151 = 13845,
	Key152 = 13414,
	Key153 = 13928,
	Key154 = 17961,
	Key155 = 17448,
	Key156 = 17446,
	Key157 = 17445,
	Key158 = 17447,
	Key159 = 17444,
	Key160 = 17451,
	Key161 = 17452,
	Key162 = 17453,
	Key163 = 17465,
	Key164 = 17466,
	Key165 = 17496,
	Key166 = 17497,
	Key167 = 17512,
	Key168 = 17920,
	Key169 = 17931,
	Key170 = 18015,
	Key171 = 17936,
	Key172 = 17948,
	Key173 = 17949,
	Key174 = 17950,
	Key175 = 17951,
	Key176 = 17952,
	Key177 = 17953,
	Key178 = 17954,
	Key179 = 18436,
	Key180 = 18439,
	Key181 = 18443,
	Key182 = 18501,
	Key183 = 18507,
	Key184 = 18510,
	Key185 = 18514,
	Key186 = 18527,
	Key187 = 18531,
	Key188 = 18534,
	Key189 = 18535,
	Key190 = 18539,
	Key191 = 18541,
	Key192 = 18542,
	Key193 = 18547,
	Key194 = 18548,
	Key195 = 18568,
	Key196 = 18992,
	Key197 = 19005,
	Key198 = 19009,
	Key199 = 19011,
	Key200 = 19021,
	Key201 = 19023,
	Key202 = 19024,
	Key203 = 19025,
	Key204 = 19038,
	Key205 = 19040,
	Key206 = 19041,
	Key207 = 21504,
	Key208 = 21642,
	Key209 = 22027,
	Key210 = 22050,
	Key211 = 22052,
	Key212 = 22053,
	Key213 = 22116,
	Key214 = 25618,
	Key215 = 25636,
	Key216 = 25637,
	Key217 = 25638,
	Key218 = 25639,
	Key219 = 25640,
	Key220 = 25701,
	Key221 = 25703,
	Key222 = 25707,
	Key223 = 26153,
	Key224 = 26182,
	Key225 = 26185,
	Key226 = 26186,
	Key227 = 26196,
	Key228 = 26629,
	Key229 = 26638,
	Key230 = 26645,
	Key231 = 26646,
	Key232 = 26647,
	Key233 = 26724,
	Key234 = 26725,
	Key235 = 26736,
	Key236 = 26743,
	Key237 = 26759,
	Key238 = 27139,
	Key239 = 27145,
	Key240 = 27650,
	Key241 = 27651,
	Key242 = 27652,
	Key243 = 27653,
	Key244 = 29706,
	Key245 = 29708,
	Key246 = 29801,
	Key247 = 29817,
	Key248 = 30241,
	Key249 = 30243,
	Key250 = 30247,
	Key251 = 30248,
	Key252 = 30249,
	Key253 = 33806,
	Key254 = 33885,
	Key255 = 33807,
	Key256 = 33886,
	Key257 = 33809,
	Key258 = 33888,
	Key259 = 17494,
	Key260 = 17495,
	Key261 = 17493,
	Key262 = 33816,
	Key263 = 33817,
	Key264 = 33818,
	Key265 = 33838,
	Key266 = 33839,
	Key267 = 34880,
	Key268 = 37895,
	Key269 = 37902,
	Key270 = 37903,
	Key271 = 37904,
	Key272 = 37905,
	Key273 = 37918,
	Key274 = 37919,
	Key275 = 38401,
	Key276 = 38402,
	Key277 = 42003,
	Key278 = 42004,
	Key279 = 42090,
	Key280 = 50689,
	Key281 = 50701,
	Key282 = 50709,
	Key283 = 50738,
	Key284 = 50750,
	Key285 = 50751,
	Key286 = 50757,
	Key287 = 50766,
	Key288 = 50765,
	Key289 = 50767,
	Key290 = 50768,
	Key291 = 50769,
	Key292 = 50770,
	Key293 = 50771,
	Key294 = 50790,
	Key295 = 50793,
	Key296 = 50796,
	Key297 = 50799,
	Key298 = 9328,
	Key299 = 51226,
	Key300 = 51761,
	Key301 = 51783,
	Key302 = 51785,
	Key303 = 51786,
	Key304 = 51788,
	Key305 = 51799,
	Key306 = 51810,
	Key307 = 51825,
	Key308 = 51826,
	Key309 = 51832,
	Key310 = 51849,
	Key311 = 52737,
	Key312 = 54789,
	Key313 = 54790,
	Key314 = 54792,
	Key315 = 54793,
	Key316 = 54796,
	Key317 = 54802,
	Key318 = 54803,
	Key319 = 54806,
	Key320 = 54810,
	Key321 = 54811,
	Key322 = 54812,
	Key323 = 54813,
	Key324 = 54816,
	Key325 = 54822,
	Key326 = 54826,
	Key327 = 54827,
	Key328 = 54828,
	Key329 = 54831,
	Key330 = 54834,
	Key331 = 54835,
	Key332 = 54836,
	Key333 = 54880,
	Key334 = 54882,
	Key335 = 54887,
	Key336 = 54896,
	Key337 = 54897,
	Key338 = 54898,
	Key339 = 59912,
	Key340 = 59967,
	Key341 = 62996,
	Key342 = 62999,
	Key343 = 63000,
	Key344 = 63073,
	Key345 = 22074,
	Key346 = 54890,
	Key347 = 54919,
	Key348 = 13448,
	Key349 = 13449,
	Key350 = 54917,
	Key351 = 54918,
	Key352 = 54399,
	Key353 = 54912,
	Key354 = 54913,
	Key355 = 54914,
	Key356 = 54837,
	Key357 = 54915,
	Key358 = 54916,
	Key359 = 13436,
	Key360 = 51845,
	Key361 = 63030,
	Key362 = 54841,
	Key363 = 54850,
}

internal enum PriorityLevel : int
{
	/// <summary>
	/// Numbering starts at 1, so default(PriorityLevel), which is 0, has no named member. An
	/// uninitialised field or array slot will not match any case.
	/// </summary>
	Priority0 = 1,
	Priority1 = 2,
	Priority2 = 3,
}

internal enum ContentKind : int
{
	Content0 = 0,
	Content1 = 1,
	Content2 = 2,
	Content3 = 3,
	Content4 = 4,
}

internal enum FlowKind : int
{
	Flow0 = 0,
	Flow1 = 1,
	Flow2 = 2,
	Flow3 = 3,
}

/// <summary>
/// Keyed record store with a bulk ClearRecords that drops every key at once.
/// </summary>
internal interface IRecordStore
{
	object GetRecord(int key);

	object GetRecordValue(int key);

	object GetRecordRaw(int key);

	void SetRecord(int key, object value);

	void ClearRecords();
}

/// <summary>
/// Keyed store whose writes are bracketed by BeginTransaction and CommitTransaction. Callers should
/// keep each Begin paired with its Commit.
/// </summary>
internal interface ITransactionalStore
{
	object GetItem(int key);

	object GetItemValue(int key);

	object GetItemRaw(int key);

	void SetItem(int key, object value);

	void BeginTransaction();

	void CommitTransaction();
}

#if WELRITEC_FORMATOWNER_UNUSED // ITextComposer (over RowBuffer) and IFontFactory (over spr䢼/spr䎠), declared nowhere; nothing built implements or names them
internal interface ITextComposer
{
	/// <summary>
	/// Builds text from one row buffer and a list of items supplied by the caller.
	/// </summary>
	string ComposeText(RowBuffer row, ArrayList items);
}

/// <summary>
/// Builds fonts from a family name, a size in float units and a System.Drawing FontStyle. FontStyle
/// is a flags enum, so styles combine with the | operator (for example, Bold | Italic).
/// </summary>
internal interface IFontFactory : spr䢼
{
	spr䎠 CreateFont(string familyName, float size, FontStyle style);

	/// <summary>
	/// Takes two FontStyle values plus a bool. The order of the two style arguments matters to
	/// implementers.
	/// </summary>
	spr䎠 CreateStyledFont(string familyName, float size, FontStyle style, FontStyle secondStyle, bool option);
}
#endif
