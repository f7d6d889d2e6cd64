/*
 * Wraps the XFA XML of a PDF form. The constructor loads it either from a single stream or by
 * joining the streams of an array of name/stream packets. The other members read and write values
 * by dotted paths, list field names and build typed XfaField objects from the elements under
 * DataRootNode. In a path, each segment may carry a bracketed index that picks among same-named
 * siblings, and a write can create missing nodes. XmlDocument change events copy edits back to the
 * PDF objects, either at once or, after MarkDirty, held until CommitChanges; an array source
 * rewrites only the packets that changed.
 */
using LanvoDex.Actions;
using LanvoDex.Exceptions;
using LanvoDex.Widget;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

internal class XfaDataDocument
{
	/// <summary>
	/// Written before a separator inside an element name, so that a name which contains the
	/// separator still reads as one path segment.
	/// </summary>
	public const char EscapeChar = '\\';

	/// <summary>
	/// The dereferenced XFA entry: either one PdfStream or a PdfArray of alternating packet names
	/// and packet streams. Its type decides how changes are saved.
	/// </summary>
	private IVisibility xfaObject;

	private XFAForm form;

	private XmlDocument document;

	private XmlNamespaceManager namespaceManager;

	/// <summary>
	/// While set, change events are recorded in pendingPackets/hasChanges instead of being written
	/// straight away.
	/// </summary>
	private bool isDirty;

	/// <summary>
	/// Cache for PacketNames, filled on first use from the array layout.
	/// </summary>
	private string[] packetNames;

	/// <summary>
	/// Maps a packet index to the outermost packet node that changed. A later change in the same
	/// packet replaces the entry, so that packet is written only once.
	/// </summary>
	private Hashtable pendingPackets;

	private bool hasChanges;

	/// <summary>
	/// Reads the number between the first '[' and the first ']'. For "row[3]" this gives 3. With no
	/// brackets, or non-numeric text, the result is 0, so a bare name means the first sibling.
	/// </summary>
	private static int GetSegmentIndex(string segment)
	{
		int index = 0;
		if (segment.IndexOf('[') != -1 && segment.IndexOf(']') != -1)
		{
			int start = segment.IndexOf('[') + 1;
			int.TryParse(segment.Substring(start, segment.IndexOf(']') - start), out index);
		}
		return index;
	}

	/// <summary>
	/// Cuts everything from the first '[' onward, so "row[3]" becomes "row".
	/// </summary>
	private static string GetSegmentName(string segment)
	{
		string name = segment;
		if (segment.IndexOf('[') != -1)
		{
			name = segment.Remove(segment.IndexOf('['));
		}
		return name;
	}

	/// <summary>
	/// Counts only children whose LocalName matches and returns the index-th one. Example: children
	/// a, b, a and segment "a[1]" returns the third child. It returns null when there are too few
	/// matches.
	/// </summary>
	private static XmlNode FindChild(XmlNode parent, string segment)
	{
		int index = GetSegmentIndex(segment);
		string name = GetSegmentName(segment);
		int count = 0;
		XmlNode result = null;
		for (int i = 0; i < parent.ChildNodes.Count; i++)
		{
			if (parent.ChildNodes[i].LocalName == name && count++ == index)
			{
				result = parent.ChildNodes[i];
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// With skipMissing true, a middle segment that isn't found is skipped and the next segment is
	/// searched under the same node: for "x.y.z" with no y, z is looked up under x. A missing last
	/// segment still gives null. With skipMissing false, any miss gives null.
	/// </summary>
	private XmlNode FindNode(string path, bool skipMissing)
	{
		if (DatasetsNode == null || DatasetsNode[PdfNamedAction.b("", 18)] == null)
		{
			return null;
		}
		XmlNode current = DatasetsNode[PdfNamedAction.b("", 18)];
		string[] segments = SplitSegments(path);
		for (int i = 0; i < segments.Length; i++)
		{
			XmlNode child = FindChild(current, segments[i]);
			if (child != null)
			{
				current = child;
				continue;
			}
			if (!skipMissing)
			{
				return null;
			}
			if (i == segments.Length - 1)
			{
				return null;
			}
		}
		return current;
	}

	/// <summary>
	/// Climbs through parent nodes up to the document or a stop element. It prepends one formatted
	/// segment for each element of the three matched kinds. It appends to the shared builder, so
	/// callers must clear it between nodes, as FieldNames does.
	/// </summary>
	private string BuildFieldName(XmlNode node, StringBuilder builder)
	{
		if (node.ParentNode == null || node.LocalName == PdfNamedAction.b("", 2))
		{
			return builder.ToString();
		}
		if (node.Name == PdfNamedAction.b("", 2) || node.Name == PdfNamedAction.b("", 2) || node.Name == PdfNamedAction.b("", 2))
		{
			string name;
			// Uses the naming attribute when present, otherwise a fixed prefix plus the local
			// name. Separators inside the name are then escaped with EscapeChar.
			if (node.Attributes[PdfNamedAction.b("", 2)] != null)
			{
				name = node.Attributes[PdfNamedAction.b("", 2)].Value;
			}
			else
			{
				name = PdfNamedAction.b("", 2) + node.LocalName;
			}
			name = name.Replace(PdfNamedAction.b("", 2), string.Concat(EscapeChar, PdfNamedAction.b("", 2)));
			if (node.LocalName != PdfNamedAction.b("", 2))
			{
				builder.Insert(0, string.Format(PdfNamedAction.b("", 2), name));
			}
			else
			{
				builder.Insert(0, string.Format(PdfNamedAction.b("", 2), name));
			}
		}
		BuildFieldName(node.ParentNode, builder);
		return builder.ToString();
	}

	/// <summary>
	/// Splits on '.', except that a backslash followed by '.' adds a fixed piece to the current
	/// segment and does not split. Empty segments between two dots are kept, but a trailing empty
	/// one is dropped. Example: "a.b.c." gives a, b and c.
	/// </summary>
	internal static string[] SplitSegments(string path)
	{
		ArrayList segments = new ArrayList();
		int i = 0;
		string segment = "";
		while (i < path.Length)
		{
			if (path[i] == '\\' && i + 1 < path.Length && path[i + 1] == '.')
			{
				segment += PdfNamedAction.b("", 9);
				i += 2;
				continue;
			}
			if (path[i] == '.')
			{
				segments.Add(segment);
				segment = "";
			}
			else
			{
				segment = string.Concat(segment, path[i]);
			}
			i++;
		}
		if (segment != "")
		{
			segments.Add(segment);
		}
		string[] result = new string[segments.Count];
		for (int j = 0; j < segments.Count; j++)
		{
			result[j] = (string)segments[j];
		}
		return result;
	}

	/// <summary>
	/// Drops every backslash, so "a\.b" becomes "a.b". This turns an escaped segment back into an
	/// element name before it is created.
	/// </summary>
	private string RemoveEscapes(string text)
	{
		string result = "";
		foreach (char c in text)
		{
			if (c != '\\')
			{
				result = string.Concat(result, c);
			}
		}
		return result;
	}

	/// <summary>
	/// NodeInserted is detached while the chain is built so that each new element does not fire a
	/// save. It is attached again at the end.
	/// </summary>
	private XmlNode CreateNode(string path)
	{
		document.NodeInserted -= OnNodeChanged;
		XmlNode current = DatasetsNode != null ? DatasetsNode[PdfNamedAction.b("", 13)] : null;
		XmlNode child = null;
		// With no data container yet, builds the datasets wrapper and adds it to the document. For
		// an array source it also adds a name/stream pair before the last two items.
		if (current == null)
		{
			XmlNode datasets = document.CreateElement(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
			XmlNode data = document.CreateElement(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
			datasets.AppendChild(data);
			document.DocumentElement.AppendChild(datasets);
			if (xfaObject is PdfArray)
			{
				PdfArray array = xfaObject as PdfArray;
				array.Insert(array.GetCount() - 2, new PdfStringObject(PdfNamedAction.b("", 13)));
				array.Insert(array.GetCount() - 2, new PdfStream());
			}
			current = data;
		}
		bool searching = true;
		foreach (string segment in SplitSegments(path))
		{
			// Segments that start with the fixed prefix are not turned into elements.
			if (segment.StartsWith(PdfNamedAction.b("", 13)))
			{
				continue;
			}
			if (searching)
			{
				child = FindChild(current, segment);
				if (child != null)
				{
					current = child;
					continue;
				}
			}
			// Appends enough same-named elements for the index to exist. Example: "row[2]" with
			// one existing row gives missing = 1, the loop runs twice, and LastChild is the new
			// third row. Once one segment is created, searching stops and every later segment is
			// created fresh.
			int missing = GetSegmentIndex(segment);
			string name = GetSegmentName(segment);
			name = RemoveEscapes(name);
			int existing = current.SelectNodes(name).Count;
			missing -= existing;
			while (missing-- >= 0)
			{
				XmlNode element = current.OwnerDocument.CreateElement(name);
				current.AppendChild(element);
			}
			current = current.LastChild;
			searching = false;
		}
		document.NodeInserted += OnNodeChanged;
		return current;
	}

	/// <summary>
	/// Ignores trailing bytes below 32, such as line breaks or zero padding. Example: a 10-byte
	/// packet ending in CR LF counts as 8 bytes. This lets packets be joined and parsed one by one.
	/// </summary>
	private int GetTrimmedLength(byte[] data)
	{
		int length = data.Length;
		int i = data.Length - 1;
		while (i >= 0 && data[i] < 32)
		{
			length--;
			i--;
		}
		return length;
	}

	/// <summary>
	/// XmlResolver is set to null on the document and on each reader, so external resources are not
	/// fetched while loading.
	/// </summary>
	public XfaDataDocument(IVisibility xfaEntry, XFAForm form)
	{
		pendingPackets = new Hashtable();
		this.form = form;
		xfaEntry = PdfDocumentWriter.Dereference(xfaEntry);
		xfaObject = xfaEntry;
		document = new XmlDocument();
		document.XmlResolver = null;
		Hashtable namespaces = new Hashtable();
		if (xfaEntry is PdfStream)
		{
			PdfStream stream = (PdfStream)xfaEntry;
			stream.Decompress();
			XmlTextReader xmlTextReader = new XmlTextReader((Stream)stream.GetDataStream());
			xmlTextReader.XmlResolver = null;
			document.Load(xmlTextReader);
		}
		else if (xfaEntry is PdfArray)
		{
			// The packets are joined into one stream for the main document. Each is also parsed
			// alone, only to collect namespace URIs from an attribute of its root.
			MemoryStream memoryStream = new MemoryStream();
			PdfArray array = (PdfArray)xfaEntry;
			foreach (IVisibility item in array)
			{
				if (!(PdfDocumentWriter.Dereference(item) is PdfStream))
				{
					continue;
				}
				PdfStream packet = (PdfStream)PdfDocumentWriter.Dereference(item);
				packet.Decompress();
				byte[] data = packet.GetData();
				int length = GetTrimmedLength(data);
				memoryStream.Write(packet.GetData(), 0, length);
				using (MemoryStream input = new MemoryStream(packet.GetData(), 0, length))
				{
					try
					{
						XmlDocument packetDocument = new XmlDocument();
						packetDocument.XmlResolver = null;
						packetDocument.Load(input);
						// The attribute value, with a fixed part removed, is split on '/'. Its
						// first piece becomes the key for the full original value. An empty
						// remainder is ignored.
						XmlAttribute xmlAttribute = packetDocument.FirstChild.Attributes[PdfNamedAction.b("", 6)];
						if (xmlAttribute != null)
						{
							string prefix = xmlAttribute.Value;
							prefix = prefix.Replace(PdfNamedAction.b("", 6), "");
							if (prefix != "")
							{
								string[] parts = prefix.Split('/');
								if (parts.Length > 0)
								{
									namespaces[parts[0]] = xmlAttribute.Value;
								}
							}
						}
					}
					catch (Exception)
					{
					}
				}
			}
			memoryStream.Seek(0L, SeekOrigin.Begin);
			XmlTextReader xmlTextReader = new XmlTextReader(memoryStream);
			xmlTextReader.XmlResolver = null;
			document.Load(xmlTextReader);
		}
		else
		{
			throw new PdfException(PdfNamedAction.b("", 6));
		}
		// Prefixes are registered for the XPath queries below. Where a packet supplied a URI for a
		// key, that URI is used instead of the built-in default.
		namespaceManager = new XmlNamespaceManager(document.NameTable);
		namespaceManager.AddNamespace(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
		namespaceManager.AddNamespace(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
		if (namespaces.ContainsKey(PdfNamedAction.b("", 6)))
		{
			namespaceManager.AddNamespace(PdfNamedAction.b("", 6), (string)namespaces[PdfNamedAction.b("", 6)]);
		}
		else
		{
			namespaceManager.AddNamespace(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
		}
		if (namespaces.ContainsKey(PdfNamedAction.b("", 6)))
		{
			namespaceManager.AddNamespace(PdfNamedAction.b("", 6), (string)namespaces[PdfNamedAction.b("", 6)]);
		}
		else
		{
			namespaceManager.AddNamespace(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
			namespaceManager.AddNamespace(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
			namespaceManager.AddNamespace(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
			namespaceManager.AddNamespace(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
		}
		if (namespaces.ContainsKey(PdfNamedAction.b("", 6)))
		{
			namespaceManager.AddNamespace(PdfNamedAction.b("", 6), (string)namespaces[PdfNamedAction.b("", 6)]);
		}
		else
		{
			namespaceManager.AddNamespace(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
		}
		document.NodeChanged += OnNodeChanged;
		document.NodeInserted += OnNodeChanged;
		document.NodeRemoved += OnNodeChanged;
	}

	internal bool IsDirty
	{
		get
		{
			return isDirty;
		}
	}

	/// <summary>
	/// Walks from the node up to the root, stepping from an attribute to its owner element. Each
	/// ancestor whose name, or name after the colon, equals a packet name is recorded. The
	/// outermost match wins, and it is returned through node together with its index; the result is
	/// -1 when nothing matches.
	/// </summary>
	private int FindPacketIndex(ref XmlNode node, string[] names)
	{
		int index = -1;
		XmlNode packetNode = null;
		while (node != null)
		{
			for (int i = 0; i < names.Length; i++)
			{
				if (node.Name == names[i] || (node.Name.IndexOf(':') != -1 && node.Name.Remove(0, node.Name.IndexOf(':') + 1) == names[i]))
				{
					index = i;
					packetNode = node;
				}
			}
			if (node is XmlAttribute)
			{
				node = ((XmlAttribute)node).OwnerElement;
			}
			else
			{
				node = node.ParentNode;
			}
		}
		node = packetNode;
		return index;
	}

	/// <summary>
	/// Assumes the array is a run of name/stream pairs and leaves out the first and last pairs.
	/// Example: 10 items give 3 names, read from indices 2, 4 and 6.
	/// </summary>
	private string[] PacketNames
	{
		get
		{
			if (packetNames == null)
			{
				PdfArray array = xfaObject as PdfArray;
				packetNames = new string[(array.GetCount() - 4) / 2];
				for (int i = 2; i < array.GetCount() - 2; i += 2)
				{
					packetNames[(i - 2) / 2] = (array.GetItem(i) as PdfStringObject).Value;
				}
			}
			return packetNames;
		}
	}

	private bool HasPendingChanges
	{
		get
		{
			if (!hasChanges)
			{
				return pendingPackets.Keys.Count > 0;
			}
			return true;
		}
	}

	/// <summary>
	/// Serializes the whole document into the single XFA stream.
	/// </summary>
	private void SaveDocument()
	{
		MemoryStream memoryStream = new MemoryStream();
		document.Save(memoryStream);
		byte[] buffer = memoryStream.ToArray();
		(PdfDocumentWriter.Dereference(xfaObject) as PdfStream).SetData(buffer);
	}

	/// <summary>
	/// Name i sits at array index 2 + 2i, so its stream is at 2i + 3. Example: packet 0 is written
	/// to item 3. The node's OuterXml is stored as UTF-8.
	/// </summary>
	private void WritePacket(int index, XmlNode node)
	{
		PdfArray array = xfaObject as PdfArray;
		PdfStream packet = PdfDocumentWriter.Dereference(array.GetItem((index + 1) * 2 + 1)) as PdfStream;
		packet.SetData(Encoding.UTF8.GetBytes(node.OuterXml));
	}

	private void WritePendingPackets()
	{
		if (pendingPackets.Keys.Count == 0)
		{
			return;
		}
		foreach (int index in pendingPackets.Keys)
		{
			XmlNode node = (XmlNode)pendingPackets[index];
			WritePacket(index, node);
		}
		ClearPendingChanges();
	}

	private void ClearPendingChanges()
	{
		hasChanges = false;
		pendingPackets.Clear();
	}

	/// <summary>
	/// Switches change events into deferred mode until CommitChanges.
	/// </summary>
	internal void MarkDirty()
	{
		isDirty = true;
	}

	/// <summary>
	/// The dirty flag is cleared before Flush, so changes made after this point are written
	/// immediately again.
	/// </summary>
	internal void CommitChanges()
	{
		isDirty = false;
		Flush();
	}

	private void Flush()
	{
		if (!HasPendingChanges)
		{
			return;
		}
		if (xfaObject is PdfArray)
		{
			WritePendingPackets();
		}
		else
		{
			SaveDocument();
		}
		ClearPendingChanges();
	}

	/// <summary>
	/// For an array source, only the packet holding the changed node is handled; nodes outside
	/// every named packet are ignored. Otherwise the whole document is saved, or just flagged while
	/// deferred.
	/// </summary>
	private void OnNodeChanged(object sender, XmlNodeChangedEventArgs e)
	{
		if (xfaObject is PdfArray)
		{
			XmlNode node = e.Node;
			int index = FindPacketIndex(ref node, PacketNames);
			if (index == -1)
			{
				return;
			}
			if (!IsDirty)
			{
				WritePacket(index, node);
				return;
			}
			pendingPackets[index] = node;
			hasChanges = true;
			return;
		}
		if (!IsDirty)
		{
			SaveDocument();
			return;
		}
		hasChanges = true;
	}

	public XmlNode DocumentRootNode
	{
		get
		{
			return document.SelectSingleNode(PdfNamedAction.b("", 0), namespaceManager);
		}
	}

	/// <summary>
	/// Tries four XPath queries in order and returns the first node found, or null if none match.
	/// </summary>
	public XmlNode DataRootNode
	{
		get
		{
			XmlNode xmlNode = document.SelectSingleNode(PdfNamedAction.b("", 14), namespaceManager);
			if (xmlNode == null)
			{
				xmlNode = document.SelectSingleNode(PdfNamedAction.b("", 14), namespaceManager);
			}
			if (xmlNode == null)
			{
				xmlNode = document.SelectSingleNode(PdfNamedAction.b("", 14), namespaceManager);
			}
			if (xmlNode == null)
			{
				xmlNode = document.SelectSingleNode(PdfNamedAction.b("", 14), namespaceManager);
			}
			return xmlNode;
		}
	}

	/// <summary>
	/// Uses the first of three queries that returns any nodes. Names are deduplicated but keep the
	/// order in which they were first seen.
	/// </summary>
	public string[] FieldNames
	{
		get
		{
			XmlNodeList xmlNodeList = document.SelectNodes(PdfNamedAction.b("", 7), namespaceManager);
			if (xmlNodeList.Count == 0)
			{
				xmlNodeList = document.SelectNodes(PdfNamedAction.b("", 7), namespaceManager);
			}
			if (xmlNodeList.Count == 0)
			{
				xmlNodeList = document.SelectNodes(PdfNamedAction.b("", 7), namespaceManager);
			}
			ArrayList arrayList = new ArrayList();
			Hashtable hashtable = new Hashtable();
			StringBuilder stringBuilder = new StringBuilder();
			if (xmlNodeList.Count > 0)
			{
				foreach (XmlNode node in xmlNodeList)
				{
					string key = BuildFieldName(node, stringBuilder);
					if (!hashtable.Contains(key))
					{
						arrayList.Add(key);
						hashtable.Add(key, true);
					}
					stringBuilder.Remove(0, stringBuilder.Length);
				}
			}
			return (string[])arrayList.ToArray(typeof(string));
		}
	}

	private XmlNode FindChildByName(XmlNode parent, string name)
	{
		XmlNode xmlNode = null;
		if (parent != null)
		{
			foreach (XmlNode child in parent.ChildNodes)
			{
				if (child.Name == name)
				{
					xmlNode = child;
					break;
				}
			}
		}
		return xmlNode;
	}

	private List<XmlNode> FindChildrenByName(XmlNode parent, string name)
	{
		List<XmlNode> list = new List<XmlNode>();
		if (parent != null)
		{
			foreach (XmlNode child in parent.ChildNodes)
			{
				if (child.Name == name)
				{
					list.Add(child);
				}
			}
		}
		return list;
	}

	private List<string> GetItemTexts(XmlNode node)
	{
		List<string> list = new List<string>();
		XmlNode itemsNode = FindChildByName(node, PdfNamedAction.b("", 6));
		if (itemsNode != null)
		{
			foreach (XmlNode item in itemsNode.ChildNodes)
			{
				list.Add(item.InnerText);
			}
		}
		return list;
	}

	/// <summary>
	/// Picks the field class from the name of the ui element's first child. A field with no ui
	/// child becomes a text field.
	/// </summary>
	private void CreateField(string name, XmlNode fieldNode, List<XfaField> fields)
	{
		XmlNode uiNode = FindChildByName(fieldNode, PdfNamedAction.b("", 1));
		if (uiNode == null)
		{
			fields.Add(new XfaTextField(form, name, PdfNamedAction.b("", 1)));
			return;
		}
		string uiType = uiNode.FirstChild.Name;
		if (uiType == PdfNamedAction.b("", 1))
		{
			fields.Add(new XfaButtonField(form, name, uiType));
		}
		else if (uiType == PdfNamedAction.b("", 1))
		{
			XfaTextField textField = new XfaTextField(form, name, uiType);
			fields.Add(textField);
			XmlNode valueNode = FindChildByName(fieldNode, PdfNamedAction.b("", 1));
			if (valueNode != null)
			{
				textField.DefaultValue = valueNode.InnerText;
			}
		}
		else if (uiType == PdfNamedAction.b("", 1))
		{
			string value = "";
			XmlNode valueNode = FindChildByName(uiNode, PdfNamedAction.b("", 1));
			if (valueNode != null)
			{
				value = valueNode.InnerText;
			}
			fields.Add(new XfaDateTimeField(form, name, uiType, value));
		}
		else if (uiType == PdfNamedAction.b("", 1))
		{
			// The default value joins the OuterXml of every matching value child. The open flag
			// uses a case-insensitive attribute comparison.
			List<string> items = GetItemTexts(fieldNode);
			List<XmlNode> valueNodes = FindChildrenByName(fieldNode, PdfNamedAction.b("", 1));
			string defaultValue = "";
			foreach (XmlNode valueNode in valueNodes)
			{
				defaultValue += valueNode.OuterXml;
			}
			bool isOpen = false;
			XmlAttribute openAttribute = uiNode.Attributes[PdfNamedAction.b("", 1)];
			if (openAttribute != null && openAttribute.Value.Equals(PdfNamedAction.b("", 1), StringComparison.CurrentCultureIgnoreCase))
			{
				isOpen = true;
			}
			XfaChoiceListField xfaChoiceListField = new XfaChoiceListField(form, name, uiType, items, isOpen);
			xfaChoiceListField.DefaultValue = defaultValue;
			fields.Add(xfaChoiceListField);
		}
		else if (uiType == PdfNamedAction.b("", 1))
		{
			List<string> items = GetItemTexts(fieldNode);
			fields.Add(new XfaCheckButtonField(form, name, uiType, items));
		}
		else if (uiType == PdfNamedAction.b("", 1))
		{
			fields.Add(new XfaSignatureField(form, name, uiType));
		}
		else if (uiType == PdfNamedAction.b("", 1))
		{
			// The number type starts as a default. A picture pattern between two markers that
			// lacks a given marker changes it. A type element under the ui node overrides both,
			// and anything not matched becomes a float field.
			string numberType = PdfNamedAction.b("", 1);
			string picture = "";
			XmlNode pictureNode = FindChildByName(fieldNode, PdfNamedAction.b("", 1));
			if (pictureNode != null)
			{
				picture = pictureNode.InnerText;
				int start = picture.IndexOf(PdfNamedAction.b("", 1));
				int end = picture.IndexOf(PdfNamedAction.b("", 1));
				if (start >= 0 && end >= 0 && end - start > 1)
				{
					string pattern = picture.Substring(start + 1, end - start - 1);
					if (pattern.IndexOf(PdfNamedAction.b("", 1)) < 0)
					{
						numberType = PdfNamedAction.b("", 1);
					}
				}
			}
			XmlNode typeNode = FindChildByName(uiNode, PdfNamedAction.b("", 1));
			if (typeNode != null && typeNode.FirstChild != null)
			{
				numberType = typeNode.FirstChild.Name;
			}
			if (numberType == PdfNamedAction.b("", 1))
			{
				fields.Add(new XfaIntField(form, name, uiType));
			}
			else if (numberType == PdfNamedAction.b("", 1))
			{
				fields.Add(new XfaDoubleField(form, name, uiType));
			}
			else
			{
				fields.Add(new XfaFloatField(form, name, uiType));
			}
		}
		else if (uiType == PdfNamedAction.b("", 1))
		{
			XfaBarcodeField xfaBarcodeField = new XfaBarcodeField(form, name, uiType);
			fields.Add(xfaBarcodeField);
			XmlNode barcodeNode = FindChildByName(fieldNode, PdfNamedAction.b("", 1));
			if (barcodeNode == null)
			{
				return;
			}
			XmlNode settingsNode = FindChildByName(barcodeNode, PdfNamedAction.b("", 1));
			if (settingsNode == null)
			{
				return;
			}
			// The length attribute must parse as an integer. The start and end attributes supply
			// only their first character.
			if (settingsNode.Attributes[PdfNamedAction.b("", 1)] != null)
			{
				xfaBarcodeField.Length = int.Parse(settingsNode.Attributes[PdfNamedAction.b("", 1)].Value);
			}
			if (settingsNode.Attributes[PdfNamedAction.b("", 1)] != null)
			{
				xfaBarcodeField.StartChar = settingsNode.Attributes[PdfNamedAction.b("", 1)].Value[0];
			}
			if (settingsNode.Attributes[PdfNamedAction.b("", 1)] != null)
			{
				xfaBarcodeField.EndChar = settingsNode.Attributes[PdfNamedAction.b("", 1)].Value[0];
			}
		}
		else if (uiType == PdfNamedAction.b("", 1))
		{
			fields.Add(new XfaImageField(form, name, uiType));
		}
		else
		{
			fields.Add(new XfaField(form, name, uiType));
		}
	}

	/// <summary>
	/// Each of the three container kinds adds a segment numbered by how many siblings of the same
	/// name came before it in this scope, so the first is 0 and the next 1. Other nodes add nothing
	/// and pass the same scope to their children. Field nodes end the descent; other containers
	/// start a new counter table for their children.
	/// </summary>
	private void CollectFields(string parentName, XmlNode node, ArrayList names, List<XfaField> fields, Hashtable nameCounts)
	{
		if (node.Name == PdfNamedAction.b("", 19) || node.Name == PdfNamedAction.b("", 19) || node.Name == PdfNamedAction.b("", 19))
		{
			string name;
			if (node.Attributes[PdfNamedAction.b("", 19)] != null)
			{
				name = node.Attributes[PdfNamedAction.b("", 19)].Value;
			}
			else
			{
				name = string.Concat(PdfNamedAction.b("", 19), node.LocalName);
			}
			name = name.Replace(PdfNamedAction.b("", 19), string.Concat(EscapeChar, PdfNamedAction.b("", 19)));
			int count = 0;
			if (nameCounts.ContainsKey(name))
			{
				count = (int)nameCounts[name];
			}
			nameCounts[name] = count + 1;
			string fullName = string.Concat(name, PdfNamedAction.b("", 19), count, PdfNamedAction.b("", 19));
			if (parentName != null && parentName != "")
			{
				fullName = string.Concat(parentName, PdfNamedAction.b("", 19), fullName);
			}
			if (node.Name == PdfNamedAction.b("", 19))
			{
				names.Add(fullName);
				CreateField(fullName, node, fields);
				return;
			}
			Hashtable childCounts = new Hashtable();
			foreach (XmlNode child in node)
			{
				CollectFields(fullName, child, names, fields, childCounts);
			}
			return;
		}
		foreach (XmlNode child in node)
		{
			CollectFields(parentName, child, names, fields, nameCounts);
		}
	}

	/// <summary>
	/// Runs the full traversal on every call. Only the names are kept.
	/// </summary>
	public string[] FieldPaths
	{
		get
		{
			ArrayList names = new ArrayList();
			List<XfaField> fields = new List<XfaField>();
			CollectFields(null, DataRootNode, names, fields, new Hashtable());
			return (string[])names.ToArray(typeof(string));
		}
	}

	/// <summary>
	/// Each call walks the tree again and returns new field objects.
	/// </summary>
	public List<XfaField> Fields
	{
		get
		{
			ArrayList names = new ArrayList();
			List<XfaField> fields = new List<XfaField>();
			CollectFields(null, DataRootNode, names, fields, new Hashtable());
			return fields;
		}
	}

	public XmlNode DatasetsNode
	{
		get
		{
			return document.SelectSingleNode(PdfNamedAction.b("", 8), namespaceManager);
		}
	}

	public XmlDocument Document
	{
		get
		{
			return document;
		}
	}

	private bool IsNullOrEmptyValue(string value)
	{
		if (value == "")
		{
			return true;
		}
		return value == null;
	}

	/// <summary>
	/// Getting a value uses the lenient lookup and returns the node's InnerXml, or null when the
	/// path is missing.
	/// </summary>
	public string this[string path]
	{
		get
		{
			XmlNode node = FindNode(path, true);
			if (node == null)
			{
				return null;
			}
			return node.InnerXml;
		}
		set
		{
			// Setting a value uses the strict lookup and creates the path when it is missing. An
			// empty node takes InnerText directly. Otherwise the last text child is overwritten;
			// if the node has no text child, a null or empty value leaves it unchanged.
			XmlNode node = FindNode(path, false);
			if (node == null)
			{
				node = CreateNode(path);
			}
			if (node.ChildNodes.Count == 0)
			{
				node.InnerText = value;
				return;
			}
			XmlText textNode = null;
			foreach (XmlNode child in node.ChildNodes)
			{
				if (child is XmlText)
				{
					textNode = child as XmlText;
				}
			}
			if (textNode == null && !IsNullOrEmptyValue(value))
			{
				textNode = node.OwnerDocument.CreateTextNode("");
				node.AppendChild(textNode);
			}
			if (textNode != null)
			{
				textNode.Value = value;
			}
		}
	}

	internal XmlNode SelectNode(string path)
	{
		return FindNode(path, true);
	}

	/// <summary>
	/// Unlike SplitSegments, this turns "\." into a plain '.' and keeps other backslashes. Example:
	/// "a\.b.c" gives "a.b" and "c".
	/// </summary>
	private string[] SplitPath(string path)
	{
		ArrayList arrayList = new ArrayList();
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < path.Length; i++)
		{
			if (path[i] == '\\')
			{
				if (i + 1 < path.Length && path[i + 1] == '.')
				{
					stringBuilder.Append('.');
					i++;
				}
				else
				{
					stringBuilder.Append(path[i]);
				}
			}
			else if (path[i] == '.')
			{
				arrayList.Add(stringBuilder.ToString());
				stringBuilder = new StringBuilder();
			}
			else
			{
				stringBuilder.Append(path[i]);
			}
		}
		if (stringBuilder.Length != 0)
		{
			arrayList.Add(stringBuilder.ToString());
		}
		return (string[])arrayList.ToArray(typeof(string));
	}

	/// <summary>
	/// Uses the strict lookup, so any missing segment leads to creation instead of a partial match.
	/// </summary>
	internal XmlNode GetOrCreateNode(string path)
	{
		XmlNode node = FindNode(path, false);
		if (node == null)
		{
			node = CreateNode(path);
		}
		return node;
	}
}
