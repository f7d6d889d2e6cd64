/*
 * Builds one node from the element under the reader, fills it from that element's attributes and
 * child elements, then hands it to the context. CreateNode picks the node's concrete type from a
 * name that the reader returns. ReadNodeAttributes copies attributes onto the node. The loop in
 * ApplyNodeFormatting sends each known child element to the helper that matches the node's runtime
 * type. Both name tables are built on first use and kept in static LookupTables fields for later
 * calls.
 */
using WelriTec.Formatting;
using System;
using System.Collections.Generic;

internal class DocumentFormatter
{
	/// <summary>
	/// A private constructor, so the class is never instantiated and all of its members are static.
	/// </summary>
	private DocumentFormatter()
	{
	}

	/// <summary>
	/// The element name is read before the loop and passed to jgy, so the loop runs only while jgy
	/// reports more children of that element; flag is used only as the last argument to dgi.
	/// </summary>
	internal static void ApplyNodeFormatting(DocumentContext4 context, bool flag)
	{
		DocumentStreamReader reader = context.wwf();
		string elementName = reader.jgq();
		// A null or unrecognised type name makes CreateNode throw InvalidOperationException, so no
		// attributes or children are read.
		TextBase node = CreateNode(reader.jgr(WelriTec.BookmarkStart.b("", 553283 ^ 553281), null));
		ReadNodeAttributes(context, node);
		while (reader.jgy(elementName))
		{
			string childName = reader.jgq();
			// A child with no name is stepped over with jgy() so that the loop keeps moving
			// forward.
			if (childName == null)
			{
				reader.jgy();
				continue;
			}
			if (LookupTables.ahzh == null)
			{
				LookupTables.ahzh = new Dictionary<string, int>(11)
				{
					{
						WelriTec.BookmarkStart.b("", 77648450), 0
					},
					{
						WelriTec.BookmarkStart.b("", 553283 ^ 553281), 1
					},
					{
						WelriTec.BookmarkStart.b("", 553283 ^ 5346454 ^ 5346714 ^ 1101933135), 2
					},
					{
						WelriTec.BookmarkStart.b("", 553283 ^ 1101554042 ^ 1098615639 ^ 1137767307), 3
					},
					{
						WelriTec.BookmarkStart.b("", 553283 ^ 75796813 ^ 75793589 ^ 117474731), 4
					},
					{
						WelriTec.BookmarkStart.b("", 553283 ^ 4347162 ^ 4346444 ^ 1101933308), 5
					},
					{
						WelriTec.BookmarkStart.b("", 553283 ^ 1099868546 ^ 1101337114 ^ 1140087464), 6
					},
					{
						WelriTec.BookmarkStart.b("", 77648450), 7
					},
					{
						WelriTec.BookmarkStart.b("", 553283 ^ 4015183 ^ 4015599 ^ 1101933457), 8
					},
					{
						WelriTec.BookmarkStart.b("", 77648450), 9
					},
					{
						WelriTec.BookmarkStart.b("", 553283 ^ 4015183 ^ 4015599 ^ 1101933457), 10
					}
				};
			}
			// Child names that are not in the table are skipped in the same way as unnamed
			// children.
			if (!LookupTables.ahzh.TryGetValue(childName, out int index))
			{
				reader.jgy();
				continue;
			}
			switch (index)
			{
			case 0:
				// Each case acts only when the node has the matching type; for any other node type
				// the case does nothing.
				if (node is CharacterStyleRef characterStyle)
				{
					CharacterFormat characterFormat = FormatFactory.ahfm(context, characterStyle);
					// The format is attached through nqp only when it has entries, yet
					// CharStyleName is set on it in either case.
					if (characterFormat.Count > 0)
					{
						characterStyle.nqp(characterFormat);
					}
					if (node.TertiaryText != null)
					{
						characterFormat.CharStyleName = node.TertiaryText;
					}
				}
				break;
			case 1:
				if (node is BoundsBase boundsBase)
				{
					ParagraphReader.ReadParagraphFormat(context, boundsBase);
				}
				break;
			case 2:
				if (node is FieldRange2 fieldRange)
				{
					ParagraphWriter2.WriteElements(context, fieldRange);
				}
				break;
			case 3:
				if (node is BookmarkNode bookmark)
				{
					ContentWriter.WriteBookmarkText(context, bookmark);
				}
				break;
			case 4:
				if (node is IndexedLabel label)
				{
					ContentWriter.WriteBookmarkValue(context, label);
				}
				break;
			case 5:
				if (node is RowFormatHost rowFormat)
				{
					ContentWriter.WriteRowFormat(context, rowFormat);
				}
				break;
			case 6:
				if (node is CellFormatHost cellFormat)
				{
					ContentWriter.WriteCellFormat(context, cellFormat);
				}
				break;
			case 7:
				if (node is Bounds bounds)
				{
					ShapeAttributeMapper.ApplyShapeProperties(context, bounds);
				}
				break;
			case 8:
				if (node is PlaceholderElement placeholder)
				{
					DocumentDefaults.ApplyDefaults(context, placeholder);
				}
				break;
			case 9:
				if (node is ContentBlock contentBlock)
				{
					ListFormatHelper.ApplyEmptyList(context, contentBlock);
				}
				break;
			case 10:
				if (node is SectionWriter2 sectionWriter)
				{
					LayoutHelper.BindLayout(context, sectionWriter);
				}
				break;
			default:
				reader.jgy();
				break;
			}
		}
		// The cast throws InvalidCastException if the built node does not derive from
		// ContainerNode.
		context.wwg().dgi((ContainerNode)node, context.wwm(), flag);
	}

	/// <summary>
	/// Maps a type name to a new, empty node through a table built once on first use; a null or
	/// unknown name throws InvalidOperationException with the name in the message.
	/// </summary>
	private static TextBase CreateNode(string name)
	{
		if (name == null)
		{
			throw new InvalidOperationException(string.Format(WelriTec.BookmarkStart.b("", 77648450), name));
		}
		if (LookupTables.ahzi == null)
		{
			LookupTables.ahzi = new Dictionary<string, int>(12)
			{
				{
					WelriTec.BookmarkStart.b("", 77648450), 0
				},
				{
					WelriTec.BookmarkStart.b("", 553283 ^ 1099862862 ^ 1100128337 ^ 2143847999), 1
				},
				{
					WelriTec.BookmarkStart.b("", 553283 ^ 75796813 ^ 75793589 ^ 117472518), 2
				},
				{
					WelriTec.BookmarkStart.b("", 553283 ^ 1101896392 ^ 1098880593 ^ 1138768021), 3
				},
				{
					WelriTec.BookmarkStart.b("", 553283 ^ 1098545118 ^ 1100154600 ^ 1140180218), 4
				},
				{
					WelriTec.BookmarkStart.b("", 553283 ^ 2721303 ^ 2724841 ^ 3740384), 5
				},
				{
					WelriTec.BookmarkStart.b("", 4016347), 6
				},
				{
					WelriTec.BookmarkStart.b("", 553283 ^ 1101560202 ^ 1098095682 ^ 2139508210), 7
				},
				{
					WelriTec.BookmarkStart.b("", 553283 ^ 1098072197 ^ 1100720486 ^ 1139269297), 8
				},
				{
					WelriTec.BookmarkStart.b("", 553283 ^ 1099896115 ^ 1099876925 ^ 4345672), 9
				},
				{
					WelriTec.BookmarkStart.b("", 553283 ^ 1098582436 ^ 1099893869 ^ 2139096823), 10
				},
				{
					WelriTec.BookmarkStart.b("", 553283 ^ 1100164280 ^ 1098103348 ^ 2138880651), 11
				}
			};
		}
		if (!LookupTables.ahzi.TryGetValue(name, out int index))
		{
			throw new InvalidOperationException(string.Format(WelriTec.BookmarkStart.b("", 77648450), name));
		}
		switch (index)
		{
		case 0:
			return new CharacterStyleRef();
		case 1:
			return new BoundsBase();
		case 2:
			return new FieldRange2();
		case 3:
			return new PlaceholderElement();
		case 4:
			return new BookmarkNode();
		case 5:
			return new IndexedLabel();
		case 6:
			return new RowFormatHost();
		case 7:
			return new CellFormatHost();
		// Entries 8 and 9 both produce a Bounds.
		case 8:
			return new Bounds();
		case 9:
			return new Bounds();
		case 10:
			return new ContentBlock();
		case 11:
			return new SectionWriter2();
		default:
			throw new InvalidOperationException(string.Format(WelriTec.BookmarkStart.b("", 77648450), name));
		}
	}

	/// <summary>
	/// After jha, steps through the attributes while jhb returns true. Any attribute that
	/// DocumentContext4.wwa accepts for the node is skipped here, and any attribute without a name
	/// is ignored.
	/// </summary>
	private static void ReadNodeAttributes(DocumentContext4 context, TextBase node)
	{
		DocumentStreamReader reader = context.wwf();
		reader.jha();
		while (reader.jhb())
		{
			if (DocumentContext4.wwa(reader, (ContainerNode)node))
			{
				continue;
			}
			string attributeName = reader.jgq();
			if (attributeName == null)
			{
				continue;
			}
			if (attributeName == WelriTec.BookmarkStart.b("", 13))
			{
				node.PrimaryText = reader.jgs();
			}
			else if (attributeName == WelriTec.BookmarkStart.b("", 13))
			{
				node.SecondaryText = UnitConverter4.nui(reader.jgs());
			}
			else if (attributeName == WelriTec.BookmarkStart.b("", 13))
			{
				// Applies only to BoundsBase nodes whose value passes HasText, and it passes one
				// less than jgt, so a value of 3 becomes 2.
				if (node is BoundsBase boundsBase && SupportUtils.HasText(reader.jgs()))
				{
					boundsBase.nrm(reader.jgt() - 1);
				}
			}
			else if (attributeName == WelriTec.BookmarkStart.b("", 13))
			{
				node.TertiaryText = CharacterCodes.zwo(UnitConverter4.nui(reader.jgs()));
			}
		}
	}
}
