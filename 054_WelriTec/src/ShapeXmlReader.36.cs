/*
 * Reads list-related WordML into the document: list style definitions, and list references that
 * bind a list id to a style and carry per-level overrides. ReadListStyle maps each style's source
 * id to its generated name in the map from GetFootnoteIds. ReadListReference looks ids up in that
 * map and records id-to-name links in the map from GetCommentIds, so styles must be read before
 * the references that cite them. Overrides for one list id are gathered in a single DocumentStyle
 * in document.ListOverrides, found again through the map from GetParagraphStyles. Each level
 * override is copied to its own stream and re-parsed with a fresh reader.
 */
using System;

using System.Drawing.Imaging;
using System.Windows.Forms;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Formatting;
using WelriTec.Interface;
using System.Xml;
using System.IO;

internal partial class ShapeXmlReader : IDisposable
{
	#region Methods

	/// <summary>
	/// Returns true only when the loop stops on the start tag of one particular element, so the
	/// caller can handle that element next; an empty element returns false without moving the
	/// reader.
	/// </summary>
	bool ReadListReference(XmlReader xmlReader)
	{
		bool autolistnumAssigned = false;
		string autolistnumId = null;
		string listStyleId = null;

		if (xmlReader == null)
			throw new ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b(10, 8));
		if (xmlReader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b(3, 8))
			throw new XmlException(Spire.CompoundFile.Doc.ClipboardData.b(2, 8) + xmlReader.LocalName);
		if (xmlReader.IsEmptyElement)
			return false;

		autolistnumId = xmlReader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(4, 8), Spire.CompoundFile.Doc.ClipboardData.b(5, 8));
		xmlReader.Read();
		SkipWhitespace(xmlReader);

		for (; ; )
		{
			if (xmlReader.NodeType == XmlNodeType.EndElement)
				break;
			if (xmlReader.LocalName == Spire.CompoundFile.Doc.ClipboardData.b(0, 8))
				break;
			// Reset on each pass so that only a ReadListOverride call returning true in this same
			// pass skips the Read at the bottom of the loop.
			autolistnumAssigned = false;
			if (xmlReader.NodeType != XmlNodeType.Element)
			{
				xmlReader.Read();
				continue;
			}
			string localName = xmlReader.LocalName;
			if (localName == Spire.CompoundFile.Doc.ClipboardData.b(7, 8))
			{
				listStyleId = xmlReader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(8, 8), Spire.CompoundFile.Doc.ClipboardData.b(9, 8));
				// The map holds only styles already read by ReadListStyle, so a reference to a
				// style defined later in the stream is dropped without error.
				if (GetFootnoteIds().ContainsKey(listStyleId))
					GetCommentIds().Add(autolistnumId, GetFootnoteIds()[listStyleId]);
			}
			else if (localName == Spire.CompoundFile.Doc.ClipboardData.b(6, 8))
			{
				autolistnumAssigned = this.ReadListOverride(xmlReader, autolistnumId);
			}
			if (!autolistnumAssigned)
				xmlReader.Read();
		}

		return xmlReader.LocalName == Spire.CompoundFile.Doc.ClipboardData.b(1, 8)
			&& xmlReader.NodeType == XmlNodeType.Element;
	}

	/// <summary>
	/// Returns true only when the element has the level attribute and an override level was built;
	/// an empty element with no attributes returns false so the caller advances normally.
	/// </summary>
	bool ReadListOverride(XmlReader reader, string autolistnumId)
	{
		bool empty;
		DocumentStyle listOverride;
		if (reader == null)
			throw new ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b(17, 8));
		if (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b(13, 8))
			throw new XmlException(Spire.CompoundFile.Doc.ClipboardData.b(16, 8) + reader.LocalName);
		if (reader.IsEmptyElement && reader.AttributeCount == 0)
			return false;

		empty = false;
		// All overrides for one list id share one DocumentStyle. The first call creates it with a
		// Guid suffix so names never clash and records id to name, and later calls for the same id
		// fetch it by that name.
		if (this.GetParagraphStyles().ContainsKey(autolistnumId))
		{
			listOverride = this.document.ListOverrides[this.GetParagraphStyles()[autolistnumId]];
		}
		else
		{
			listOverride = new DocumentStyle(this.document);
			listOverride.Name = Spire.CompoundFile.Doc.ClipboardData.b(12, 8) + Guid.NewGuid();
			this.GetParagraphStyles().Add(autolistnumId, listOverride.Name);
			this.document.ListOverrides.Add(listOverride);
		}

		string value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(14, 8), Spire.CompoundFile.Doc.ClipboardData.b(15, 8));
		if (value != null)
		{
			// int.Parse throws FormatException on a non-numeric level. A repeated level, e.g. two
			// overrides both at level 2, replaces the earlier OverrideLevelFormat at index 2.
			int result = int.Parse(value);
			OverrideLevelFormat listOverrideLevel = new OverrideLevelFormat(this.document);
			listOverride.OverrideListLevels[result] = listOverrideLevel;
			MemoryStream cache = this.CopyNodeToStream(reader);
			// The subtree is copied and re-parsed so ReadLevelOverride gets a reader rooted at the
			// override element; an override without children keeps a default OverrideLevelFormat.
			if (this.HasXmlContent(cache))
			{
				// HasXmlContent leaves the stream consumed, so it is rewound before the second
				// parse.
				cache.Position = 0L;
				XmlReader newXmlReader = TextFormatHelpers.OpenXmlReader(cache);
				if (newXmlReader.LocalName == Spire.CompoundFile.Doc.ClipboardData.b(37, 8))
					this.ReadLevelOverride(newXmlReader, listOverrideLevel);
			}
			empty = true;
		}
		return empty;
	}

	/// <summary>
	/// True only when the loaded document has exactly one top-level node that has children. A root
	/// holding two child elements gives 2 and true, and a lone empty root gives false. An XML
	/// declaration or comment before the root raises the top-level count above one and gives false.
	/// </summary>
	private bool HasXmlContent(MemoryStream reader)
	{
		int Length = 0;
		reader.Position = 0L;
		XmlReader newXmlReader = TextFormatHelpers.OpenXmlReader(reader);
		XmlDocument doc = new XmlDocument();
		doc.Load(newXmlReader);
		if (doc.ChildNodes.Count == 1 &&
			doc.ChildNodes[0].ChildNodes.Count > 0)
		{
			Length = doc.ChildNodes[0].ChildNodes.Count;
		}
		if (Length > 0)
			return true;
		else
			return false;
	}

	/// <summary>
	/// Enters at the override element and walks its children until the closing tag, setting fields
	/// on overrideLevel for each recognised child.
	/// </summary>
	void ReadLevelOverride(XmlReader xmlReader, OverrideLevelFormat overrideLevel)
	{
		string readValue;
		xmlReader.Read();
		this.SkipWhitespace(xmlReader);
		for (; ; )
		{
			if (xmlReader.NodeType == XmlNodeType.EndElement)
			{
				break;
			}
			if (xmlReader.LocalName == Spire.CompoundFile.Doc.ClipboardData.b(38, 8))
			{
				break;
			}
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName == Spire.CompoundFile.Doc.ClipboardData.b(21, 8))
				{
					readValue = xmlReader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(22, 8), Spire.CompoundFile.Doc.ClipboardData.b(23, 8));
					if (null != readValue)
					{
						overrideLevel.StartAt = int.Parse(readValue);
					}
					// Set even when the attribute is missing, so StartAt keeps its default yet is
					// still flagged as overridden.
					overrideLevel.OverrideStartAtValue = true;
				}
				else if (xmlReader.LocalName == Spire.CompoundFile.Doc.ClipboardData.b(18, 8))
				{
					overrideLevel.OverrideFormatting = true;
					this.ReadListLevel(xmlReader, overrideLevel.OverrideListLevel);
				}
			}
			xmlReader.Read();
			this.SkipWhitespace(xmlReader);
		}
	}

	/// <summary>
	/// Reads a ListStyle node from the WordML reader into the document.
	/// </summary>
	/// <param name="xmlReader">The source reader from which the ListStyle is retrieved.</param>
	void ReadListStyle(XmlReader xmlReader)
	{
		if (xmlReader == null)
			throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b(39, 8));
		// Moves past the XML declaration, whitespace and other non-element nodes so the name check
		// sees the first element.
		while (xmlReader.NodeType != XmlNodeType.Element)
		{
			xmlReader.Read();
		}
		if (xmlReader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b(29, 8))
			throw new XmlException(Spire.CompoundFile.Doc.ClipboardData.b(28, 8) + xmlReader.LocalName);

		string id = xmlReader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(25, 8), Spire.CompoundFile.Doc.ClipboardData.b(26, 8));
		WelriTec.Documents.ListStyle newStyle = new WelriTec.Documents.ListStyle(document);
		ReadListStyleBody(xmlReader, newStyle);
		document.ListStyles.Add(newStyle);
		NormalizeListLevels(newStyle);
		GenerateListStyleName(newStyle);
		// Only a style with exactly one level counts as simple; null levels or any other count
		// give false.
		newStyle.IsSimple = (newStyle.Levels != null) && (newStyle.Levels.Count == 1);
		// Registered after GenerateListStyleName so the map holds the final name that
		// ReadListReference later copies for each reference to this id.
		GetFootnoteIds().Add(id, newStyle.Name);
	}

	/// <summary>
	/// Reads the content of a ListStyle node from the Xml into the given list style.
	/// </summary>
	/// <param name="xmlReader">The xml from which the ListStyle is retrieved.</param>
	void ReadListStyleBody(XmlReader xmlReader, WelriTec.Documents.ListStyle ls)
	{
		if (ls == null)
			throw new ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b(40, 8));
		if (xmlReader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b(41, 8))
			throw new XmlException(Spire.CompoundFile.Doc.ClipboardData.b(42, 8) + xmlReader.LocalName);
		if (xmlReader.IsEmptyElement)
			return;

		xmlReader.Read();
		SkipWhitespace(xmlReader);
		for (; ; )
		{
			if (xmlReader.NodeType == XmlNodeType.EndElement)
			{
				break;
			}
			if (xmlReader.LocalName == Spire.CompoundFile.Doc.ClipboardData.b(43, 8))
			{
				break;
			}
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				string value = xmlReader.LocalName;
				if (value == Spire.CompoundFile.Doc.ClipboardData.b(30, 8))
				{
					string readValue;
					readValue = xmlReader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(31, 8), Spire.CompoundFile.Doc.ClipboardData.b(32, 8));
					// IsHybrid is only set when the attribute matches one expected value; any
					// other value leaves it unchanged.
					if (readValue == Spire.CompoundFile.Doc.ClipboardData.b(33, 8))
					{
						ls.IsHybrid = true;
					}
				}
				else if (value == Spire.CompoundFile.Doc.ClipboardData.b(34, 8))
				{
					ls.BaseListStyleName = xmlReader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(35, 8), Spire.CompoundFile.Doc.ClipboardData.b(36, 8));
				}
				else if (value == Spire.CompoundFile.Doc.ClipboardData.b(44, 8))
				{
					ls.StyleLink = xmlReader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(45, 8), Spire.CompoundFile.Doc.ClipboardData.b(46, 8));
				}
				else if (value == Spire.CompoundFile.Doc.ClipboardData.b(47, 8))
				{
					// The level is added before ReadListLevel fills it, so levels are indexed in
					// the order they appear in the XML, the first at 0.
					WelriTec.Documents.ListLevel level = new WelriTec.Documents.ListLevel(ls);
					ls.Levels.Add(level);
					ReadListLevel(xmlReader, level);
				}
			}
			xmlReader.Read();
			SkipWhitespace(xmlReader);
		}
	}

	#endregion
}
