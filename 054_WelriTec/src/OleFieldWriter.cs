/*
 * Turns an embedded part referenced by the current document context into document content. It
 * either copies the part's files into an EmbeddedPackage for an OLE shape, or parses the part's
 * markup into a tree of ContainerNode objects. The constructor resolves the part path and opens a
 * StreamDocumentReader on the matching entry; if no entry is found the reader stays null,
 * LoadShape falls back to OleShapeLoader, and ReadEquation does nothing. ReadEquation drives the
 * recursive ReadContent, which maps each element name through a lazily built table to a node
 * factory, attribute reader or operator handler. AppendChild then places each node into numbered
 * argument slots using a running index.
 */
using WelriTec;
using WelriTec.Documents;
using System.Collections.Generic;
using System.IO;

internal class OleFieldWriter
{
	/// <summary>
	/// Supplies the document (via wwy) that every created node and text range is bound to, and the
	/// stream reader the part path is read from.
	/// </summary>
	private readonly DocumentContext8 context;

	/// <summary>
	/// Null when the constructor found no entry for the part path; LoadShape and ReadEquation test
	/// it, and every other reading method is reached only through ReadEquation.
	/// </summary>
	private readonly StreamDocumentReader reader;

	/// <summary>
	/// Shared across the whole recursive read. ReadEquation clears it, ReadContent sets it when the
	/// loop runs for one particular end tag, and ReadEquation checks it afterwards.
	/// </summary>
	private bool fieldClosed;

	/// <summary>
	/// Null when ReadPartPath finds no matching attribute. It is then still formatted into the
	/// lookup key, producing a key without a path.
	/// </summary>
	private string partPath;

	internal string PartPath
	{
		get
		{
			return partPath;
		}
	}

	internal OleFieldWriter(DocumentContext8 documentContext)
	{
		context = documentContext;
		// Must run before the key is built on the next line, because that key embeds the path.
		partPath = ReadPartPath();
		string text = string.Format(BookmarkStart.b("", 0), partPath, BookmarkStart.b("", 0));
		FieldEntry entry = documentContext.wwz().kte(text);
		// On a missing entry the context reader's jhv is called and reader is left null, which
		// switches both public entry points to their fallback paths.
		if (entry == null)
		{
			context.wxa().jhv();
			return;
		}
		reader = new StreamDocumentReader(entry.dig());
	}

	internal void LoadShape(DocumentContext8 documentContext, DocumentObject owner, ShapeObject shape)
	{
		// With no readable part the shape is still typed as an OLE object and loading is handed to
		// OleShapeLoader.
		if (reader == null)
		{
			shape.SetShapeType(WelriTec.Fields.Shape.ShapeType.OleObject);
			OleShapeLoader.umo(documentContext, owner, shape);
			return;
		}
		// The type name is looked up in context.wyb() under a key derived from partPath; when it
		// equals the sentinel compared on the next line, the shape is left untouched.
		string typeName = (string)documentContext.wyb()[string.Format(BookmarkStart.b("", 18), partPath)];
		if (typeName == BookmarkStart.b("", 18))
		{
			return;
		}
		DocEnumConverter2.zwf(typeName);
		shape.SetShapeType(WelriTec.Fields.Shape.ShapeType.OleObject);
		EmbeddedPackage package = new EmbeddedPackage();
		// Arguments are evaluated left to right, so the three CopyPart calls add their entries to
		// the package before WriteRelationships adds its entry. Each returned flag tells
		// WriteRelationships whether to list that part.
		WriteRelationships(package, typeName, CopyPart(documentContext, package, BookmarkStart.b("", 18)), CopyPart(documentContext, package, BookmarkStart.b("", 18)), CopyPart(documentContext, package, BookmarkStart.b("", 18)));
		MemoryStream stream = new MemoryStream();
		package.ktd(stream, typeName);
	}

	/// <summary>
	/// Looks up PartPath plus partName through wwz().ktd().qto. If the entry exists, it adds a new
	/// FieldEntry under the bare partName with the same dig() content. Returns true only when an
	/// entry was added, so a missing part yields false and is left out of the relationships.
	/// </summary>
	internal bool CopyPart(DocumentContext8 documentContext, EmbeddedPackage package, string partName)
	{
		FieldEntry entry = documentContext.wwz().ktd().qto(string.Format(BookmarkStart.b("", 17), PartPath, partName));
		if (entry != null)
		{
			package.ktd().Add(new FieldEntry(partName, entry.dig()));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Writes one entry between wuc and jih. The first and last pwg records are always written, the
	/// first being the only one carrying typeName. Each of the three middle records is written only
	/// when its part was copied. The entry is added to the package only after jih has been called.
	/// </summary>
	internal void WriteRelationships(EmbeddedPackage package, string typeName, bool hasFirstPart, bool hasSecondPart, bool hasThirdPart)
	{
		FieldEntry entry = new FieldEntry(BookmarkStart.b("", 18));
		ContentWriter2 writer = new ContentWriter2(entry, true);
		writer.wuc();
		writer.pwg(BookmarkStart.b("", 18), new object[] { BookmarkStart.b("", 18), typeName, BookmarkStart.b("", 18), BookmarkStart.b("", 18) });
		if (hasFirstPart)
		{
			writer.pwg(BookmarkStart.b("", 18), new object[] { BookmarkStart.b("", 18), BookmarkStart.b("", 18), BookmarkStart.b("", 18), BookmarkStart.b("", 18) });
		}
		if (hasSecondPart)
		{
			writer.pwg(BookmarkStart.b("", 18), new object[] { BookmarkStart.b("", 18), BookmarkStart.b("", 18), BookmarkStart.b("", 18), BookmarkStart.b("", 18) });
		}
		if (hasThirdPart)
		{
			writer.pwg(BookmarkStart.b("", 18), new object[] { BookmarkStart.b("", 18), BookmarkStart.b("", 18), BookmarkStart.b("", 18), BookmarkStart.b("", 18) });
		}
		writer.pwg(BookmarkStart.b("", 18), new object[] { BookmarkStart.b("", 18), BookmarkStart.b("", 18), BookmarkStart.b("", 18), BookmarkStart.b("", 18) });
		writer.jih();
		package.ktd().Add(entry);
	}

	internal void ReadEquation(DocumentObject parent)
	{
		if (reader == null)
		{
			return;
		}
		// The root collects everything read. It is attached to the parent only when the end
		// condition was seen; otherwise the whole parsed tree is discarded.
		ContainerNode root = new ContainerNode(context.wwy(), new FieldRunContent());
		fieldClosed = false;
		// The current element name read from the reader becomes the end tag for the top-level
		// read.
		ReadContent(root, reader.jhl());
		if (fieldClosed)
		{
			ContainerNode end = new ContainerNode(context.wwy(), new FieldEndContent());
			// The root is wrapped in a FieldEndContent node before being added, so parent receives
			// one child per equation.
			end.apl(root);
			parent.apl(end);
		}
	}

	/// <summary>
	/// Reads children until reader.jht(endTag) reports the end of the element. index counts
	/// argument slots already filled in parent. position carries the placement set by an element of
	/// kind 4, 5 or 6 into the next argument element (kind 17), which then resets it.
	/// </summary>
	private void ReadContent(ContainerNode parent, string endTag)
	{
		int index = 0;
		FieldPosition position = FieldPosition.None;
		while (reader.jht(endTag))
		{
			if (endTag == BookmarkStart.b("", 0))
			{
				fieldClosed = true;
			}
			string name = reader.jhl();
			// The name table is static in LookupTables and built only once, on the first non-null
			// name. Later calls reuse it.
			if (name != null && LookupTables.ahpg == null)
			{
				LookupTables.ahpg = new Dictionary<string, int>(21)
				{
					{ BookmarkStart.b("", 0), 0 },
					{ BookmarkStart.b("", 0), 1 },
					{ BookmarkStart.b("", 0), 2 },
					{ BookmarkStart.b("", 0), 3 },
					{ BookmarkStart.b("", 0), 4 },
					{ BookmarkStart.b("", 0), 5 },
					{ BookmarkStart.b("", 0), 6 },
					{ BookmarkStart.b("", 0), 7 },
					{ BookmarkStart.b("", 0), 8 },
					{ BookmarkStart.b("", 0), 9 },
					{ BookmarkStart.b("", 0), 10 },
					{ BookmarkStart.b("", 0), 11 },
					{ BookmarkStart.b("", 0), 12 },
					{ BookmarkStart.b("", 0), 13 },
					{ BookmarkStart.b("", 0), 14 },
					{ BookmarkStart.b("", 0), 15 },
					{ BookmarkStart.b("", 0), 16 },
					{ BookmarkStart.b("", 0), 17 },
					{ BookmarkStart.b("", 0), 18 },
					{ BookmarkStart.b("", 0), 19 },
					{ BookmarkStart.b("", 0), 20 }
				};
			}
			int value;
			// Null or unknown names are skipped with reader.jht() rather than parsed, so their
			// subtree adds nothing.
			if (name == null || !LookupTables.ahpg.TryGetValue(name, out value))
			{
				reader.jht();
				continue;
			}
			ContainerNode node;
			switch (value)
			{
			case 0:
				// Re-enters with the same parent and end tag and then returns, so the rest of this
				// element is read by the nested call into the same parent.
				ReadContent(parent, endTag);
				return;
			case 1:
				node = new ContainerNode(context.wwy(), new ShapeContent());
				ReadCharAttributes(node);
				break;
			case 2:
				node = new ContainerNode(context.wwy(), new TableContent());
				ReadFractionAttributes(node);
				break;
			case 3:
				node = new ContainerNode(context.wwy(), new ImageContent());
				break;
			case 4:
				position = FieldPosition.UnderOver;
				node = new ContainerNode(context.wwy(), new HyperlinkContent());
				break;
			case 5:
			case 6:
				// Kinds 5 and 6 share a node type; the exact name picks UnderOver or
				// SubSuperscript placement for the argument that follows.
				position = (name == BookmarkStart.b("", 0)) ? FieldPosition.UnderOver : FieldPosition.SubSuperscript;
				node = new ContainerNode(context.wwy(), new ListContent());
				break;
			case 7:
				node = new ContainerNode(context.wwy(), new OfficeMathMatcher());
				break;
			case 8:
				node = new ContainerNode(context.wwy(), new TextRunContent());
				break;
			case 9:
				node = CreateHiddenDegreeRadical();
				break;
			case 10:
				node = CreateSpecialCharacter();
				break;
			case 11:
				node = new ContainerNode(context.wwy(), new ParagraphContent());
				break;
			case 12:
				node = new ContainerNode(context.wwy(), new TypedNodeContent(NodeKind.Argument));
				break;
			case 13:
				node = new ContainerNode(context.wwy(), new SeparatorContent());
				break;
			case 14:
			case 15:
				node = new ContainerNode(context.wwy(), CreateRunContent(name));
				break;
			case 16:
				node = new ContainerNode(context.wwy(), new BookmarkContent());
				ReadFlagAttributes(node);
				break;
			case 17:
				// May return null (the default branch of CreateArgument), in which case nothing is
				// read into a node or appended below.
				node = CreateArgument(parent, endTag, index++, position);
				position = FieldPosition.None;
				break;
			case 18:
			case 19:
			case 20:
				// Operators read their own text and append themselves, returning the updated slot
				// index, so the recursive read and append below are skipped.
				index = ReadOperator(parent, endTag, index);
				continue;
			default:
				reader.jht();
				continue;
			}
			if (node != null)
			{
				// Each new node is filled by a nested read that uses its own element name as the
				// end tag, and is only then placed into parent.
				ReadContent(node, name);
				index = AppendChild(parent, endTag, node, name, index);
			}
		}
	}

	/// <summary>
	/// Returns the updated slot index. Except for three excluded names, a child goes into a slot
	/// placeholder when the parent content is not a TypedNodeContent and either the parent's flag
	/// is set or the child follows a one-child Function. Otherwise it is appended directly, unless
	/// it is a one-character delimiter text.
	/// </summary>
	private int AppendChild(ContainerNode parent, string endTag, DocumentObject child, string name, int index)
	{
		ContainerNode last = parent.LastChild as ContainerNode;
		bool grouped = name != BookmarkStart.b("", 15) && name != BookmarkStart.b("", 15) && name != BookmarkStart.b("", 15);
		if (grouped && !(parent.jhd() is TypedNodeContent) && (parent.jhd().__n7902699be42c8a8e46fbbb45() || IsFunctionArgument(child, last)))
		{
			ContainerNode target;
			// A new placeholder is created while index is below GetArgumentCount(endTag) or when
			// the last child cannot be reused. Example with a count of 2: index 0 creates slot 0
			// (index becomes 1), index 1 creates slot 1 (index becomes 2), and at index 2 a
			// reusable last slot receives the child.
			if (!CanReuseLastChild(parent.jhd().__n5feceb66ffc86f38d952786c(), last) || index < GetArgumentCount(endTag))
			{
				target = CreatePlaceholder(parent, index++);
				parent.apl(target);
			}
			else
			{
				target = (ContainerNode)parent.LastChild;
			}
			target.apl(child);
			return index;
		}
		string text = ((WelriTec.Fields.TextRange)child).Text;
		if (IsDelimiterCharacter(parent, endTag, text))
		{
			// A single character arriving as the delimiter's only content is stored on the parent
			// as attribute 15280 instead of being added as a child, and it still counts as a
			// filled slot.
			parent.jhd().SetAttr(15280, text[0]);
			return index + 1;
		}
		parent.apl(child);
		return index;
	}

	private static bool IsDelimiterCharacter(ContainerNode parent, string endTag, string text)
	{
		// True only for two specific end tags, a Delimiter parent that has exactly one child, and
		// one-character text.
		return (endTag == BookmarkStart.b("", 6) || endTag == BookmarkStart.b("", 6)) && parent.jhd().__n5feceb66ffc86f38d952786c() == NodeKind.Delimiter && text.Length == 1 && parent.ChildObjects.Count == 1;
	}

	private static bool IsFunctionArgument(DocumentObject child, ContainerNode last)
	{
		ContainerNode node = child as ContainerNode;
		// Only a last child of kind Function holding exactly one child can take an argument; any
		// text run, or a container of kind Argument, then qualifies.
		if (last == null || last.ChildObjects.Count != 1 || last.jhd().__n5feceb66ffc86f38d952786c() != NodeKind.Function)
		{
			return false;
		}
		if (child is WelriTec.Fields.TextRange)
		{
			return true;
		}
		return node != null && node.jhd().__n5feceb66ffc86f38d952786c() == NodeKind.Argument;
	}

	private static bool CanReuseLastChild(NodeKind kind, ContainerNode last)
	{
		if (last == null)
		{
			return false;
		}
		// Script, bar and group-character parents keep appending to their last slot once the fixed
		// slots are filled.
		if (kind == NodeKind.GroupCharacter || kind == NodeKind.Bar || kind == NodeKind.SubscriptObject || kind == NodeKind.SuperscriptObject || kind == NodeKind.SubSuperscriptObject)
		{
			return true;
		}
		// A Radical reuses its last slot only when that slot is a typed node other than Degree, so
		// the degree slot is never extended.
		return kind == NodeKind.Radical && last.jhd() is TypedNodeContent && last.jhd().__n5feceb66ffc86f38d952786c() != NodeKind.Degree;
	}

	private ContainerNode CreateSpecialCharacter()
	{
		SpecialCharContent content = new SpecialCharContent();
		content.__n5feceb66ffc86f38d952786c(true);
		return new ContainerNode(context.wwy(), content);
	}

	private ContainerNode CreateHiddenDegreeRadical()
	{
		// A TextRunContent container with attribute 15540 set and an empty Degree child.
		ContainerNode radical = new ContainerNode(context.wwy(), new TextRunContent());
		ContainerNode degree = new ContainerNode(context.wwy(), new TypedNodeContent(NodeKind.Degree));
		radical.jhd().SetAttr(15540, true);
		radical.apl(degree);
		return radical;
	}

	/// <summary>
	/// Maps an element name to the number of fixed slots its parent expects. Table values 0–6 give
	/// 2, values 7–8 give 1, and null, unknown names or values 9–12 give 0.
	/// </summary>
	private static int GetArgumentCount(string name)
	{
		if (name == null)
		{
			return 0;
		}
		if (LookupTables.ahph == null)
		{
			LookupTables.ahph = new Dictionary<string, int>(13)
			{
				{ BookmarkStart.b("", 11), 0 },
				{ BookmarkStart.b("", 11), 1 },
				{ BookmarkStart.b("", 11), 2 },
				{ BookmarkStart.b("", 11), 3 },
				{ BookmarkStart.b("", 11), 4 },
				{ BookmarkStart.b("", 11), 5 },
				{ BookmarkStart.b("", 11), 6 },
				{ BookmarkStart.b("", 11), 7 },
				{ BookmarkStart.b("", 11), 8 },
				{ BookmarkStart.b("", 11), 9 },
				{ BookmarkStart.b("", 11), 10 },
				{ BookmarkStart.b("", 11), 11 },
				{ BookmarkStart.b("", 11), 12 }
			};
		}
		int value;
		if (LookupTables.ahph.TryGetValue(name, out value))
		{
			switch (value)
			{
			case 0:
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
				return 2;
			case 7:
			case 8:
				return 1;
			}
		}
		return 0;
	}

	private int ReadOperator(ContainerNode parent, string endTag, int index)
	{
		string text = reader.jhx();
		// A single character inside one of two end tags becomes an attribute of an Accent parent
		// (15040) or a Delimiter parent (15280) and uses up a slot. Any other text becomes a text
		// run placed by AppendChild.
		if (text.Length == 1 && (endTag == BookmarkStart.b("", 3) || endTag == BookmarkStart.b("", 3)))
		{
			if (parent.jhd().__n5feceb66ffc86f38d952786c() == NodeKind.Accent)
			{
				parent.jhd().SetAttr(15040, text[0]);
				return index + 1;
			}
			if (parent.jhd().__n5feceb66ffc86f38d952786c() == NodeKind.Delimiter)
			{
				parent.jhd().SetAttr(15280, text[0]);
				return index + 1;
			}
		}
		return AppendChild(parent, endTag, CreateTextRange(text), reader.jhl(), index);
	}

	private WelriTec.Fields.TextRange CreateTextRange(string text)
	{
		WelriTec.Formatting.CharacterFormat characterFormat = new WelriTec.Formatting.CharacterFormat(context.wwy());
		// Every operator run gets the same fixed font name on a fresh character format.
		characterFormat.FontName = BookmarkStart.b("", 2);
		return new WelriTec.Fields.TextRange(context.wwy(), text, characterFormat);
	}

	/// <summary>
	/// Chooses the slot kind from the parent kind and slot number. For example, a Fraction maps
	/// slot 0 to Numerator and slot 1 to Denominator, and a SubSuperscriptObject maps 0, 1 and 2 to
	/// Argument, Subscript and Superscript. Matrix slots are ParagraphContent containers.
	/// </summary>
	private ContainerNode CreatePlaceholder(ContainerNode parent, int index)
	{
		NodeKind kind = NodeKind.Argument;
		switch (parent.jhd().__n5feceb66ffc86f38d952786c())
		{
		case NodeKind.Fraction:
			kind = (index == 0) ? NodeKind.Numerator : NodeKind.Denominator;
			break;
		case NodeKind.LowerLimit:
		case NodeKind.UpperLimit:
			if (index == 1)
			{
				kind = NodeKind.Limit;
			}
			break;
		case NodeKind.Matrix:
			return new ContainerNode(context.wwy(), new ParagraphContent());
		case NodeKind.Radical:
			if (index == 1)
			{
				kind = NodeKind.Degree;
			}
			break;
		case NodeKind.PreScripts:
		case NodeKind.SubSuperscriptObject:
			if (index == 1)
			{
				kind = NodeKind.Subscript;
			}
			else if (index == 2)
			{
				kind = NodeKind.Superscript;
			}
			break;
		case NodeKind.SubscriptObject:
			if (index == 1)
			{
				kind = NodeKind.Subscript;
			}
			break;
		case NodeKind.SuperscriptObject:
			if (index == 1)
			{
				kind = NodeKind.Superscript;
			}
			break;
		}
		return new ContainerNode(context.wwy(), new TypedNodeContent(kind));
	}

	/// <summary>
	/// Uses the same slot mapping as CreatePlaceholder, plus FunctionName for slot 0 of a Function.
	/// Phantom and unlisted combinations stay Argument.
	/// </summary>
	private ContainerNode CreateArgument(ContainerNode parent, string endTag, int index, FieldPosition position)
	{
		NodeKind kind = NodeKind.Argument;
		switch (parent.jhd().__n5feceb66ffc86f38d952786c())
		{
		case NodeKind.Phantom:
			break;
		case NodeKind.Fraction:
			kind = (index == 0) ? NodeKind.Numerator : NodeKind.Denominator;
			break;
		case NodeKind.Function:
			if (index == 0)
			{
				kind = NodeKind.FunctionName;
			}
			break;
		case NodeKind.Delimiter:
			// For a Delimiter, certain end tags at slot 0 or 1 remove attributes 15290 and/or
			// 15300 from the parent before the argument is built.
			if (index == 0 && endTag == BookmarkStart.b("", 7))
			{
				parent.jhd().Remove(15290);
				parent.jhd().Remove(15300);
			}
			if (index == 1)
			{
				if (endTag == BookmarkStart.b("", 7))
				{
					parent.jhd().Remove(15300);
				}
				if (endTag == BookmarkStart.b("", 7))
				{
					parent.jhd().Remove(15290);
				}
			}
			break;
		case NodeKind.LowerLimit:
		case NodeKind.UpperLimit:
			if (index == 1)
			{
				kind = NodeKind.Limit;
			}
			break;
		case NodeKind.Radical:
			if (index == 1)
			{
				kind = NodeKind.Degree;
			}
			break;
		case NodeKind.PreScripts:
		case NodeKind.SubSuperscriptObject:
			if (index == 1)
			{
				kind = NodeKind.Subscript;
			}
			else if (index == 2)
			{
				kind = NodeKind.Superscript;
			}
			break;
		case NodeKind.SubscriptObject:
			if (index == 1)
			{
				kind = NodeKind.Subscript;
			}
			break;
		case NodeKind.SuperscriptObject:
			if (index == 1)
			{
				kind = NodeKind.Superscript;
			}
			break;
		default:
			// For any other parent kind no slot node is made. Either a preceding limits object is
			// turned into an n-ary node, or the rest of the element is read straight into parent
			// and split around a function-application character. Both paths return null.
			if (!TryCreateNary(parent, position))
			{
				ReadContent(parent, BookmarkStart.b("", 7));
				SplitFunction(parent);
			}
			return null;
		}
		return new ContainerNode(context.wwy(), new TypedNodeContent(kind));
	}

	private void SplitFunction(ContainerNode parent)
	{
		// U+2061 is the Unicode FUNCTION APPLICATION character. Without one, parent is left
		// unchanged.
		int markerIndex = FindFunctionMarker(parent);
		if (markerIndex < 0)
		{
			return;
		}
		ContainerNode function = BuildFunction(parent, markerIndex);
		// The removal runs after BuildFunction has cloned the children, and the new function is
		// appended in their place.
		RemoveFrom(parent, markerIndex);
		parent.apl(function);
	}

	private ContainerNode BuildFunction(ContainerNode parent, int markerIndex)
	{
		ContainerNode function = new ContainerNode(context.wwy(), new FieldRootContent());
		ContainerNode functionName = new ContainerNode(context.wwy(), new TypedNodeContent(NodeKind.FunctionName));
		ContainerNode argument = new ContainerNode(context.wwy(), new TypedNodeContent(NodeKind.Argument));
		function.apl(functionName);
		function.apl(argument);
		bool afterMarker = false;
		// Starts one child before the marker. Example: children [a, s, i, n, U+2061, x] with the
		// marker at 4 put n in the name and x in the argument, and the marker itself is dropped.
		// RemoveFrom then deletes indices 3 to 5, leaving [a, s, i, function].
		for (int i = markerIndex - 1; i < parent.ChildObjects.Count; i++)
		{
			DocumentObject child = parent.ChildObjects[i];
			string text = ((WelriTec.Fields.TextRange)child).Text;
			if (text.Length == 1 && text[0] == '\u2061')
			{
				afterMarker = true;
			}
			else if (afterMarker)
			{
				argument.apl(child.Clone());
			}
			else
			{
				functionName.apl(child.Clone());
			}
		}
		return function;
	}

	private static void RemoveFrom(ContainerNode parent, int start)
	{
		// Iterates from the end so that earlier indices stay valid while items are removed.
		for (int i = parent.ChildObjects.Count - 1; i >= start - 1; i--)
		{
			parent.ChildObjects.RemoveAt(i);
		}
	}

	private static int FindFunctionMarker(ContainerNode parent)
	{
		for (int i = 0; i < parent.ChildObjects.Count; i++)
		{
			// Every child is read as a TextRange. The first one-character U+2061 wins.
			string text = ((WelriTec.Fields.TextRange)parent.ChildObjects[i]).Text;
			if (text.Length == 1 && text[0] == '\u2061')
			{
				return i;
			}
		}
		return -1;
	}

	private bool TryCreateNary(ContainerNode parent, FieldPosition position)
	{
		ContainerNode last = parent.LastChild as ContainerNode;
		if (last == null)
		{
			return false;
		}
		// Accepts either a SubSuperscriptObject with three children (both limits) or a lower,
		// upper or subscript object with two children (one limit).
		bool hasBothLimits = last.jhd().__n5feceb66ffc86f38d952786c() == NodeKind.SubSuperscriptObject && last.ChildObjects.Count == 3;
		NodeKind lastKind = last.jhd().__n5feceb66ffc86f38d952786c();
		bool hasOneLimit = (lastKind == NodeKind.LowerLimit || lastKind == NodeKind.UpperLimit || lastKind == NodeKind.SubscriptObject) && last.ChildObjects.Count == 2;
		if (!hasBothLimits && !hasOneLimit)
		{
			return false;
		}
		ContainerNode nary = new ContainerNode(context.wwy(), new NestedFieldContent());
		parent.apl(nary);
		// The text of the old object's first child gives the operator character (15045). The
		// pending position is stored as 15510.
		string text = ((WelriTec.Fields.TextRange)last.ChildObjects[0]).Text;
		if (Utilities.IsNonEmptyString(text))
		{
			nary.jhd().SetAttr(15045, text[0]);
		}
		nary.jhd().SetAttr(15510, position);
		if (hasBothLimits)
		{
			nary.apl(last.ChildObjects[1].Clone());
			nary.apl(last.ChildObjects[2].Clone());
		}
		else
		{
			// With one limit, attribute 15530 is set and the single limit's contents are cloned
			// into a new Subscript child.
			nary.jhd().SetAttr(15530, true);
			ContainerNode subscript = new ContainerNode(context.wwy(), new TypedNodeContent(NodeKind.Subscript));
			foreach (DocumentObject item in last.ChildObjects[1].ChildObjects)
			{
				subscript.apl(item.Clone());
			}
			nary.apl(subscript);
		}
		// The old object's children have all been cloned before its apz is called.
		last.apz();
		ContainerNode argument = new ContainerNode(context.wwy(), new TypedNodeContent(NodeKind.Argument));
		// The operand that follows is read into the n-ary node's Argument under a fixed end tag.
		ReadContent(argument, BookmarkStart.b("", 6));
		nary.apl(argument);
		return true;
	}

	private NodeContent CreateRunContent(string name)
	{
		// Scans attributes until jhw is false, returning early at the first matching attribute. If
		// none matches, the element name picks BreakContent or PlainTextContent.
		while (reader.jhw())
		{
			if (reader.jhl() == BookmarkStart.b("", 11) || reader.jhl() == BookmarkStart.b("", 11))
			{
				if (reader.jhn() == BookmarkStart.b("", 11))
				{
					RunPropertiesContent properties = new RunPropertiesContent();
					// Run properties start with the default alignment and normal visibility.
					properties.SetAttr(15290, FieldAlignment.Default);
					properties.SetAttr(15300, FieldVisibility.Normal);
					return properties;
				}
				if (name == BookmarkStart.b("", 11))
				{
					return new EmptyRunContent();
				}
			}
		}
		if (name == BookmarkStart.b("", 11))
		{
			return new BreakContent();
		}
		return new PlainTextContent();
	}

	private void ReadFractionAttributes(ContainerNode node)
	{
		while (reader.jhw())
		{
			string name = reader.jhl();
			if (name == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("", 0))
			{
				// A measurement of zero inches marks the fraction as having no bar. A second
				// attribute with a particular value marks it skewed, and a later match overwrites
				// 15460.
				if (DocumentFormatHelper.ParseMeasurementToInches(reader.jhn()) == 0.0)
				{
					node.jhd().SetAttr(15460, FieldStyle.NoBar);
				}
			}
			else if (name == BookmarkStart.b("", 0))
			{
				if (reader.jhn() == BookmarkStart.b("", 0))
				{
					node.jhd().SetAttr(15460, FieldStyle.Skewed);
				}
			}
		}
	}

	private void ReadFlagAttributes(ContainerNode node)
	{
		while (reader.jhw())
		{
			// The flag is true only for a three-character value whose first character is '0'; any
			// other length gives false.
			bool flag = reader.jhn().Length == 3 && reader.jhn()[0] == '0';
			string name = reader.jhl();
			if (name == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("", 18))
			{
				node.jhd().SetAttr(15450, flag);
			}
			else if (name == BookmarkStart.b("", 18))
			{
				node.jhd().SetAttr(15330, flag);
			}
			else if (name == BookmarkStart.b("", 18))
			{
				node.jhd().SetAttr(15340, flag);
			}
		}
	}

	private void ReadCharAttributes(ContainerNode node)
	{
		while (reader.jhw())
		{
			string name = reader.jhl();
			if (name == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("", 3))
			{
				ReadCharAttribute(node, 15180);
			}
			else if (name == BookmarkStart.b("", 3))
			{
				ReadCharAttribute(node, 15190);
			}
			else if (name == BookmarkStart.b("", 3))
			{
				ReadCharAttribute(node, 15200);
			}
		}
	}

	/// <summary>
	/// A one-character value is stored as that character and an empty value as '\0'. Longer values
	/// leave the attribute unset.
	/// </summary>
	private void ReadCharAttribute(ContainerNode node, int attribute)
	{
		if (reader.jhn().Length == 1)
		{
			node.jhd().SetAttr(attribute, reader.jhn()[0]);
		}
		else if (reader.jhn() == "")
		{
			node.jhd().SetAttr(attribute, '\0');
		}
	}

	private string ReadPartPath()
	{
		StreamDocumentReader streamReader = context.wxa();
		while (streamReader.jhw())
		{
			if (streamReader.jhl() == BookmarkStart.b("", 0))
			{
				// The first matching attribute wins. A fixed substring is removed and slashes are
				// trimmed from both ends, so "/a/b/" becomes "a/b".
				return streamReader.jhn().Replace(BookmarkStart.b("", 0), "").Trim('/');
			}
		}
		return null;
	}
}
