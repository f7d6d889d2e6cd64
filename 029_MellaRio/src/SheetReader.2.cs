/*
 * Reads a worksheet-style XML part in one forward pass with an XmlTextReader and copies what it
 * finds into objects reached through the registry and its Host. ReadWorksheetElement and
 * ReadSheetElement first call InitializeNamespaces, which checks the root element and stores the
 * main and relationship namespace URIs from the reader's name table. They then send each child
 * element to a private reader chosen by local name and namespace. Every child reader leaves the
 * XmlTextReader just past its own element, through Skip, ReadOuterXml or ReadEndElement, so the
 * dispatch loops keep moving. The storedIndex field carries a value from the settings element to
 * the end of the top-level read, where it is passed to rdy.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetReader
{
	/// <summary>
	/// Shared target for parsed values: notes, property lists, aliases and the Host objects are all
	/// reached through it.
	/// </summary>
	private SheetRegistry registry;
	/// <summary>
	/// Set by InitializeNamespaces to the name-table instance of the root's namespace, so child
	/// checks can compare NamespaceURI by reference; it must be set before any child reader runs.
	/// </summary>
	private string mainNamespace;
	/// <summary>
	/// Namespace passed to GetAttribute when a child element's relationship id is read.
	/// </summary>
	private string relationshipNamespace;
	/// <summary>
	/// Set from an attribute in ReadSettingsElement and handed to rdy after the top-level loop;
	/// without that attribute it keeps its previous value, which is 0 for a new instance.
	/// </summary>
	private int storedIndex;
	/// <summary>
	/// Used only by LoadRecordAliases, to check for a part and open it.
	/// </summary>
	private PackageArchive archive;

	internal SheetReader(SheetRegistry registry, PackageArchive archive)
	{
		this.registry = registry;
		this.archive = archive;
	}

	/// <summary>
	/// An empty root returns right after namespace setup, without calling rdy and without moving
	/// past the root. Otherwise each child element goes to exactly one branch, and the loop ends on
	/// the root's end tag, which is left unread.
	/// </summary>
	internal void ReadWorksheetElement(XmlTextReader reader)
	{
		int key = 7;
		this.InitializeNamespaces(reader);
		if (reader.IsEmptyElement)
		{
			return;
		}
		// Moves from the root start tag to its first child so the loop sees child nodes.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// Skips comments and processing instructions so the tests below see an element, text
			// or end tag.
			reader.MoveToContent();
			// Namespace tests below compare by reference, which works because the reader reports
			// NamespaceURI strings from the same name table that mainNamespace came from.
			if (reader.NodeType != XmlNodeType.Element)
			{
				// Text or CDATA directly under the root is discarded.
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("\0ùÁNíâ", key) && object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace))
			{
				this.ReadSettingsElement(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("\0ùÁNíâ", key) && object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace))
			{
				this.ackj(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("\0ùÁNíâ", key) && object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace))
			{
				this.ReadPartNotes(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("\0ùÁNíâ", key) && object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace))
			{
				this.ackm(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("\0ùÁNíâ", key) && object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace))
			{
				this.ReadProfileAttributes(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("\0ùÁNíâ", key) && object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace))
			{
				this.ReadDefinedNameAttributes(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("\0ùÁNíâ", key) && object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace))
			{
				this.ReadTabColorAttributes(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("\0ùÁNíâ", key) && object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace))
			{
				this.ReadSheetPropertiesList(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("\0ùÁNíâ", key) && object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace))
			{
				this.ReadSheetFormatAttributes(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("\0ùÁNíâ", key) && object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace))
			{
				this.ReadSheetViewAttributes(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("\0ùÁNíâ", key) && object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace))
			{
				// ReadOuterXml stores the element's full markup unchanged and moves the reader
				// past it, so its children are not parsed here.
				this.registry.Host.acxo.gjg.Category = reader.ReadOuterXml();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("\0ùÁNíâ", key))
			{
				// Unlike the other branches, this one matches on local name alone, so the element
				// is accepted from any namespace.
				this.registry.Host.acxo.gjg.Description = reader.ReadOuterXml();
			}
			else
			{
				reader.Skip();
			}
		}
		// Applied after the loop so a settings value takes effect wherever the settings element
		// sits among the children.
		this.registry.Host.acym().rdy(this.storedIndex);
	}

	/// <summary>
	/// xgh(false) is called on Host.acyd() before any attribute is read, so it ends false unless an
	/// attribute sets it; the other setters run only for attributes that are present.
	/// </summary>
	private void ReadSheetViewAttributes(XmlTextReader reader)
	{
		int key = 16;
		if (reader.HasAttributes)
		{
			Workbook2 sheet = this.registry.Host.acym();
			this.registry.Host.acyd().xgh(false);
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == RecordTableEnumerator.b("\u007f¼íòÀàãüéú", key))
				{
					this.registry.Host.acyd().xgm(CellTokenMapper.akqw(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("\u007f¼íòÀàãüéú", key))
				{
					// This attribute is applied through sheet.rdq().acyd() rather than
					// Host.acyd(), with the MatchesKeyword result inverted.
					sheet.rdq().acyd().xge(!CellTokenMapper.MatchesKeyword(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("\u007f¼íòÀàãüéú", key))
				{
					this.registry.Host.acyd().xgv(CellTokenMapper.MatchesKeyword(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("\u007f¼íòÀàãüéú", key))
				{
					this.registry.Host.acyd().xgh(CellTokenMapper.MatchesKeyword(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("\u007f¼íòÀàãüéú", key))
				{
					this.registry.Host.acyd().xgo(CellTokenMapper.MatchesKeyword(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("\u007f¼íòÀàãüéú", key))
				{
					this.registry.Host.acyd().xgq(CellTokenMapper.ParseInt32(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("\u007f¼íòÀàãüéú", key))
				{
					this.registry.Host.acyd().xgs(CellTokenMapper.ParseDouble(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("\u007f¼íòÀàãüéú", key))
				{
					// xgs gets a bool from a direct string comparison here, while the branch above
					// passes it a parsed double.
					this.registry.Host.acyd().xgs(reader.Value == RecordTableEnumerator.b("\u007f¼íòÀàãüéú", key));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("\u007f¼íòÀàãüéú", key))
				{
					this.registry.Host.acyd().xgl(reader.Value);
				}
			}
			// The reader leaves the attribute list and returns to the element node before Skip, so
			// Skip consumes the whole element.
			reader.MoveToElement();
		}
		reader.Skip();
	}

	private void ReadSheetFormatAttributes(XmlTextReader reader)
	{
		int key = 13;
		if (reader.HasAttributes)
		{
			Workbook2 sheet = this.registry.Host.acym();
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == RecordTableEnumerator.b("¡Ê¾¯ª¬", key))
				{
					// Parsed as bare hexadecimal with no prefix allowed: "1A" gives 26 and "FFFF"
					// gives 65535, while "10000" overflows ushort and throws.
					sheet.rdy(ushort.Parse(reader.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("¡Ê¾¯ª¬", key) && reader.Value == RecordTableEnumerator.b("¡Ê¾¯ª¬", key))
				{
					// This flag and the next are only ever set to true, and only on an exact value
					// match; any other value leaves them unchanged.
					sheet.rds(true);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("¡Ê¾¯ª¬", key) && reader.Value == RecordTableEnumerator.b("¡Ê¾¯ª¬", key))
				{
					sheet.rcx(true);
				}
			}
			reader.MoveToElement();
		}
		reader.Skip();
	}

	/// <summary>
	/// Uses the same entry steps as ReadWorksheetElement but handles a single child name, through
	/// ReadPartNotes; every other element and node is skipped.
	/// </summary>
	internal void ReadSheetElement(XmlTextReader reader)
	{
		int key = 12;
		this.InitializeNamespaces(reader);
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == RecordTableEnumerator.b("ª¬¦¦ÃøºÆûÀ¯¶à¾ÁÃ§", key) && object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace))
				{
					this.ReadPartNotes(reader);
				}
				else
				{
					reader.Skip();
				}
			}
			else if (reader.NodeType == XmlNodeType.EndElement)
			{
				// MoveToContent can land on the parent's end tag after skipping comments, so the
				// loop exits here instead of skipping past it.
				break;
			}
			else
			{
				reader.Skip();
			}
		}
		// Applies storedIndex exactly as the worksheet reader does, after all children.
		this.registry.Host.acym().rdy(this.storedIndex);
	}

	/// <summary>
	/// One attribute sets xgq(true) only for one exact value. The other is parsed as base 16 into a
	/// ushort unless it equals an excluded value, e.g. "FF00" gives 65280; non-hex text or a value
	/// over FFFF makes Convert.ToUInt16 throw.
	/// </summary>
	private void ReadTabColorAttributes(XmlTextReader reader)
	{
		int key = 5;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == RecordTableEnumerator.b("È±Û°Ç¼ÀÃâ¯øï", key))
				{
					if (reader.Value == RecordTableEnumerator.b("È±Û°Ç¼ÀÃâ¯øï", key))
					{
						this.registry.Host.acyd().xgq(true);
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("È±Û°Ç¼ÀÃâ¯øï", key) && reader.Value != RecordTableEnumerator.b("È±Û°Ç¼ÀÃâ¯øï", key))
				{
					this.registry.Host.acyd().xgm(Convert.ToUInt16(reader.Value, 16));
				}
			}
			reader.MoveToElement();
		}
		reader.Skip();
	}

	/// <summary>
	/// A DefinedName is built only when the element has attributes. It is filled from up to five of
	/// them, and unmatched attributes are ignored, while absent ones leave their fields as the
	/// constructor set them.
	/// </summary>
	private void ReadDefinedNameAttributes(XmlTextReader reader)
	{
		int key = 1;
		if (reader.HasAttributes)
		{
			DefinedName definedName = new DefinedName(false);
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == RecordTableEnumerator.b("Î°Ö°Ó°", key))
				{
					definedName.vzz = reader.Value;
				}
				else if (reader.LocalName == RecordTableEnumerator.b("Î°Ö°Ó°", key))
				{
					definedName.waa = reader.Value;
				}
				else if (reader.LocalName == RecordTableEnumerator.b("Î°Ö°Ó°", key))
				{
					definedName.wab = reader.Value;
				}
				else if (reader.LocalName == RecordTableEnumerator.b("Î°Ö°Ó°", key))
				{
					definedName.wac = reader.Value;
				}
				else if (reader.LocalName == RecordTableEnumerator.b("Î°Ö°Ó°", key))
				{
					definedName.wad = reader.Value;
				}
			}
			reader.MoveToElement();
			// Passed to xgm only after the attribute pass, so every attribute has been copied in
			// first.
			this.registry.Host.acyd().xgm(definedName);
		}
		reader.Skip();
	}

	/// <summary>
	/// For each matching child, reads a relationship id, resolves it through registry.ReadMappings
	/// and appends a PartInfo holding the mapped path to registry.Notes; children with other names
	/// or namespaces are skipped.
	/// </summary>
	private void ReadPartNotes(XmlTextReader reader)
	{
		int key = 13;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace) && reader.LocalName == RecordTableEnumerator.b("", key))
			{
				PartInfo part = new PartInfo();
				string id = reader.GetAttribute(RecordTableEnumerator.b("½ÎÛÆó", key), this.relationshipNamespace);
				// ReadMappings is called again for every matching child, not once per list.
				Hashtable locations = this.registry.ReadMappings();
				// A missing attribute yields a null id, and Hashtable.ContainsKey throws
				// ArgumentNullException for a null key before the RecordException below is
				// reached.
				if (!locations.ContainsKey(id))
				{
					// An id with no mapping stops the whole read with InvalidFormat, and the
					// message includes the id.
					throw new RecordException(ErrorCode.InvalidFormat, RecordTableEnumerator.b("ÎÑÜÍáÞÀûýýýÆÍÐçÏÀÀýÍÜáÞÀ", key) + id + RecordTableEnumerator.b("ÉÉÏÜææÞûìÜáÙàÔÞÀÀàÀ¬ð,", key));
				}
				FileLocation location = (FileLocation)locations[id];
				part.akry = location.path;
				this.registry.Notes.Add(part);
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes the list's end tag, so the caller's loop continues with the next sibling.
		reader.ReadEndElement();
	}

	/// <summary>
	/// Follows the same traversal and id lookup as ReadPartNotes, but appends each resolved
	/// PartInfo to Host.acxo.gjg.Buffers instead of registry.Notes.
	/// </summary>
	private void ReadPartBuffers(XmlTextReader reader)
	{
		int key = 14;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace) && reader.LocalName == RecordTableEnumerator.b("", key))
			{
				PartInfo part = new PartInfo();
				string id = reader.GetAttribute(RecordTableEnumerator.b("¾¿ÏÇà", key), this.relationshipNamespace);
				Hashtable locations = this.registry.ReadMappings();
				if (!locations.ContainsKey(id))
				{
					throw new RecordException(ErrorCode.InvalidFormat, RecordTableEnumerator.b("ÀÁËÉÒòÝæ₏¦ÉÊÁ¬ÝÀÞÀ`Ð.", key) + id + RecordTableEnumerator.b("ÉÊÁ¬Üæ₏¦ÉÊÁ¬đâîá÷â`Ð.", key));
				}
				FileLocation location = (FileLocation)locations[id];
				part.akry = location.path;
				this.registry.Host.acxo.gjg.Buffers.Add(part);
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Each matching child becomes a SheetProperties added to registry.avrd; the relationship id is
	/// only checked against ReadMappings, and the id itself, not the mapped path, is stored.
	/// </summary>
	private void ReadSheetPropertiesList(XmlTextReader reader)
	{
		int key = 10;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace) && reader.LocalName == RecordTableEnumerator.b("", key))
			{
				SheetProperties properties = new SheetProperties();
				// GetAttribute returns null when the attribute is absent, so Title may be null.
				properties.Title = reader.GetAttribute(RecordTableEnumerator.b("£§??£§", key));
				string id = reader.GetAttribute(RecordTableEnumerator.b("", key), this.relationshipNamespace);
				Hashtable mappings = this.registry.ReadMappings();
				if (!mappings.ContainsKey(id))
				{
					throw new RecordException(ErrorCode.InvalidFormat, RecordTableEnumerator.b("??££§õ¶?##õøü»ÀÀ¼êÀ\\ð£``nÇ°ÏÒÄÑá¯ÎÁ°", key) + id + RecordTableEnumerator.b("ÑÒ¯¼üؼ»ÀÀ¼êÀ]ðÇ°", key));
				}
				properties.Author = id;
				this.registry.avrd.Add(properties);
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Builds a part path around name and reads it only when archive.fbb does not return -1; if the
	/// part is absent, the registry's existing aliases stay as they are.
	/// </summary>
	private void LoadRecordAliases(string name)
	{
		int key = 4;
		string path = RecordTableEnumerator.b("M°¨¨£¨¬¬·¡Ê¾¸ÞϲϦ¶Á°", key) + name + RecordTableEnumerator.b("Ð¼¾¯¼½°²¨®±³·äÊç¶äݸì", key);
		if (this.archive.fbb(path, true) != -1)
		{
			XmlTextReader reader = WorkbookLoader.OpenXmlReader(this.archive, path);
			Hashtable records = RecordXmlReader.ReadRecordTable(reader);
			this.registry.SetAliases(records);
			// The table is fully read and handed to SetAliases before the reader is closed.
			reader.Close();
		}
	}

	/// <summary>
	/// Copies attributes to the ProfileSyncer at Host.acxo.gjg or to flags on Host.acym() and
	/// Host.acyd(); each flag is only set to true on an exact value, so other values keep earlier
	/// state.
	/// </summary>
	private void ReadProfileAttributes(XmlTextReader reader)
	{
		int key = 9;
		if (reader.HasAttributes)
		{
			ProfileSyncer profile = this.registry.Host.acxo.gjg;
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == RecordTableEnumerator.b("ɱì¾ÁÂÀÀÀ¼êÀÔ¿ÇÇ", key))
				{
					// FontAtRecordIndex gets the raw string here and a bool in a later branch.
					this.registry.Host.acym().FontAtRecordIndex(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("ɱì¾ÁÂÀÀÀ¼êÀÔ¿ÇÇ", key))
				{
					profile.SourcePath = reader.Value;
				}
				else if (reader.LocalName == RecordTableEnumerator.b("ɱì¾ÁÂÀÀÀ¼êÀÔ¿ÇÇ", key))
				{
					profile.CurrentName = reader.Value;
				}
				else if (reader.LocalName == RecordTableEnumerator.b("ɱì¾ÁÂÀÀÀ¼êÀÔ¿ÇÇ", key) && reader.Value == RecordTableEnumerator.b("ɱì¾ÁÂÀÀÀ¼êÀÔ¿ÇÇ", key))
				{
					this.registry.Host.acym().FontAtRecordIndex(true);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("ɱì¾ÁÂÀÀÀ¼êÀÔ¿ÇÇ", key))
				{
					if (reader.Value == RecordTableEnumerator.b("ɱì¾ÁÂÀÀÀ¼êÀÔ¿ÇÇ", key))
					{
						this.registry.Host.acym().rcu(true);
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("ɱì¾ÁÂÀÀÀ¼êÀÔ¿ÇÇ", key))
				{
					profile.Prefix = reader.Value;
				}
				else if (reader.LocalName == RecordTableEnumerator.b("ɱì¾ÁÂÀÀÀ¼êÀÔ¿ÇÇ", key))
				{
					profile.Suffix = reader.Value;
				}
				else if (reader.LocalName == RecordTableEnumerator.b("ɱì¾ÁÂÀÀÀ¼êÀÔ¿ÇÇ", key) && reader.Value == RecordTableEnumerator.b("ɱì¾ÁÂÀÀÀ¼êÀÔ¿ÇÇ", key))
				{
					this.registry.Host.acyd().xgb(true);
				}
			}
			reader.MoveToElement();
		}
		reader.Skip();
	}

	/// <summary>
	/// Walks the children of a settings list and handles the attributes of one child name only;
	/// each such child is consumed with Skip after its attributes, and the list's end tag with
	/// ReadEndElement.
	/// </summary>
	private void ReadSettingsElement(XmlTextReader reader)
	{
		int key = 10;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == RecordTableEnumerator.b("", key) && object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace))
				{
					if (reader.HasAttributes)
					{
						while (reader.MoveToNextAttribute())
						{
							// Only unqualified attributes are handled; namespace declarations and
							// prefixed attributes fail this test and are passed over.
							if (reader.NamespaceURI == "")
							{
								if (reader.LocalName == RecordTableEnumerator.b("", key))
								{
									// Stored rather than applied, so the caller can pass it to rdy
									// once all children are read.
									this.storedIndex = CellTokenMapper.ParseInt32(reader.Value);
								}
								else if (reader.LocalName == RecordTableEnumerator.b("", key))
								{
									this.registry.Host.acym().rdz(CellTokenMapper.ParseInt32(reader.Value));
								}
								else if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.Value == RecordTableEnumerator.b("", key))
								{
									// Several flags in this chain are set only to one fixed value,
									// and only when the attribute equals an exact string.
									this.registry.Host.acyd().xhc(false);
								}
								else if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.Value == RecordTableEnumerator.b("", key))
								{
									this.registry.Host.acyd().xhc(false);
								}
								else if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.Value == RecordTableEnumerator.b("", key))
								{
									this.registry.Host.acyd().xfz(false);
								}
								else if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.Value == RecordTableEnumerator.b("", key))
								{
									this.registry.Host.acyd().xhr(true);
								}
								else if (reader.LocalName == RecordTableEnumerator.b("", key))
								{
									// Two different values lead to the same xgm(true) call; any
									// other value does nothing.
									if (reader.Value == RecordTableEnumerator.b("", key))
									{
										this.registry.Host.acyd().xgm(true);
									}
									else if (reader.Value == RecordTableEnumerator.b("", key))
									{
										this.registry.Host.acyd().xgm(true);
									}
								}
								else if (reader.LocalName == RecordTableEnumerator.b("", key))
								{
									this.registry.Host.acyd().xgs(CellTokenMapper.ParseInt32(reader.Value));
								}
								else if (reader.LocalName == RecordTableEnumerator.b("", key))
								{
									this.registry.Host.acyd().xgo(CellTokenMapper.ParseInt32(reader.Value));
								}
								else if (reader.LocalName == RecordTableEnumerator.b("", key))
								{
									this.registry.Host.acyd().xgm(CellTokenMapper.ParseInt32(reader.Value));
								}
								else if (reader.LocalName == RecordTableEnumerator.b("", key))
								{
									this.registry.Host.acyd().xgj(CellTokenMapper.ParseInt32(reader.Value));
								}
								else if (reader.LocalName == RecordTableEnumerator.b("", key))
								{
									this.registry.Host.acyd().xhu(CellTokenMapper.ParseInt32(reader.Value));
								}
							}
						}
						reader.MoveToElement();
					}
					reader.Skip();
				}
				else
				{
					reader.Skip();
				}
			}
			else if (reader.NodeType == XmlNodeType.EndElement)
			{
				// Reached when MoveToContent passes trailing comments and lands on the end tag;
				// breaking leaves that tag for ReadEndElement below.
				break;
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Removes everything up to and including the last '!' from each comma-separated piece; if
	/// SplitTopLevelList yields "Sheet1!$A$1" and "Sheet2!$B$2", the result is "$A$1,$B$2".
	/// </summary>
	private string StripSheetQualifiers(string text)
	{
		int index;
		if (text.IndexOf(',') != -1)
		{
			string[] parts = CellValueHelpers.SplitTopLevelList(text);
			// When the split yields null, the text falls through and is handled as a single
			// reference below.
			if (parts != null)
			{
				StringBuilder builder = new StringBuilder();
				for (int i = 0; i < parts.Length; i++)
				{
					// A piece without '!' gives -1, so Substring(0) keeps the whole piece.
					index = parts[i].LastIndexOf('!');
					builder.Append(parts[i].Substring(index + 1));
					if (i != parts.Length - 1)
					{
						builder.Append(',');
					}
				}
				return builder.ToString();
			}
		}
		// Also handles text without commas: in "Data!A1:B5" the '!' is at 4, so the result is
		// "A1:B5".
		index = text.LastIndexOf('!');
		return text.Substring(index + 1);
	}

	/// <summary>
	/// Fills an ExternalReference, with address going to vzy and range to vzx, and appends it to
	/// Host.acxo.gjg.Labels; a bookIndex of -1 skips registry.Resolve and leaves vzw at its
	/// default.
	/// </summary>
	private void AddExternalReference(string sheetName, string itemName, int bookIndex, string address, string range)
	{
		ExternalReference reference = new ExternalReference();
		reference.vzu = sheetName;
		reference.vzv = itemName;
		if (bookIndex != -1)
		{
			reference.vzw = this.registry.Resolve(bookIndex);
		}
		reference.vzy = address;
		reference.vzx = range;
		this.registry.Host.acxo.gjg.Labels.Add(reference);
	}

	/// <summary>
	/// Ignores '$' and ':', then returns 1 when the rest is only digits, 2 when it is only letters,
	/// and 0 for a mix, any other character, or nothing left. For example "$1:$5" gives 1, "A:C"
	/// gives 2, "A1" gives 0, and "" or "$:" gives 0.
	/// </summary>
	private int ClassifyReference(string text)
	{
		bool hasDigit = false;
		bool hasLetter = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '$' || c == ':')
			{
				continue;
			}
			// char.IsDigit and char.IsLetter accept Unicode digits and letters, not only ASCII
			// ones.
			if (char.IsDigit(c))
			{
				hasDigit = true;
			}
			else if (char.IsLetter(c))
			{
				hasLetter = true;
			}
			else
			{
				// Any other character, such as a space or '!', ends the scan at once with 0.
				return 0;
			}
		}
		if (hasDigit)
		{
			if (!hasLetter)
			{
				return 1;
			}
			return 0;
		}
		if (hasLetter)
		{
			return 2;
		}
		return 0;
	}

	/// <summary>
	/// Turns off whitespace nodes and moves to the root element. It throws RecordException when the
	/// root's namespace fails CellTokenMapper.IsPresent or when the node is not an element with the
	/// expected local name.
	/// </summary>
	private void InitializeNamespaces(XmlTextReader reader)
	{
		int key = 16;
		reader.WhitespaceHandling = WhitespaceHandling.None;
		reader.MoveToContent();
		string namespaceUri = reader.NamespaceURI;
		if (!CellTokenMapper.IsPresent(namespaceUri))
		{
			// The message includes the namespace URI that was found.
			throw new RecordException(ErrorCode.InvalidFormat, RecordTableEnumerator.b("­ÕÊØÍ¸ÛÊÞϽÎÙÞÉϰÕÛÑÝÑ§ßÊÌÞÊ·àÙÝÐçϯÎÚÑÜÓÒßÑ§Á±", key) + namespaceUri);
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", key))
		{
			throw new RecordException(ErrorCode.InvalidFormat, RecordTableEnumerator.b("", key));
		}
		XmlNameTable nameTable = reader.NameTable;
		// NameTable.Add returns the stored instance, which is the same object the reader reports
		// as NamespaceURI for elements in that namespace.
		this.mainNamespace = nameTable.Add(namespaceUri);
		// Added to the same table so this instance matches what the reader uses for that
		// namespace.
		this.relationshipNamespace = nameTable.Add(RecordTableEnumerator.b("ª·ÊÁÔ", key));
	}
}
