/*
 * Translates between style name strings and two sets of style enum values, one for list styles and
 * one for built-in styles, through four static lookup tables. The static constructor fills every
 * table once, when the type is first used: each name is produced by BookmarkStart.DecodeString
 * with one shared key, and the name/value pairs are handed to DictionaryHelper.AddPairs together
 * with a table keyed by name and a table keyed by style. The two Parse methods read the name-keyed
 * tables, and the two Get...Name methods read the style-keyed tables. No shown method writes the
 * tables after construction, so callers only read shared state and need no setup or call order
 * beyond touching the type.
 */
using WelriTec;
using WelriTec.Documents;

/// <summary>
/// Static-only holder with no instance state; creating an instance gives access to nothing, since
/// every member shown is static.
/// </summary>
internal class StyleNameMap 
{
	/// <summary>
	/// Name-keyed table for list styles, read by ParseListStyle; it is a non-generic Hashtable, so
	/// its keys are plain object keys and lookups use the default Equals and GetHashCode of the
	/// string passed in.
	/// </summary>
	static readonly System.Collections.Hashtable listStylesByName;
	/// <summary>
	/// Style-keyed table for list styles, read by GetListStyleName, which casts whatever it finds
	/// to string; keys are boxed DefaultListStyle values, and a boxed enum key matches only another
	/// boxed value of the same enum type and value.
	/// </summary>
	static readonly System.Collections.Hashtable listStyleNames;
	/// <summary>
	/// Name-keyed table for built-in styles, read by ParseBuiltinStyle, which casts each value it
	/// finds to StyleIdentifier.
	/// </summary>
	static readonly System.Collections.Hashtable builtinStylesByName;
	/// <summary>
	/// Style-keyed table for built-in styles, read by GetBuiltinStyleName; as with the list tables,
	/// readonly fixes only the reference, and the contents come entirely from the static
	/// constructor.
	/// </summary>
	static readonly System.Collections.Hashtable builtinStyleNames;
	/// <summary>
	/// Runs once per application domain before the first access to any member, and the runtime
	/// makes other threads wait until it ends. If DecodeString or AddPairs throws here, the type
	/// fails to initialise and every later call into this class raises TypeInitializationException
	/// instead of returning a name or a style.
	/// </summary>
	static StyleNameMap()
	{
		// One key value is shared by every DecodeString call below, so the list and built-in names
		// are all decoded the same way; changing it changes every name at once.
		int key = 14;
		// All four tables are created before either AddPairs call, because those calls receive the
		// tables as arguments and would otherwise be handed null references.
		builtinStylesByName = new System.Collections.Hashtable();
		builtinStyleNames = new System.Collections.Hashtable();
		listStylesByName = new System.Collections.Hashtable();
		listStyleNames = new System.Collections.Hashtable();
		// The array alternates a decoded name and a DefaultListStyle value, ten pairs in all, so
		// its length must stay even and each name must sit directly before its value. The first
		// table passed is the one ParseListStyle reads by name, the second the one
		// GetListStyleName reads by style.
		DictionaryHelper.AddPairs((new object[]{
			BookmarkStart.DecodeString("\u0027s\u00B7\u00BE", key), DefaultListStyle.ListBullet,
			BookmarkStart.DecodeString("\u002F\u00B7\u0091\u00B1\u002F\u00B7\u00BA\u00BE", key), DefaultListStyle.ListNumber,
			BookmarkStart.DecodeString("\u00B4\u00B7\u00BA\u00B9\u00BE", key), DefaultListStyle.ListBullet2,
			BookmarkStart.DecodeString("\u00B4\u00B7\u00BA\u00B9\u00B7\u00BA", key), DefaultListStyle.ListBullet3,
			BookmarkStart.DecodeString("\u00B3\u00B3\u00BA\u0091\u00B1\u003E", key), DefaultListStyle.ListBullet4,
			BookmarkStart.DecodeString("\u00B3\u00B3\u00BA\u0091\u00B8\u003E", key), DefaultListStyle.ListBullet5,
			BookmarkStart.DecodeString("\u002F\u00B7\u0091\u00B1\u002F\u00B7\u00BA\u00B9\u00BE", key), DefaultListStyle.ListNumber2,
			BookmarkStart.DecodeString("\u002F\u00B7\u0091\u00B1\u002F\u00B7\u00BA\u00B9\u00B7\u00BA", key), DefaultListStyle.ListNumber3,
			BookmarkStart.DecodeString("\u00B3\u00B3\u00BA\u0091\u00B1\u00BA\u0091\u00B0", key), DefaultListStyle.ListNumber4,
			BookmarkStart.DecodeString("\u00B3\u00B3\u00BA\u0091\u00B1\u00BA\u00BF", key), DefaultListStyle.ListNumber5}), (System.Collections.IDictionary)listStylesByName, (System.Collections.IDictionary)listStyleNames);

		// The built-in array follows the same name-then-value layout, with the name-keyed table
		// passed first and the style-keyed table second. Several entries carry the same style
		// value, and a Hashtable holds one entry per key, so for those styles the order of entries
		// and AddPairs' handling of a repeated key decide which name GetBuiltinStyleName gives
		// back.
		DictionaryHelper.AddPairs((new object[]{
			BookmarkStart.DecodeString("\u00B4\u00B1\u00B3\u003C\u00B6\u0098", key), BuiltinStyle.BalloonText,
			BookmarkStart.DecodeString("\u00B3\u006F\u00BC", key), BuiltinStyle.BlockText,
			BookmarkStart.DecodeString("\u00B3\u00B3\u00BC\u0099\u0038\u00B8", key), BuiltinStyle.BodyText1I,
			BookmarkStart.DecodeString("\u00B3\u00B3\u00BC\u0099\u0037\u00B7\u00B8", key), BuiltinStyle.BodyText1I,
			BookmarkStart.DecodeString("\u00B3\u00B3\u00BC\u0099\u0037\u00B7\u00B8\u0031", key), BuiltinStyle.BodyText1I2,
			BookmarkStart.DecodeString("\u00B3\u00B3\u00BC\u0099\u003C\u0038", key), BuiltinStyle.BodyText2,
			BookmarkStart.DecodeString("\u00B3\u00B3\u00BC\u0099\u003D\u0038", key), BuiltinStyle.BodyText3,
			BookmarkStart.DecodeString("\u00B3\u00B3\u00BC\u0099\u0032\u00B4\u00A7", key), BuiltinStyle.BodyTextInd,
			BookmarkStart.DecodeString("\u00B3\u00B3\u00BC\u0099\u0032\u00B4\u00A7\u0031", key), BuiltinStyle.BodyTextInd2,
			BookmarkStart.DecodeString("\u00B3\u00B3\u00BC\u0099\u0032\u00B4\u00A7\u0032", key), BuiltinStyle.BodyTextInd3,
			BookmarkStart.DecodeString("\u00B1\u0088\u00B2\u00B1", key), BuiltinStyle.Caption,
			BookmarkStart.DecodeString("\u00B5\u00BA\u00B0\u00B4\u00B2\u0082", key), BuiltinStyle.Closing,
			BookmarkStart.DecodeString("\u00B5\u00BA\u00B0\u008E\u0091\u00BA\u00B9\u0091\u0099\u00B7\u00B8", key), BuiltinStyle.CommentReference,
			BookmarkStart.DecodeString("\u00B5\u00BA\u00B0\u0096\u00B2\u00B9\u007C\u00BA\u00B3", key), BuiltinStyle.CommentSubject,
			BookmarkStart.DecodeString("\u00B5\u00BA\u00B0\u0096\u00B4\u00B9", key), BuiltinStyle.CommentText,
			BookmarkStart.DecodeString("\u00B8\u00BA\u00BC\u00B4", key), BuiltinStyle.Date,
			BookmarkStart.DecodeString("\u00B8\u00B1\u00B9\u0091\u00B6\u00BE\u0099\u001E\u00BE\u00B8\u00B7\u0020\u00BA\u009D\u0020\u00B4\u0098\u00B4\u00BA\u00B9\u00B6", key), BuiltinStyle.DefaultParagraphFont,
			BookmarkStart.DecodeString("\u00B8\u0096\u00B7\u0091\u0098\u003E\u0092\u00B2\u00B1", key), BuiltinStyle.DocumentMap,
			BookmarkStart.DecodeString("\u00BE\u00BA\u00B9\u00B0\u00B7\u0091\u0099\u0081\u00BA\u0098\u00B7\u00BC", key), BuiltinStyle.EmailSignature,
			BookmarkStart.DecodeString("\u00BE\u0091\u0099\u0097\u0091\u007C\u00B8", key), BuiltinStyle.Emphasis,
			BookmarkStart.DecodeString("\u00BE\u00B6\u0098\u00B7\u00B2\u00B7\u0080\u00BA\u0096\u0092\u00B7\u0098\u00B7\u007E\u00BD", key), BuiltinStyle.EndnoteReference,
			BookmarkStart.DecodeString("\u00BE\u00B6\u0098\u00B7\u00B2\u00B7\u0020\u00BA\u009D\u0020\u00B4\u00B9\u0090\u0082", key), BuiltinStyle.EndnoteText,
			BookmarkStart.DecodeString("\u00BF\u0092\u0095\u0098\u00B7\u009A\u0096\u00B2\u00B0\u00B2", key), BuiltinStyle.FollowedHyperlink,
			BookmarkStart.DecodeString("\u00BF\u009F\u00B6\u0098\u00B7\u00B7", key), BuiltinStyle.Footer,
			BookmarkStart.DecodeString("\u00BF\u009F\u00B6\u0098\u00B7\u0098\u00B7\u0080\u00BA\u0096\u0092\u00B7\u0098\u00B7\u007E\u00BD", key), BuiltinStyle.FootnoteReference,
			BookmarkStart.DecodeString("\u00BF\u009F\u00B6\u0098\u00B7\u0098\u00B7\u0020\u00BA\u009D\u0020\u00B4\u00B9\u0090\u0082", key), BuiltinStyle.FootnoteText,
			BookmarkStart.DecodeString("", key), BuiltinStyle.Header,
			BookmarkStart.DecodeString("", key), BuiltinStyle.Heading1,
			BookmarkStart.DecodeString("", key), BuiltinStyle.Heading2,
			BookmarkStart.DecodeString("", key), BuiltinStyle.Heading3,
			BookmarkStart.DecodeString("", key), BuiltinStyle.Heading4,
			BookmarkStart.DecodeString("", key), BuiltinStyle.Heading5,
			BookmarkStart.DecodeString("", key), BuiltinStyle.Heading6,
			BookmarkStart.DecodeString("", key), BuiltinStyle.Heading7,
			BookmarkStart.DecodeString("", key), BuiltinStyle.Heading8,
			BookmarkStart.DecodeString("", key), BuiltinStyle.Heading9,
			BookmarkStart.DecodeString("\u00B0\u00B0\u0099\u00B9\u0091\u0094\u0082\u00BE\u00BA\u009D\u0020\u00BC\u0092\u00AE\u007B", key), BuiltinStyle.HtmlAcronym,
			BookmarkStart.DecodeString("\u00B0\u00B0\u0099\u00B9\u0091\u0094\u0082\u00B5\u00BA\u00BD\u0098\u0099\u00B7\u00B8", key), BuiltinStyle.HtmlAddress,
			BookmarkStart.DecodeString("\u00B0\u00B0\u0099\u00B9\u0091\u0094\u0082\u00B5\u0099\u003E\u0099\u00B9\u0092\u00B7\u0097", key), BuiltinStyle.HtmlCite,
			BookmarkStart.DecodeString("\u00B0\u00B0\u0099\u00B9\u0091\u0094\u0082\u00B5\u00BA\u00BD\u0098", key), BuiltinStyle.HtmlCode,
			BookmarkStart.DecodeString("\u00B0\u00B0\u0099\u00B9\u0091\u0094\u0082\u00B5\u00BA\u00BC\u0097\u0093\u0099\u00B7\u00BC\u00B7\u0099\u0099", key), BuiltinStyle.HtmlDefinition,
			BookmarkStart.DecodeString("\u00B0\u00B0\u0099\u00B9\u0091\u0094\u0082\u00B5\u0097\u007F\u009A\u009C\u0096\u00B9\u0081", key), BuiltinStyle.HtmlKeyboard,
			BookmarkStart.DecodeString("\u00B0\u00B0\u0099\u00B9\u0091\u0094\u0082\u00B5\u00BA\u00B7\u00BC\u008C\u00BC\u0093\u00B4\u0099\u00B7\u00B8", key), BuiltinStyle.HtmlPreformatted,
			BookmarkStart.DecodeString("\u00B0\u00B0\u0099\u00B9\u0091\u0094\u0082\u00B5\u0096\u0094\u0095\u0099\u00B7\u00B8", key), BuiltinStyle.HtmlSample,
			BookmarkStart.DecodeString("\u00B0\u00B0\u0099\u00B9\u0091\u0094\u0082\u00B5\u00B8\u0085\u0093\u0099\u0091\u0096\u0091\u009C\u0099\u00B7\u00B8", key), BuiltinStyle.HtmlTypewriter,
			BookmarkStart.DecodeString("\u00B0\u00B0\u0099\u00B9\u0091\u0094\u0082\u00B5\u0095\u0096\u0099\u00BA\u0095\u0091\u0097\u00B7", key), BuiltinStyle.HtmlVariable,
			BookmarkStart.DecodeString("\u00B7\u00B2\u009A\u0096\u00B2\u00B0\u00B2", key), BuiltinStyle.Hyperlink,
			BookmarkStart.DecodeString("\u00B4\u0096\u0094\u00B7\u009E\u0099\u003E\u008E", key), BuiltinStyle.Index1,
			BookmarkStart.DecodeString("\u00B4\u0096\u0094\u00B7\u009E\u0099\u003E\u0091\u00B1", key), BuiltinStyle.Index2,
			BookmarkStart.DecodeString("\u00B4\u0096\u0094\u00B7\u009E\u0099\u003E\u0091\u00B8", key), BuiltinStyle.Index3,
			BookmarkStart.DecodeString("\u00B4\u0096\u0094\u00B7\u009E\u0099\u003E\u0091\u009A", key), BuiltinStyle.Index4,
			BookmarkStart.DecodeString("\u00B4\u0096\u0094\u00B7\u009E\u0099\u003E\u0038\u0098", key), BuiltinStyle.Index5,
			BookmarkStart.DecodeString("\u00B4\u0096\u0094\u00B7\u009E\u0099\u003E\u00B4\u0093", key), BuiltinStyle.Index6,
			BookmarkStart.DecodeString("\u00B4\u0096\u0094\u00B7\u009E\u0099\u003E\u0093\u008D", key), BuiltinStyle.Index7,
			BookmarkStart.DecodeString("\u00B4\u0096\u0094\u00B7\u009E\u0099\u003E\u008F\u00B0", key), BuiltinStyle.Index8,
			BookmarkStart.DecodeString("\u00B4\u0096\u0094\u00B7\u009E\u0099\u003E\u0093\u008B", key), BuiltinStyle.Index9,
			BookmarkStart.DecodeString("\u00B4\u0096\u0094\u00B7\u009E\u0099\u003E\u00B4\u009E\u00B0\u0093\u0088\u007E\u00BD", key), BuiltinStyle.IndexHeading,
			BookmarkStart.DecodeString("\u008C\u0098\u00B7\u008E\u00B8\u0096\u0091\u008E\u00BA\u00BC\u0092\u0097", key), BuiltinStyle.LineNumber,
			BookmarkStart.DecodeString("\u008A\u0098\u0095\u0092", key), BuiltinStyle.List,
			BookmarkStart.DecodeString("\u008A\u0098\u0095\u0092\u0031", key), BuiltinStyle.List2,
			BookmarkStart.DecodeString("\u008A\u0098\u0095\u0092\u0032", key), BuiltinStyle.List3,
			BookmarkStart.DecodeString("\u008A\u0098\u0095\u0092\u0033", key), BuiltinStyle.List4,
			BookmarkStart.DecodeString("\u008A\u0098\u0095\u0092\u0034", key), BuiltinStyle.List5,
			BookmarkStart.DecodeString("\u008A\u0098\u0095\u0092\u0020\u00B4\u0090\u0094\u0099", key), BuiltinStyle.ListBullet,
			BookmarkStart.DecodeString("\u008A\u0098\u0095\u0092\u0020\u00B4\u0090\u0094\u0099\u0020\u0032", key), BuiltinStyle.ListBullet2,
			BookmarkStart.DecodeString("\u008A\u0098\u0095\u0092\u0020\u00B4\u0090\u0094\u0099\u0020\u0033", key), BuiltinStyle.ListBullet3,
			BookmarkStart.DecodeString("\u008A\u0098\u0095\u0092\u0020\u00B4\u0090\u0094\u0099\u0020\u0034", key), BuiltinStyle.ListBullet4,
			BookmarkStart.DecodeString("\u008A\u0098\u0095\u0092\u0020\u00B4\u0090\u0094\u0099\u0020\u0035", key), BuiltinStyle.ListBullet5,
			BookmarkStart.DecodeString("\u008A\u0098\u0095\u0092\u0020\u00B5\u0091\u007C\u008F\u00B9\u0096\u0091\u008E\u00B7", key), BuiltinStyle.ListContinue,
			BookmarkStart.DecodeString("\u008A\u0098\u0095\u0092\u0020\u00B5\u0091\u007C\u008F\u00B9\u0096\u0091\u008E\u00B7\u0020\u0032", key), BuiltinStyle.ListContinue2,
			BookmarkStart.DecodeString("\u008A\u0098\u0095\u0092\u0020\u00B5\u0091\u007C\u008F\u00B9\u0096\u0091\u008E\u00B7\u0020\u0033", key), BuiltinStyle.ListContinue3,
			BookmarkStart.DecodeString("\u008A\u0098\u0095\u0092\u0020\u00B5\u0091\u007C\u008F\u00B9\u0096\u0091\u008E\u00B7\u0020\u0034", key), BuiltinStyle.ListContinue4,
			BookmarkStart.DecodeString("\u008A\u0098\u0095\u0092\u0020\u00B5\u0091\u007C\u008F\u00B9\u0096\u0091\u008E\u00B7\u0020\u0035", key), BuiltinStyle.ListContinue5,
			BookmarkStart.DecodeString("\u008A\u0098\u0095\u0092\u0020\u00B7\u00B6\u00B2\u0097\u00BC\u0099", key), BuiltinStyle.ListNumber,
			BookmarkStart.DecodeString("\u008A\u0098\u0095\u0092\u0020\u00B7\u00B6\u00B2\u0097\u00BC\u0099\u0020\u0032", key), BuiltinStyle.ListNumber2,
			BookmarkStart.DecodeString("\u008A\u0098\u0095\u0092\u0020\u00B7\u00B6\u00B2\u0097\u00BC\u0099\u0020\u0033", key), BuiltinStyle.ListNumber3,
			BookmarkStart.DecodeString("\u008A\u0098\u0095\u0092\u0020\u00B7\u00B6\u00B2\u0097\u00BC\u0099\u0020\u0034", key), BuiltinStyle.ListNumber4,
			BookmarkStart.DecodeString("\u008A\u0098\u0095\u0092\u0020\u00B7\u00B6\u00B2\u0097\u00BC\u0099\u0020\u0035", key), BuiltinStyle.ListNumber5,
			BookmarkStart.DecodeString("\u00B5\u00B7\u0091\u0098\u003A\u00BE\u0099\u009F\u0099\u0091\u00B4", key), BuiltinStyle.MacroText,
			BookmarkStart.DecodeString("\u00B1\u00C3\u00C2\u00D9\u00F7\u00EA\u00F6\u00F7", key), BuiltinStyle.MessageHeader,
			BookmarkStart.DecodeString("\u00B3\u00B4\u00BE\u00B4\u008A\u0098\u0095\u0092", key), BuiltinStyle.NoList,
			BookmarkStart.DecodeString("\u00B3\u00B3\u00BA\u0099\u0031\u00B4\u0094\u00B2\u0096\u0099\u008E\u00B7", key), BuiltinStyle.NormalIndent,
			BookmarkStart.DecodeString("\u00B3\u00B3\u00BA\u0099\u0038\u0098\u0099\u00B9", key), BuiltinStyle.NormalWeb,
			BookmarkStart.DecodeString("\u00B3\u00B3\u00BA\u0099\u0032\u00B1\u0091\u009A\u00B7\u00B8", key), BuiltinStyle.NoteHeading,
			BookmarkStart.DecodeString("\u00B4\u0060\u00C3\u00B4\u00C4\u00CF\u00C9", key), BuiltinStyle.PageNumber,
			BookmarkStart.DecodeString("\u00B4\u0060\u00D1\u00B0\u0076\u00B2\u0097\u00BC", key), BuiltinStyle.PlainText,
			BookmarkStart.DecodeString("\u00B7\u00BC\u0080\u00B7\u00B7\u0096\u007B\u0099\u00B7\u00B8", key), BuiltinStyle.Salutation,
			BookmarkStart.DecodeString("\u00B7\u00C7\u00B7\u00C3\u00CB\u00C9", key), BuiltinStyle.Signature,
			BookmarkStart.DecodeString("\u00B7\u0096\u00B2\u0097\u00BC", key), BuiltinStyle.Strong,
			BookmarkStart.DecodeString("\u00B7\u00B8\u0099\u00B4\u0097\u0099\u00B1\u00BE\u00B7", key), BuiltinStyle.Subtitle,
			BookmarkStart.DecodeString("\u00B1\u0088\u00B2\u00B1\u009B\u00B6\u00B5\u00BA\u00B6", key), BuiltinStyle.TableOfAuthorities,
			BookmarkStart.DecodeString("\u00B1\u0088\u00B2\u00B1\u009B\u00B6\u00B8\u00BC\u00B8\u0099", key), BuiltinStyle.TableOfFigures,
			BookmarkStart.DecodeString("\u00B6\u0091\u0099\u009E\u00B4\u00B2", key), BuiltinStyle.Title,
			BookmarkStart.DecodeString("\u00B6\u00B6\u009E\u0020\u00B4\u0094\u00B2\u0096\u0099\u008E", key), BuiltinStyle.ToaHeading,
			BookmarkStart.DecodeString("\u00B6\u0091\u009E\u00A1\u009A", key), BuiltinStyle.Toc1,
			BookmarkStart.DecodeString("\u00B6\u0091\u009E\u00A1\u009B", key), BuiltinStyle.Toc2,
			BookmarkStart.DecodeString("\u00B6\u0091\u009E\u00A1\u00BB", key), BuiltinStyle.Toc3,
			BookmarkStart.DecodeString("\u00B6\u0091\u009E\u00A1\u00A1", key), BuiltinStyle.Toc4,
			BookmarkStart.DecodeString("\u00B6\u0091\u009E\u00A1\u00A2", key), BuiltinStyle.Toc5,
			BookmarkStart.DecodeString("\u00B6\u0091\u009E\u00A1\u00A3", key), BuiltinStyle.Toc6,
			BookmarkStart.DecodeString("\u00B6\u0091\u009E\u00A1\u00A4", key), BuiltinStyle.Toc7,
			BookmarkStart.DecodeString("\u00B6\u0091\u009E\u00A1\u00A5", key), BuiltinStyle.Toc8,
			BookmarkStart.DecodeString("\u00B6\u0091\u009E\u00A1\u00A6", key), BuiltinStyle.Toc9,
			BookmarkStart.DecodeString("\u00B6\u009D\u0099\u0094\u00B1\u0096\u0091\u009A", key), BuiltinStyle.User,
			BookmarkStart.DecodeString("\u008C\u00B5\u008C\u0099\u0094\u00B7", key), BuiltinStyle.Normal
			}), (System.Collections.IDictionary)builtinStylesByName, (System.Collections.IDictionary)builtinStyleNames);
	}

	/// <summary>
	/// Looks a list style up by name in the name-keyed list table, comparing the whole string with
	/// the default string equality of the table.
	/// </summary>
	internal static WelriTec.Documents.DefaultListStyle ParseListStyle(string name)
	{
		// ListBullet is passed as the default argument, so a name that yields that default and a
		// name really mapped to ListBullet come back as the same value; a caller that must tell
		// them apart has to check the name some other way.
		return (WelriTec.Documents.DefaultListStyle)DictionaryHelper.GetValue(listStylesByName, name, WelriTec.Documents.DefaultListStyle.ListBullet);
	}
	/// <summary>
	/// Reverse of ParseListStyle: looks the style up in the style-keyed list table and returns the
	/// name stored for it.
	/// </summary>
	internal static string GetListStyleName(WelriTec.Documents.DefaultListStyle style)
	{
		// String.Empty is passed as the default argument, so a caller receiving an empty result
		// should treat it as having no name to write rather than as a real style name.
		return (string)DictionaryHelper.GetValue(listStyleNames, style, string.Empty);
	}

	/// <summary>
	/// Looks a built-in style up by name in the name-keyed built-in table, using the same
	/// whole-string comparison as ParseListStyle.
	/// </summary>
	internal static WelriTec.Documents.StyleIdentifier ParseBuiltinStyle(string name)
	{
		// NoStyle is passed as the default argument, so callers can test for it to learn that the
		// name gave no mapped built-in style; the found value is cast to StyleIdentifier.
		return (WelriTec.Documents.StyleIdentifier)DictionaryHelper.GetValue(builtinStylesByName, name, WelriTec.Documents.StyleIdentifier.NoStyle);
	}

	/// <summary>
	/// Reverse of ParseBuiltinStyle, reading the style-keyed built-in table; the style passed in
	/// must be boxed to the same enum type the table keys hold, since Hashtable equality on boxed
	/// enums checks type as well as value.
	/// </summary>
	internal static string GetBuiltinStyleName(WelriTec.Documents.StyleIdentifier style)
	{
		// As with GetListStyleName, String.Empty is passed as the default argument, so callers see
		// an empty string where no name is stored for the given style.
		return (string)DictionaryHelper.GetValue(builtinStyleNames, style, string.Empty);
	}
}
