/*
 * Reads block-level markup into a document tree, dispatching each element by name through a lookup
 * table to a handler. ReadChildren and ReadElementChildren loop over child elements, and
 * ReadElement recurses into nested custom XML blocks. Bookmark and permission start and end
 * markers are collected in four static lists that every call shares and that are handed to the
 * helper readers. When the case 0 handler reports true, ReadElement unwinds open custom XML levels
 * and switches to a newly added section.
 */
using WelriTec;

internal class BlockMarkupReader
{
	/// <summary>
	/// The four lists are static and shared across calls. The bookmark lists go to the case 0 and
	/// case 2 handlers. The permission lists are filled by ReadPermissionStart and
	/// ReadPermissionEnd and also go to the case 0 handler.
	/// </summary>
	private static System.Collections.Generic.List<BookmarkStart> bookmarkStarts;

	private static System.Collections.Generic.List<BookmarkEnd> bookmarkEnds;

	private static System.Collections.Generic.List<PermissionStart> permissionStarts;

	private static System.Collections.Generic.List<PermissionEnd> permissionEnds;

	/// <summary>
	/// Built on first lookup in ReadElement. It maps an element name to the case number of its
	/// handler. A name not found falls back to ReadElementChildren.
	/// </summary>
	private static System.Collections.Generic.Dictionary<string, int> elementKinds;

	/// <summary>
	/// Built on first use by ReadEditorGroup. It maps an attribute value to the case that picks an
	/// EditingGroup.
	/// </summary>
	private static System.Collections.Generic.Dictionary<string, int> editorGroups;

	/// <summary>
	/// Private constructor, since the class is used only through its static members.
	/// </summary>
	private BlockMarkupReader()
	{
	}

	/// <summary>
	/// Saves the object returned by context.fob() and passes container to context.ᜂ while the
	/// children are read. The saved object is then passed back to context.ᜂ.
	/// </summary>
	internal static void ReadChildren(sprΰ context, WelriTec.DocumentObject container)
	{
		WelriTec.DocumentObject documentObject = context.fob();
		context.ᜂ(container);
		ReadElementChildren(context);
		context.ᜂ(documentObject);
	}

	private static void ReadElementChildren(sprΰ context)
	{
		// The name from reader.ᜭ(), taken after reader.ᜨ(), bounds the loop, and each pass hands
		// one child to ReadElement.
		spr᳢ reader = context.ᜏ();
		reader.ᜨ();
		string text = reader.ᜭ();
		while (reader.ᜃ(text))
		{
			ReadElement(context);
		}
	}

	internal static void ReadElement(sprΰ context)
	{
		bool sectionEnded = false;
		spr᳢ reader = context.ᜏ();
		// When context.ᜂ() is true, the element is read as a block-level custom XML node and
		// passed to context.ᜁ. Its children are read recursively until reader.ᜃ stops on its name.
		// The CustomXml level is passed to context.ᜀ only if fob() still returns a CustomXml
		// object, because a nested section switch below may already have unwound it.
		if (context.ᜂ())
		{
			nr customXml = hf.ᜀ(context, WelriTec.Documents.Markup.MarkupLevel.Block);
			context.ᜁ(customXml);
			while (reader.ᜃ(customXml.ᜀ()))
			{
				ReadElement(context);
			}
			if (context.fob().DocumentObjectType == WelriTec.Documents.DocumentObjectType.CustomXml)
			{
				context.ᜀ(WelriTec.Documents.DocumentObjectType.CustomXml);
			}
			return;
		}
		string text = reader.ᜭ();
		int kind;
		// With a null name the children are read without any dispatch.
		if (text == null)
		{
			ReadElementChildren(context);
		}
		else
		{
			if (elementKinds == null)
			{
				System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(7);
				dictionary.Add(BookmarkStart.b("", 10), 0);
				dictionary.Add(BookmarkStart.b("", 10), 1);
				dictionary.Add(BookmarkStart.b("", 10), 2);
				dictionary.Add(BookmarkStart.b("", 10), 3);
				dictionary.Add(BookmarkStart.b("", 10), 4);
				dictionary.Add(BookmarkStart.b("", 10), 5);
				dictionary.Add(BookmarkStart.b("", 10), 6);
				elementKinds = dictionary;
			}
			if (!elementKinds.TryGetValue(text, out kind))
			{
				ReadElementChildren(context);
			}
			else
			{
				switch (kind)
				{
				case 0:
					// Only case 0 can set sectionEnded, which triggers the section switch at the
					// end of this method.
					sectionEnded = sprᢱ.ᜀ(context, bookmarkStarts, bookmarkEnds, permissionStarts, permissionEnds);
					break;
				case 1:
					abr.ᜀ(context);
					break;
				case 2:
					// Case 2 also receives the document's LastParagraph.
					ke.ᜀ(context, context.__n72e339a6c48df2d7f70e5ceb().LastParagraph, bookmarkStarts, bookmarkEnds);
					break;
				case 3:
					// The owning section is passed to sprṞ.ᜀ only when fob() returns a Body; the
					// children are read generically either way.
					if (context.fob().DocumentObjectType == WelriTec.Documents.DocumentObjectType.Body)
					{
						WelriTec.Body body = (WelriTec.Body)context.fob();
						sprṞ.ᜀ(context, body.ParentSection);
					}
					ReadElementChildren(context);
					break;
				case 4:
					context.__n9ba8e90e2376b82eff7294a5();
					break;
				case 5:
					ReadPermissionStart(context);
					break;
				case 6:
					ReadPermissionEnd(context);
					break;
				default:
					ReadElementChildren(context);
					break;
				}
			}
		}
		if (!sectionEnded)
		{
			return;
		}
		// Every enclosing CustomXml level is closed in turn. Its child elements are handed one at
		// a time, last first, to Owner.ᜂ together with the node itself, and then aln() is called
		// on it.
		while (context.fob().DocumentObjectType == WelriTec.Documents.DocumentObjectType.CustomXml)
		{
			nr customXml = (nr)context.fob();
			context.ᜀ(WelriTec.Documents.DocumentObjectType.CustomXml);
			while (customXml.HasChildElements)
			{
				customXml.Owner.ᜂ(customXml.LastChild, customXml);
			}
			customXml.aln();
		}
		// After the custom XML levels, the Body and Section levels are passed to context.ᜀ. A new
		// section is then appended with AddSection, and that section and its body are passed to
		// context.ᜀ in that order.
		context.ᜀ(WelriTec.Documents.DocumentObjectType.Body);
		context.ᜀ(WelriTec.Documents.DocumentObjectType.Section);
		WelriTec.Document document = context.__n72e339a6c48df2d7f70e5ceb();
		WelriTec.Section section = document.AddSection();
		context.ᜀ(section);
		context.ᜀ(section.Body);
	}

	private static void ReadPermissionStart(sprΰ context)
	{
		spr᳢ reader = context.ᜏ();
		// An empty or missing first attribute, read with an empty default, means nothing is
		// created. Otherwise a PermissionStart is built from it, filled from further attributes
		// and added to permissionStarts.
		string text = reader.ᜀ(BookmarkStart.b("", 18), string.Empty);
		if (text == null || text == string.Empty)
		{
			return;
		}
		PermissionStart permissionStart = new PermissionStart(context.__n72e339a6c48df2d7f70e5ceb(), text);
		permissionStart.EditorGroup = ReadEditorGroup(reader);
		permissionStart.DisplacedByCustomXml = ReadDisplacedByCustomXml(reader);
		permissionStart.Editor = reader.ᜀ(BookmarkStart.b("", 18), string.Empty);
		// int.Parse throws FormatException on a non-integer value, and an empty value leaves both
		// columns unset.
		string column = reader.ᜀ(BookmarkStart.b("", 18), string.Empty);
		if (!string.IsNullOrEmpty(column))
		{
			permissionStart.ColumnFirst = int.Parse(column);
		}
		if (!string.IsNullOrEmpty(column))
		{
			permissionStart.ColumnLast = int.Parse(column);
		}
		permissionStarts.Add(permissionStart);
	}

	/// <summary>
	/// Follows the same pattern as ReadPermissionStart but reads no editor or column attributes.
	/// The resulting PermissionEnd is added to permissionEnds.
	/// </summary>
	private static void ReadPermissionEnd(sprΰ context)
	{
		spr᳢ reader = context.ᜏ();
		string text = reader.ᜀ(BookmarkStart.b("", 17), string.Empty);
		if (text == null || text == string.Empty)
		{
			return;
		}
		PermissionEnd item = new PermissionEnd(context.__n72e339a6c48df2d7f70e5ceb(), text)
		{
			EditorGroup = ReadEditorGroup(reader),
			DisplacedByCustomXml = ReadDisplacedByCustomXml(reader)
		};
		permissionEnds.Add(item);
	}

	/// <summary>
	/// An empty value, or one missing from editorGroups, gives None. For example, a value stored
	/// with number 4 returns Everyone.
	/// </summary>
	private static WelriTec.Documents.EditingGroup ReadEditorGroup(spr᳢ reader)
	{
		string text = reader.ᜀ(BookmarkStart.b("", 6), string.Empty);
		if (text == null || text == string.Empty)
		{
			return WelriTec.Documents.EditingGroup.None;
		}
		if (editorGroups == null)
		{
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(6);
			dictionary.Add(BookmarkStart.b("", 6), 0);
			dictionary.Add(BookmarkStart.b("", 6), 1);
			dictionary.Add(BookmarkStart.b("", 6), 2);
			dictionary.Add(BookmarkStart.b("", 6), 3);
			dictionary.Add(BookmarkStart.b("", 6), 4);
			dictionary.Add(BookmarkStart.b("", 6), 5);
			editorGroups = dictionary;
		}
		int value;
		if (!editorGroups.TryGetValue(text, out value))
		{
			return WelriTec.Documents.EditingGroup.None;
		}
		switch (value)
		{
		case 0:
			return WelriTec.Documents.EditingGroup.Administrators;
		case 1:
			return WelriTec.Documents.EditingGroup.Contributors;
		case 2:
			return WelriTec.Documents.EditingGroup.Current;
		case 3:
			return WelriTec.Documents.EditingGroup.Editors;
		case 4:
			return WelriTec.Documents.EditingGroup.Everyone;
		case 5:
			return WelriTec.Documents.EditingGroup.Owners;
		default:
			return WelriTec.Documents.EditingGroup.None;
		}
	}

	/// <summary>
	/// An empty value gives None, the two compared values give Prev and Next, and anything else
	/// gives None.
	/// </summary>
	private static WelriTec.Documents.DisplacedByCustomXml ReadDisplacedByCustomXml(spr᳢ reader)
	{
		string text = reader.ᜀ(BookmarkStart.b("", 18), string.Empty);
		if (text == null || text == string.Empty)
		{
			return WelriTec.Documents.DisplacedByCustomXml.None;
		}
		if (text == BookmarkStart.b("", 18))
		{
			return WelriTec.Documents.DisplacedByCustomXml.Prev;
		}
		if (text == BookmarkStart.b("", 18))
		{
			return WelriTec.Documents.DisplacedByCustomXml.Next;
		}
		return WelriTec.Documents.DisplacedByCustomXml.None;
	}

	/// <summary>
	/// The marker lists are created here once, while the two lookup tables are created lazily on
	/// first use.
	/// </summary>
	static BlockMarkupReader()
	{
		bookmarkStarts = new System.Collections.Generic.List<BookmarkStart>();
		bookmarkEnds = new System.Collections.Generic.List<BookmarkEnd>();
		permissionStarts = new System.Collections.Generic.List<PermissionStart>();
		permissionEnds = new System.Collections.Generic.List<PermissionEnd>();
	}
}
