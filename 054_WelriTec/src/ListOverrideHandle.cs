// One style of the .doc style sheet (StyleSheet2's list; the readers' IParentNode.nhd(i) and CurrentSection): written from its callers.
// Setters and getters go by different names; each pair below is tied by the callers: CompoundDocumentFile.LoadStyles fills a style
// from the file's STD (WordStyleRecord), StyleSheet2 builds the fixed styles (Normal: sti 0; Default Paragraph Font: sti 65,
// istdBase 4095), TableStream.WriteStyles and SubdocumentWriters read them back; WordBinaryDocument.WriteStyles is the same writer with
// readable names (its forwarders at the end). Only the members whose field the callers show.
using System;
using Spire.CompoundFile.Doc;
using WelriTec.Core.Biff_Records;

[CLSCompliant(false)]
internal class ListOverrideHandle
{
	// An empty slot of the style sheet (StyleSheet2.AppendDefaultStyle, compared by reference).
	internal static readonly ListOverrideHandle dr = null;

	private readonly StyleSheet2 sheet;
	private string name;
	private string alias;
	private bool isCharacterStyle;
	private int styleIndex;
	private int baseStyleIndex = 4095;
	private WordStyleType styleType;
	private bool semiHidden;
	private bool isPrimary;
	private bool unhideWhenUsed;
	private bool tertiary;
	private int nextStyleIndex;
	private int linkedStyleIndex = -1;
	private byte[] extraData;
	private BookmarkRef characterProperties;
	private ParagraphProperties2 paragraphProperties;

	internal ListOverrideHandle(StyleSheet2 sheet, string name)
		: this(sheet, name, false)
	{
	}

	internal ListOverrideHandle(StyleSheet2 sheet, string name, bool isCharacterStyle)
	{
		this.sheet = sheet;
		this.name = name;
		this.isCharacterStyle = isCharacterStyle;
		this.characterProperties = new BookmarkRef(sheet);
		this.paragraphProperties = new ParagraphProperties2();
	}

	// sti: set by ec(int), read by ef().
	internal void ec(int value) { styleIndex = value; }

	internal int ef() { return styleIndex; }

	// istdBase: set by ef(int), read by ee().
	internal void ef(int value) { baseStyleIndex = value; }

	internal int ee() { return baseStyleIndex; }

	// Character style or not: set by eh(bool) and the constructor, read by eg().
	internal void eh(bool value) { isCharacterStyle = value; }

	internal bool eg() { return isCharacterStyle; }

	// Style type (stk): set by ec(WordStyleType), read by ed().
	internal void ec(WordStyleType value) { styleType = value; }

	internal WordStyleType ed() { return styleType; }

	// The table style data kept past the STD: set by ec(byte[]), read by eb().
	internal void ec(byte[] value) { extraData = value; }

	internal byte[] eb() { return extraData; }

	// Character properties: set by ei(BookmarkRef), read by ej().
	internal void ei(BookmarkRef value) { characterProperties = value; }

	internal BookmarkRef ej() { return characterProperties; }

	// Paragraph properties: set by ec(ParagraphProperties2), read by ek().
	internal void ec(ParagraphProperties2 value) { paragraphProperties = value; }

	internal ParagraphProperties2 ek() { return paragraphProperties; }

	// Name: ei(string) / ei().
	internal void ei(string value) { name = value; }

	internal string ei() { return name; }

	// The second name the sheet looks styles up by (StyleSheet2.IndexOfNamedStyle): eh(string) / eh().
	internal void eh(string value) { alias = value; }

	internal string eh() { return alias; }

	// Semi-hidden: set by ec(bool) (LoadStyles) and em(bool) (Default Paragraph Font), read by em().
	internal void ec(bool value) { semiHidden = value; }

	internal void em(bool value) { semiHidden = value; }

	internal bool em() { return semiHidden; }

	// Primary (the flag TableStream and WriteStyles turn into the STD's extended flag): set by ei(bool), read by eo().
	internal void ei(bool value) { isPrimary = value; }

	internal bool eo() { return isPrimary; }

	// Unhide-when-used (written back through the key flag): set by ef(bool), read by ep().
	internal void ef(bool value) { unhideWhenUsed = value; }

	internal bool ep() { return unhideWhenUsed; }

	// The next style's index (STD istdNext): set by ei(int) from WordStyleRecord.GetUserIndex() (LoadStyles; the 055 twin WordDocumentFile
	// reads the same field as NextStyleIndex()), read by ec() (SubdocumentWriters: Style.NextStyle; TableStream and WordBinaryDocument write it back).
	internal void ei(int value) { nextStyleIndex = value; }

	internal int ec() { return nextStyleIndex; }

	// The linked style's index (-1 none): set by eh(int), read by en().
	internal void eh(int value) { linkedStyleIndex = value; }

	internal int en() { return linkedStyleIndex; }

	// The tertiary flag; nothing sets it.
	internal bool el() { return tertiary; }

	// WordBinaryDocument.WriteStyles' names for the same reads (it passes BaseStyleIndex() where TableStream passes ef()).
	internal static ListOverrideHandle Empty { get { return dr; } }

	internal int BaseStyleIndex() { return ef(); }

	internal string StyleId() { return ei(); }

	internal string Name() { return ei(); }

	internal bool IsExtended() { return eo(); }

	internal int ParentIndex() { return ee(); }

	internal int UserIndex() { return ec(); } // istdNext, see ec()

	internal bool IsTertiary() { return el(); }

	internal bool IsEmphasis() { return em(); }

	internal bool IsKey() { return ep(); }

	internal int LinkedStyleIndex() { return en(); }

	internal bool IsCharacterStyle() { return eg(); }

	internal BookmarkRef CharacterFormat() { return ej(); }

	internal ParagraphProperties2 ParagraphFormat() { return ek(); }

	internal byte[] TableStyleData() { return eb(); }
}
