/*
 * Reads a document-settings section from the writer's tokenizer and turns it into footnote or
 * endnote options, list values, border records and styles on the target document.
 * ImportDocumentContent loops over the section's elements, offers each one to TryWriteContent
 * first, and otherwise dispatches it by name to one of the Read methods. The border readers fill a
 * new record and pass it to the writer's factory. ApplyCollectedStyles later walks the factory's
 * items by index. Styles are built only after the loop ends, so every item added during the read
 * is seen. Each name-to-index table is built on first use, stored in a static LookupTables field
 * and reused by later calls.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentOptions
{
	/// <summary>
	/// The constructor is private and every member in this part is static, so callers use the type
	/// without creating an instance.
	/// </summary>
	private DocumentOptions()
	{
	}

	internal static void ImportDocumentContent(DocumentWriter rs)
	{
		StreamContentReader reader = rs.CurrentTokenizer();
		while (reader.jgl(WelriTec.BookmarkStart.b("", 5)))
		{
			// TryWriteContent reads the same element name and runs before the table below. When it
			// returns true the element is finished, so a name found in both tables goes to
			// TryWriteContent.
			if (TryWriteContent(rs, false))
			{
				continue;
			}
			string name = reader.jgd();
			if (name == null)
			{
				// Null or unrecognised names get the no-argument jgl call instead of a handler,
				// keeping the loop moving past them.
				reader.jgl();
				continue;
			}
			// The table is filled once and published to the static field only after all six
			// entries are added. Later calls skip this block.
			if (LookupTables.ahvy == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(6);
				table.Add(WelriTec.BookmarkStart.b("", 5), 0);
				table.Add(WelriTec.BookmarkStart.b("", 5), 1);
				table.Add(WelriTec.BookmarkStart.b("", 5), 2);
				table.Add(WelriTec.BookmarkStart.b("", 5), 3);
				table.Add(WelriTec.BookmarkStart.b("", 5), 4);
				table.Add(WelriTec.BookmarkStart.b("", 5), 5);
				LookupTables.ahvy = table;
			}
			int index;
			if (!LookupTables.ahvy.TryGetValue(name, out index))
			{
				reader.jgl();
				continue;
			}
			switch (index)
			{
			case 0:
				ElementWriter.WriteBody(rs, false);
				break;

			case 1:
				ReadNoteOptions(rs);
				break;

			case 2:
				ReadBorderInfo(rs);
				break;

			case 3:
				ReadBorderSpec(rs);
				break;

			case 4:
				ReadBorderBuilder(rs);
				break;

			case 5:
				ReadListProperties(rs);
				break;

			default:
				reader.jgl();
				break;
			}
		}
		// This runs only after the whole section has been read, so ApplyCollectedStyles works from
		// the complete set of factory items.
		rs.ApplyNumberingState(true, false);
		ApplyCollectedStyles(rs);
	}

	/// <summary>
	/// A new ContentNode is handed to rs.wva before any child is read. Each recognised child then
	/// sets one value on rs.CurrentList() from reader.jgf(). Null or unknown names are skipped with
	/// a bare continue, because the loop condition here is jgo.
	/// </summary>
	private static void ReadListProperties(DocumentWriter rs)
	{
		StreamContentReader reader = rs.CurrentTokenizer();
		rs.wva(new ContentNode());
		while (reader.jgo())
		{
			string name = reader.jgd();
			if (name == null)
			{
				continue;
			}
			if (LookupTables.ahvz == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(10);
				table.Add(WelriTec.BookmarkStart.b("", 18), 0);
				table.Add(WelriTec.BookmarkStart.b("", 18), 1);
				table.Add(WelriTec.BookmarkStart.b("", 18), 2);
				table.Add(WelriTec.BookmarkStart.b("", 18), 3);
				table.Add(WelriTec.BookmarkStart.b("", 18), 4);
				table.Add(WelriTec.BookmarkStart.b("", 18), 5);
				table.Add(WelriTec.BookmarkStart.b("", 18), 6);
				table.Add(WelriTec.BookmarkStart.b("", 18), 7);
				table.Add(WelriTec.BookmarkStart.b("", 18), 8);
				table.Add(WelriTec.BookmarkStart.b("", 18), 9);
				LookupTables.ahvz = table;
			}
			int index;
			if (!LookupTables.ahvz.TryGetValue(name, out index))
			{
				continue;
			}
			switch (index)
			{
			case 0:
				rs.CurrentList().ahdf(reader.jgf());
				break;

			case 1:
				rs.CurrentList().ahdh(reader.jgf());
				break;

			case 2:
				rs.CurrentList().ahdg(reader.jgf());
				break;

			case 3:
				rs.CurrentList().ahdk(reader.jgf());
				break;

			case 4:
				rs.CurrentList().ahdl(reader.jgf());
				break;

			case 5:
				rs.CurrentList().ahdi(reader.jgf());
				break;

			case 6:
				rs.CurrentList().ahdm(reader.jgf());
				break;

			case 7:
				rs.CurrentList().ahdn(reader.jgf());
				break;

			case 8:
				rs.CurrentList().ahde(reader.jgf());
				break;

			case 9:
				rs.CurrentList().ahdj(reader.jgf());
				break;
			}
		}
	}

	/// <summary>
	/// ApplyRunText gets each element first; when it returns true, the table is not consulted.
	/// After the loop the builder, holding whichever of its nine values appeared, is passed to the
	/// factory with both flags false.
	/// </summary>
	private static void ReadBorderBuilder(DocumentWriter rs)
	{
		StreamContentReader reader = rs.CurrentTokenizer();
		BorderBuilder builder = new BorderBuilder();
		while (reader.jgo())
		{
			if (DocumentWriter.ApplyRunText(reader, builder))
			{
				continue;
			}
			string name = reader.jgd();
			if (name == null)
			{
				continue;
			}
			if (LookupTables.ahwa == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(9);
				table.Add(WelriTec.BookmarkStart.b("", 15), 0);
				table.Add(WelriTec.BookmarkStart.b("", 15), 1);
				table.Add(WelriTec.BookmarkStart.b("", 15), 2);
				table.Add(WelriTec.BookmarkStart.b("", 15), 3);
				table.Add(WelriTec.BookmarkStart.b("", 15), 4);
				table.Add(WelriTec.BookmarkStart.b("", 15), 5);
				table.Add(WelriTec.BookmarkStart.b("", 15), 6);
				table.Add(WelriTec.BookmarkStart.b("", 15), 7);
				table.Add(WelriTec.BookmarkStart.b("", 15), 8);
				LookupTables.ahwa = table;
			}
			int index;
			if (!LookupTables.ahwa.TryGetValue(name, out index))
			{
				continue;
			}
			switch (index)
			{
			case 0:
				builder.abro(reader.jgf());
				break;

			case 1:
				builder.abrq(reader.jgf());
				break;

			case 2:
				builder.abrs(reader.jgf());
				break;

			case 3:
				builder.abrt(reader.jgf());
				break;

			case 4:
				builder.abru(reader.jgf());
				break;

			case 5:
				builder.abrp(reader.jgf());
				break;

			case 6:
				builder.abrv(reader.jgf());
				break;

			case 7:
				builder.abrr(reader.jgf());
				break;

			case 8:
				builder.abrn(reader.jgf());
				break;
			}
		}
		rs.Factory().dfv(builder, false, false);
	}

	/// <summary>
	/// Returns true when the current element name is in this table and false when the name is null
	/// or unknown. Indices 3 and 4 share one handler. Indices 5 to 9 return true with no call, so
	/// the caller treats those elements as handled and skips its own dispatch. The d flag is passed
	/// on to every handler except the one-argument nrc for index 2.
	/// </summary>
	internal static bool TryWriteContent(DocumentWriter rs, bool d)
	{
		StreamContentReader reader = rs.CurrentTokenizer();
		string name = reader.jgd();
		if (name == null)
		{
			return false;
		}
		if (LookupTables.ahwb == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(10);
			table.Add(WelriTec.BookmarkStart.b("", 1), 0);
			table.Add(WelriTec.BookmarkStart.b("", 1), 1);
			table.Add(WelriTec.BookmarkStart.b("", 1), 2);
			table.Add(WelriTec.BookmarkStart.b("", 1), 3);
			table.Add(WelriTec.BookmarkStart.b("", 1), 4);
			table.Add(WelriTec.BookmarkStart.b("", 1), 5);
			table.Add(WelriTec.BookmarkStart.b("", 1), 6);
			table.Add(WelriTec.BookmarkStart.b("", 1), 7);
			table.Add(WelriTec.BookmarkStart.b("", 1), 8);
			table.Add(WelriTec.BookmarkStart.b("", 1), 9);
			LookupTables.ahwb = table;
		}
		int index;
		if (!LookupTables.ahwb.TryGetValue(name, out index))
		{
			return false;
		}
		switch (index)
		{
		case 0:
			ElementWriter.WriteBody(rs, d);
			return true;

		case 1:
			FieldWriter3.nrc(rs, d);
			return true;

		case 2:
			FieldWriter3.nrc(rs);
			return true;

		case 3:
		case 4:
			TableWriter2.adgi(rs, d);
			return true;

		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
			return true;

		default:
			return false;
		}
	}

	/// <summary>
	/// Names are compared in order against a chain of constants. The first match sets one value and
	/// the later branches are not checked. A name that matches none changes nothing.
	/// </summary>
	private static void ReadBorderSpec(DocumentWriter rs)
	{
		StreamContentReader reader = rs.CurrentTokenizer();
		BorderSpec spec = new BorderSpec();
		while (reader.jgo())
		{
			if (DocumentWriter.ApplyRunText(reader, spec))
			{
				continue;
			}
			string name = reader.jgd();
			if (name == null)
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.b("", 7))
			{
				spec.ujq(reader.jgf());
			}
			else if (name == WelriTec.BookmarkStart.b("", 7))
			{
				spec.ujr(reader.jgf());
			}
			else if (name == WelriTec.BookmarkStart.b("", 7))
			{
				spec.ujt(reader.jgf());
			}
			else if (name == WelriTec.BookmarkStart.b("", 7))
			{
				spec.ujs(reader.jgf());
			}
			else if (name == WelriTec.BookmarkStart.b("", 7))
			{
				spec.uju(reader.jgf());
			}
			else if (name == WelriTec.BookmarkStart.b("", 7))
			{
				spec.ujp(reader.jgf());
			}
		}
		rs.Factory().dfv(spec, false, false);
	}

	/// <summary>
	/// Uses the same pattern as ReadBorderSpec, with two branches. The record reaches the factory
	/// even when no child matched.
	/// </summary>
	private static void ReadBorderInfo(DocumentWriter rs)
	{
		StreamContentReader reader = rs.CurrentTokenizer();
		BorderInfo info = new BorderInfo();
		while (reader.jgo())
		{
			if (DocumentWriter.ApplyRunText(reader, info))
			{
				continue;
			}
			string name = reader.jgd();
			if (name == null)
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.b("", 7))
			{
				info.abrd(reader.jgf());
			}
			else if (name == WelriTec.BookmarkStart.b("", 7))
			{
				info.abrc(reader.jgf());
			}
		}
		rs.Factory().dfv(info, false, false);
	}

	private static void ReadNoteOptions(DocumentWriter rs)
	{
		StreamContentReader reader = rs.CurrentTokenizer();
		// An empty attribute, which is also the default when jge gets none, returns before any
		// options object is touched.
		string noteType = reader.jge(WelriTec.BookmarkStart.b("", 0), "");
		if (noteType == "")
		{
			return;
		}
		bool isEndnote = noteType == WelriTec.BookmarkStart.b("", 0);
		FootEndnoteOptions options;
		if (isEndnote)
		{
			options = rs.TargetDocument().EndnoteOptions;
		}
		else
		{
			options = rs.TargetDocument().FootnoteOptions;
		}
		// Both values are reset before children are read, so a setting missing from this element
		// ends at None or 0 rather than keeping an earlier value.
		options.aze(FootnoteNumberFormat.None);
		options.azd(0);
		reader.jgn();
		while (reader.jgo())
		{
			string name = reader.jgd();
			if (name == null)
			{
				continue;
			}
			if (LookupTables.ahwc == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(13);
				table.Add(WelriTec.BookmarkStart.b("", 0), 0);
				table.Add(WelriTec.BookmarkStart.b("", 0), 1);
				table.Add(WelriTec.BookmarkStart.b("", 0), 2);
				table.Add(WelriTec.BookmarkStart.b("", 0), 3);
				table.Add(WelriTec.BookmarkStart.b("", 0), 4);
				table.Add(WelriTec.BookmarkStart.b("", 0), 5);
				table.Add(WelriTec.BookmarkStart.b("", 0), 6);
				table.Add(WelriTec.BookmarkStart.b("", 0), 7);
				table.Add(WelriTec.BookmarkStart.b("", 0), 8);
				table.Add(WelriTec.BookmarkStart.b("", 0), 9);
				table.Add(WelriTec.BookmarkStart.b("", 0), 10);
				table.Add(WelriTec.BookmarkStart.b("", 0), 11);
				table.Add(WelriTec.BookmarkStart.b("", 0), 12);
				LookupTables.ahwc = table;
			}
			int index;
			if (!LookupTables.ahwc.TryGetValue(name, out index))
			{
				continue;
			}
			switch (index)
			{
			// Cases 0 and 1 differ only in the isReference flag passed on.
			case 0:
				CreateNoteCharacterStyle(rs, reader.jgf(), isEndnote, false);
				break;

			case 1:
				CreateNoteCharacterStyle(rs, reader.jgf(), isEndnote, true);
				break;

			case 2:
				// The value is stored one higher than it was read. For example, 0 becomes 1 and 4
				// becomes 5.
				options.azd(reader.jgg() + 1);
				break;

			case 3:
				// Cases 3, 4 and 5 each run a different parser, but all three feed the same aze
				// setter used for the None reset.
				options.aze(DocEnumConverter.ParseFootnotePosition(reader.jgf()));
				break;

			case 4:
				options.aze(DocEnumConverter.ParseFootnoteNumberFormat(reader.jgf()));
				break;

			case 5:
				options.aze(DocEnumConverter.ParseRestartRule(reader.jgf()));
				break;
			}
		}
	}

	/// <summary>
	/// Does nothing unless nns accepts the name. Otherwise it looks up the factory item under the
	/// sanitised name, creates a character style on the target document, takes the item's dge() as
	/// the style name and copies the npq properties into RunPr. The cast requires dfv to return a
	/// LabeledBase or null.
	/// </summary>
	private static void CreateNoteCharacterStyle(DocumentWriter rs, string styleName, bool isEndnote, bool isReference)
	{
		if (!StringHelper.nns(styleName))
		{
			return;
		}
		LabeledBase node = (LabeledBase)rs.Factory().dfv(DocumentFormatHelper.SanitizeIdentifier(styleName), null, false, false);
		Style style = Style.ivw(StyleType.CharacterStyle, rs.TargetDocument());
		style.Name = node.dge();
		if (node.npq() != null)
		{
			node.npq().dbj(style.RunPr);
		}
	}

	/// <summary>
	/// The item count is re-read on each pass. Only BaseNode items are considered. A node whose fgv
	/// matches the first constant goes to ApplyParagraphStyleNode. A node matching the second
	/// constant gets a character style when its name fails nns or Styles.cjg cannot find it.
	/// </summary>
	private static void ApplyCollectedStyles(DocumentWriter rs)
	{
		for (int i = 0; i < rs.Factory().dfw(); i++)
		{
			BodyElement2 element = rs.Factory().dfu(i);
			if (!(element is BaseNode))
			{
				continue;
			}
			BaseNode node = element as BaseNode;
			if (node.fgv() == WelriTec.BookmarkStart.b("", 18))
			{
				ApplyParagraphStyleNode(rs, node);
			}
			if (node.fgv() != WelriTec.BookmarkStart.b("", 18))
			{
				continue;
			}
			if (!StringHelper.nns(node.dge()) || rs.TargetDocument().Styles.cjg(node.dge(), false) == null)
			{
				AddCharacterStyle(rs, node);
			}
		}
		uki(rs);
	}

	/// <summary>
	/// Returns early when a list numbering already names this node or when the name fails nns. The
	/// LabeledBase cast happens before the name check. The new style is added to Styles here,
	/// unlike in CreateStyle.
	/// </summary>
	private static void AddCharacterStyle(DocumentWriter rs, BaseNode node)
	{
		if (IsUsedByList(rs, node))
		{
			return;
		}
		LabeledBase labeled = (LabeledBase)node;
		if (!StringHelper.nns(node.dge()))
		{
			return;
		}
		Style style = CreateStyle(StyleType.CharacterStyle, node.dge().ToString(), rs.TargetDocument());
		if (labeled.npq() != null)
		{
			labeled.npq().dbj(style.RunPr);
		}
		rs.TargetDocument().Styles.cjg(style, null);
	}

	/// <summary>
	/// Makes a linear scan that stops at the first ListNumbering whose ukb() contains the node's
	/// name. It returns false when there is none, including for an empty factory. It is called once
	/// per character-style candidate, so the total work grows with the square of the item count.
	/// </summary>
	private static bool IsUsedByList(DocumentWriter rs, BaseNode node)
	{
		for (int i = 0; i < rs.Factory().dfw(); i++)
		{
			BodyElement2 element = rs.Factory().dfu(i);
			if (!(element is ListNumbering))
			{
				continue;
			}
			if ((element as ListNumbering).ukb().Contains(node.dge()))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Creates a ParagraphStyle for that type and a CharacterStyle2 for any other type. The owner
	/// must be a Document. Properties are applied under the resolved alias, then Name is set back
	/// to the given name, so the alias is used only for the lookup. The style is not added to the
	/// collection here.
	/// </summary>
	private static Style CreateStyle(StyleType type, string name, DocumentObject owner)
	{
		Style style;
		if (type == StyleType.ParagraphStyle)
		{
			style = new ParagraphStyle((Document)owner, false);
		}
		else
		{
			style = new CharacterStyle2((Document)owner);
		}
		string alias = DocEnumConverter.ResolveStyleAlias(name);
		StyleNameApplier.ApplyStyleProperties(alias, ((Document)owner).Styles, false, style);
		style.Name = name;
		return style;
	}

	/// <summary>
	/// A nameless node sets the document defaults instead of a style. Each default format is
	/// replaced only when the node carries that part.
	/// </summary>
	private static void ApplyParagraphStyleNode(DocumentWriter rs, BaseNode node)
	{
		if (!StringHelper.nns(node.dge()))
		{
			ContinuousBreak defaults = (ContinuousBreak)node;
			if (defaults.npq() != null)
			{
				rs.TargetDocument().DefCharFormat = new CharacterFormat(rs.TargetDocument());
				defaults.npq().dbj(rs.TargetDocument().DefCharFormat);
			}
			if (defaults.npr() != null)
			{
				rs.TargetDocument().DefParaFormat = new ParagraphFormat(rs.TargetDocument());
				defaults.npr().dbj(rs.TargetDocument().DefParaFormat);
			}
			return;
		}

		string alias = DocEnumConverter.ResolveStyleAlias(node.dge());
		// When the alias already exists the node is skipped. This also stops the recursion below
		// once it reaches a base style that is already present.
		if (rs.TargetDocument().Styles.FindByName(alias) != null)
		{
			return;
		}

		Style style = CreateStyle(StyleType.ParagraphStyle, node.dge(), rs.TargetDocument());
		ContinuousBreak source = (ContinuousBreak)node;
		if (source.npq() != null)
		{
			source.npq().CopyPropertiesTo(style.RunPr);
		}
		if (source.npr() != null && style.ParaPr != null)
		{
			source.npr().CopyPropertiesTo(style.ParaPr);
		}
		// -1 means no value, and anything else is stored as a byte, so 300 would be kept as 44.
		if (source.nql() != -1)
		{
			style.ParaPr.SetAttr(1280, (byte)source.nql());
		}
		// A style whose identifier is 0 becomes the default paragraph style, is marked QuickFormat
		// and has its Name and StyleId replaced by one constant before being added.
		if ((int)style.StyleIdentifier != 0)
		{
			rs.TargetDocument().Styles.cjg(style, null);
		}
		else
		{
			style.QuickFormat = true;
			rs.TargetDocument().Styles.DefaultParaStyle = style as ParagraphStyle;
			style.Name = WelriTec.BookmarkStart.b("", 4);
			style.StyleId = WelriTec.BookmarkStart.b("", 4);
			rs.TargetDocument().Styles.cjg(style, null);
		}

		if (node.fgz() == null)
		{
			return;
		}
		string baseStyleName = node.fgz();
		// The base node is fetched from the factory and processed recursively before
		// ApplyBaseStyle. This makes sure the base style is in Styles when the link is made.
		BaseNode baseNode = (BaseNode)rs.Factory().dfv(node.fgz(), WelriTec.BookmarkStart.b("", 4), rs.IsSkipping(), false);
		ApplyParagraphStyleNode(rs, baseNode);
		style.ApplyBaseStyle(baseStyleName);
	}
}
