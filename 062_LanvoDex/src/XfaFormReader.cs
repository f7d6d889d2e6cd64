/*
 * Loads an XFA form from a PDF object into one XmlDocument and writes edits back into the PDF
 * streams. The object is either a single stream or an array that alternates packet names and
 * streams. Field values are addressed by dot-separated paths with optional "[n]" occurrence
 * indexes; FindNode resolves them under the datasets' data element and CreateNode builds missing
 * parts. Field objects come from a recursive walk of the node returned by TemplateElement.
 * Document change events go through OnNodeChanged, which saves the affected packet or the whole
 * document at once, or, between Suspend and Resume, records the change so Resume commits it in one
 * pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using LanvoDex.Exceptions;
using LanvoDex.Widget;

[System.Reflection.DefaultMember("Item")]
internal class XfaFormReader
{
	/// <summary>
	/// Placed before a dot inside a path segment so the dot is kept as part of the name instead of
	/// splitting the path, e.g. "a\.b.c" is the two segments "a.b" and "c".
	/// </summary>
	public const char EscapeChar = '\\';

	/// <summary>
	/// The dereferenced XFA entry: a ContentStream when the whole XML is one stream, or a PdfArray
	/// of name/stream pairs. Its type picks how the constructor loads the XML and how edits are
	/// saved.
	/// </summary>
	private PdfObject xfaObject;

	private XFAForm form;

	private XmlDocument document;

	private XmlNamespaceManager namespaceManager;

	/// <summary>
	/// True between Suspend and Resume; while set, OnNodeChanged records changes instead of writing
	/// them.
	/// </summary>
	private bool suspended;

	/// <summary>
	/// Lazily filled cache of the packet names read from the array form of xfaObject.
	/// </summary>
	private string[] packetNames;

	/// <summary>
	/// Maps packet index to the outermost changed packet node, collected while suspended in the
	/// array form and written out by SaveChangedPackets.
	/// </summary>
	private Hashtable changedPackets;

	/// <summary>
	/// Set while suspended when a change happens; the only pending-change marker in the
	/// single-stream form, which has no per-packet map.
	/// </summary>
	private bool hasChanges;

	/// <summary>
	/// Reads the occurrence number between the first '[' and first ']', e.g. "item[2]" gives 2. It
	/// gives 0 with no brackets, and also when the text is not a number, because TryParse sets its
	/// out value to 0 on failure.
	/// </summary>
	private static int GetIndex(string name)
	{
		int index = 0;
		if (name.IndexOf('[') != -1 && name.IndexOf(']') != -1)
		{
			int start = name.IndexOf('[') + 1;
			int.TryParse(name.Substring(start, name.IndexOf(']') - start), out index);
		}
		return index;
	}

	/// <summary>
	/// Drops everything from the first '[' on, so "item[2]" becomes "item".
	/// </summary>
	private static string GetName(string name)
	{
		string result = name;
		if (name.IndexOf('[') != -1)
		{
			result = name.Remove(name.IndexOf('['));
		}
		return result;
	}

	/// <summary>
	/// Returns the index-th child whose LocalName equals the bracket-free name, counting only
	/// matching children; "item[1]" gives the second "item" child, and null when there are fewer
	/// matches.
	/// </summary>
	private static XmlNode FindChild(XmlNode parent, string name)
	{
		int index = GetIndex(name);
		string localName = GetName(name);
		int count = 0;
		for (int i = 0; i < parent.ChildNodes.Count; i++)
		{
			if (parent.ChildNodes[i].LocalName == localName)
			{
				if (count++ == index)
				{
					return parent.ChildNodes[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// With skipMissing, a missing middle segment is skipped and the search continues from the same
	/// node, e.g. "a[0].x[0].b[0]" with no "x" looks for "b" under "a". A missing last segment
	/// gives null either way; without skipMissing any missing segment gives null.
	/// </summary>
	private XmlNode FindNode(string path, bool skipMissing)
	{
		if (this.DatasetsElement() == null)
		{
			return null;
		}
		if (this.DatasetsElement()["xfa:data"] == null)
		{
			return null;
		}
		// Paths are relative to the data element, so the first segment names a child of xfa:data.
		XmlNode result = this.DatasetsElement()["xfa:data"];
		string[] parts = SplitPath(path);
		for (int i = 0; i < parts.Length; i++)
		{
			XmlNode child = FindChild(result, parts[i]);
			if (child == null)
			{
				if (!skipMissing)
				{
					return null;
				}
				if (i != parts.Length - 1)
				{
					continue;
				}
			}
			result = child;
		}
		return result;
	}

	/// <summary>
	/// Walks from the node up to the document through recursion, prepending a segment for each
	/// ancestor named "#root" and filling the caller's StringBuilder in place. It stops at a node
	/// with no parent or whose LocalName is "#root".
	/// </summary>
	private string BuildPath(XmlNode node, StringBuilder path)
	{
		if (node.ParentNode == null)
		{
			return path.ToString();
		}
		if (node.LocalName == "#root")
		{
			return path.ToString();
		}
		if (node.Name == "#root")
		{
			string text;
			if (node.Attributes["name"] != null)
			{
				text = node.Attributes["name"].Value;
			}
			else
			{
				text = "#root." + node.LocalName;
			}
			// Escapes "#root" inside the segment text so it is not read back as a root marker.
			text = text.Replace("#root", EscapeChar + "#root");
			if (node.LocalName == "#root")
			{
				path.Insert(0, string.Format("{0}", text));
			}
			else
			{
				path.Insert(0, string.Format(".{0}", text));
			}
		}
		this.BuildPath(node.ParentNode, path);
		return path.ToString();
	}

	/// <summary>
	/// Splits on unescaped dots and turns "\." into a literal dot; a backslash not followed by a
	/// dot is kept. A trailing empty segment is dropped, but empty segments between two dots are
	/// kept.
	/// </summary>
	internal static string[] SplitPath(string path)
	{
		ArrayList arrayList = new ArrayList();
		string current = "";
		for (int i = 0; i < path.Length; i++)
		{
			if (path[i] == EscapeChar && i + 1 < path.Length && path[i + 1] == '.')
			{
				current += ".";
				i++;
			}
			else if (path[i] == '.')
			{
				arrayList.Add(current);
				current = "";
			}
			else
			{
				current += path[i];
			}
		}
		if (current != "")
		{
			arrayList.Add(current);
		}
		return (string[])arrayList.ToArray(typeof(string));
	}

	/// <summary>
	/// Drops every backslash, so the escaped dot in "a\.b" becomes "a.b" before it is used as an
	/// element name.
	/// </summary>
	private string RemoveEscapes(string text)
	{
		string result = "";
		foreach (char c in text)
		{
			if (c != EscapeChar)
			{
				result += c;
			}
		}
		return result;
	}

	/// <summary>
	/// Detaching the insert handler stops every appended element from triggering a save or a
	/// recorded change; it is re-attached before returning, so the caller's later value change is
	/// what gets saved.
	/// </summary>
	private XmlNode CreateNode(string path)
	{
		this.document.NodeInserted -= this.OnNodeChanged;
		XmlNode current;
		if (this.DatasetsElement() != null)
		{
			current = this.DatasetsElement()["xfa:data"];
		}
		else
		{
			current = null;
		}
		XmlNode child = null;
		if (current == null)
		{
			// With no data element, a new datasets/data pair is added under the document element.
			XmlNode datasets = this.document.CreateElement("xfa", "datasets", "http://www.xfa.org/schema/xfa-data/1.0/");
			XmlNode data = this.document.CreateElement("xfa", "data", "http://www.xfa.org/schema/xfa-data/1.0/");
			datasets.AppendChild(data);
			this.document.DocumentElement.AppendChild(datasets);
			if (this.xfaObject is PdfArray)
			{
				// Both inserts go at Count - 2, so the new name and then its empty stream sit just
				// before the last two array entries, keeping the name/stream pairing.
				PdfArray array = this.xfaObject as PdfArray;
				array.Insert(array.Count - 2, new PdfString("datasets"));
				array.Insert(array.Count - 2, new ContentStream());
			}
			current = data;
		}
		// Once one segment is missing, every later segment is created new without searching, since
		// the new parent has no children.
		bool matching = true;
		foreach (string part in SplitPath(path))
		{
			// Segments starting with "#root" only mark the root in generated paths and do not
			// become elements.
			if (part.StartsWith("#root"))
			{
				continue;
			}
			if (matching)
			{
				child = FindChild(current, part);
				if (child != null)
				{
					current = child;
					continue;
				}
			}
			int count = GetIndex(part);
			string name = GetName(part);
			name = this.RemoveEscapes(name);
			// Creates enough same-named siblings for the requested index to exist. For "item[2]"
			// with one existing "item", count is 2 - 1 = 1; the loop runs for 1 and 0, adding two
			// elements, so the last one is item[2] and becomes current.
			count -= current.SelectNodes(name).Count;
			while (count-- >= 0)
			{
				XmlNode element = current.OwnerDocument.CreateElement(name);
				current.AppendChild(element);
			}
			current = current.LastChild;
			matching = false;
		}
		this.document.NodeInserted += this.OnNodeChanged;
		return current;
	}

	/// <summary>
	/// Counts bytes to keep after dropping trailing bytes below 32 (line breaks, NUL and other
	/// control bytes). A packet ending in "\r\n" loses 2; if every byte is below 32 the result is
	/// 0.
	/// </summary>
	private int GetTrimmedLength(byte[] data)
	{
		int result = data.Length;
		int i = data.Length - 1;
		while (i >= 0)
		{
			if (data[i] < 32)
			{
				result--;
			}
			else
			{
				break;
			}
			i--;
		}
		return result;
	}

	/// <summary>
	/// Loads the XML once here and attaches the change handlers last, so loading itself triggers no
	/// saves. Any other object type throws PdfException.
	/// </summary>
	public XfaFormReader(PdfObject xfa, XFAForm form)
	{
		this.changedPackets = new Hashtable();
		this.form = form;
		xfa = PdfDocumentWriter2.Dereference(xfa);
		this.xfaObject = xfa;
		this.document = new XmlDocument();
		Hashtable hashtable = new Hashtable();
		if (xfa is ContentStream)
		{
			(xfa as ContentStream).WriteObjectTree();
			XmlTextReader reader = new XmlTextReader((xfa as ContentStream).GetBuffer());
			reader.XmlResolver = null;
			this.document.Load(reader);
		}
		else if (xfa is PdfArray)
		{
			MemoryStream memoryStream = new MemoryStream();
			foreach (PdfObject item in (xfa as PdfArray))
			{
				if (PdfDocumentWriter2.Dereference(item) is ContentStream)
				{
					PdfObject packet = PdfDocumentWriter2.Dereference(item);
					(packet as ContentStream).WriteObjectTree();
					// Packets are appended one after another into a single buffer and loaded as
					// one document, so together they must form well-formed XML; trimming keeps
					// trailing control bytes out of the buffer.
					int len = this.GetTrimmedLength((packet as ContentStream).ToBytes());
					memoryStream.Write((packet as ContentStream).ToBytes(), 0, len);
					MemoryStream stream = new MemoryStream((packet as ContentStream).ToBytes(), 0, len);

					// Each packet is also parsed on its own to record the xmlns attribute of its
					// first node; a packet that fails to parse or lacks that attribute is skipped
					// by the empty catch.
					try
					{
						XmlDocument xmlDocument = new XmlDocument();
						xmlDocument.XmlResolver = null;
						xmlDocument.Load(stream);
						string text = xmlDocument.FirstChild.Attributes["xmlns"].Value;
						text = text.Replace("xmlns:", "");
						if (text != "")
						{
							string[] array = text.Split(new char[]
								{
									'/'
								});
							if (array.Length > 0)
							{
								// The key is the part before the first '/', after any "xmlns:"
								// text is removed, and the value is the full attribute text.
								hashtable[array[0]] = xmlDocument.FirstChild.Attributes["xmlns"].Value;
							}
						}
					}
					catch (Exception)
					{
					}
					finally
					{
						((IDisposable)stream).Dispose();
					}
				}
			}
			memoryStream.Seek(0L, SeekOrigin.Begin);
			XmlTextReader reader = new XmlTextReader(memoryStream);
			reader.XmlResolver = null;
			this.document.Load(reader);
		}
		else
		{
			throw new PdfException("Internal Error!");
		}
		// The "xfa" and "xdp" prefixes are the ones used by the XPath queries in RootElement,
		// TemplateElement, GetFieldNames and DatasetsElement; the "xmlns:" prefixed entries take
		// values recorded from the packets when their keys exist, and defaults otherwise.
		this.namespaceManager = new XmlNamespaceManager(this.document.NameTable);
		this.namespaceManager.AddNamespace("xfa", "http://www.xfa.org/schema/xfa-data/1.0/");
		this.namespaceManager.AddNamespace("xdp", "http://ns.adobe.com/xdp/");
		if (!hashtable.ContainsKey("xmlns:xfa"))
		{
			this.namespaceManager.AddNamespace("xmlns:xfa", "http://www.xfa.org/schema/xfa-data/1.0/");
		}
		else
		{
			this.namespaceManager.AddNamespace("xmlns:xfa", (string)hashtable["xmlns:xfa"]);
		}
		if (!hashtable.ContainsKey("xmlns:xdp"))
		{
			this.namespaceManager.AddNamespace("xmlns:xdp", "http://ns.adobe.com/xdp/");
			this.namespaceManager.AddNamespace("xhtml", "http://www.w3.org/1999/xhtml");
			this.namespaceManager.AddNamespace("xci", "http://www.xfa.org/schema/xci/2.8/");
			this.namespaceManager.AddNamespace("xmlns:xci", "http://www.xfa.org/schema/xci/2.8/");
		}
		else
		{
			this.namespaceManager.AddNamespace("xmlns:xdp", (string)hashtable["xmlns:xdp"]);
		}
		if (!hashtable.ContainsKey("xmlns:xhtml"))
		{
			this.namespaceManager.AddNamespace("xmlns:xhtml", "http://www.w3.org/1999/xhtml");
		}
		else
		{
			this.namespaceManager.AddNamespace("xmlns:xhtml", (string)hashtable["xmlns:xhtml"]);
		}
		this.document.NodeChanged += this.OnNodeChanged;
		this.document.NodeInserted += this.OnNodeChanged;
		this.document.NodeRemoved += this.OnNodeChanged;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsSuspended()
	{
		return this.suspended;
	}

	/// <summary>
	/// Walks from the node to the document root, moving from an attribute to its owner element, and
	/// matches each ancestor's full name or the part after its prefix against the names. Later
	/// matches overwrite earlier ones, so the outermost matching ancestor wins; node is set to it
	/// (null if none) and its index is returned, or -1.
	/// </summary>
	private int FindPacketIndex(ref XmlNode node, string[] names)
	{
		int result = -1;
		XmlNode targetNode = null;

		while (node != null)
		{
			for (int i = 0; i < names.Length; i++)
			{
				if (node.Name == names[i])
				{
					result = i;
					targetNode = node;
				}
				else if (node.Name.IndexOf(':') != -1)
				{
					if (node.Name.Remove(0, node.Name.IndexOf(':') + 1) == names[i])
					{
						result = i;
						targetNode = node;
					}
				}
			}

			if (node is XmlAttribute)
			{
				node = (node as XmlAttribute).OwnerElement;
			}
			else
			{
				node = node.ParentNode;
			}
		}

		node = targetNode;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private string[] PacketNames()
	{
		if (this.packetNames == null)
		{
			// The first two and last two array entries are not packets; between them names sit at
			// even positions. An array of 8 entries gives (8 - 4) / 2 = 2 names, at positions 2
			// and 4.
			this.packetNames = new string[((this.xfaObject as PdfArray).Count - 4) / 2];

			for (int i = 2; i < (this.xfaObject as PdfArray).Count - 2; i += 2)
			{
				this.packetNames[(i - 2) / 2] = ((this.xfaObject as PdfArray).GetItem(i) as PdfString).Text;
			}
		}

		return this.packetNames;
	}

	/// <summary>
	/// Serializes the whole document back into the single stream, used only when xfaObject is not
	/// an array.
	/// </summary>
	private void SaveDocument()
	{
		MemoryStream stream = new MemoryStream();
		this.document.Save(stream);
		byte[] bytes = stream.ToArray();
		(PdfDocumentWriter2.Dereference(this.xfaObject) as ContentStream).SetBytes(bytes);
	}

	/// <summary>
	/// Packet index i maps to array position (i + 1) * 2 + 1, the stream just after its name at 2i
	/// + 2; index 0 writes position 3. Only this packet's OuterXml is written, as UTF-8.
	/// </summary>
	private void SavePacket(int index, XmlNode packet)
	{
		(PdfDocumentWriter2.Dereference((this.xfaObject as PdfArray).GetItem((index + 1) * 2 + 1)) as ContentStream).SetBytes(Encoding.UTF8.GetBytes(packet.OuterXml));
	}

	private void SaveChangedPackets()
	{
		if (this.changedPackets.Keys.Count == 0)
		{
			return;
		}

		// Each recorded packet is written once, however many changes it collected while suspended.
		foreach (int key in this.changedPackets.Keys)
		{
			XmlNode value = (XmlNode)this.changedPackets[key];
			this.SavePacket(key, value);
		}
		this.ResetChanges();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool HasChanges()
	{
		if (!this.hasChanges)
		{
			return this.changedPackets.Keys.Count > 0;
		}

		return true;
	}

	private void ResetChanges()
	{
		this.hasChanges = false;
		this.changedPackets.Clear();
	}

	internal void Suspend()
	{
		this.suspended = true;
	}

	/// <summary>
	/// Clears the flag before committing so changes made after this call are saved at once again.
	/// </summary>
	internal void Resume()
	{
		this.suspended = false;
		this.Commit();
	}

	private void Commit()
	{
		if (!this.HasChanges())
		{
			return;
		}

		if (this.xfaObject is PdfArray)
		{
			this.SaveChangedPackets();
		}
		else
		{
			this.SaveDocument();
		}
		this.ResetChanges();
	}

	/// <summary>
	/// Handles change, insert and remove events. In the array form the change is attributed to the
	/// packet that contains the node; changes outside every listed packet are ignored. Not
	/// suspended, the packet or document is saved at once; suspended, it is only marked pending.
	/// </summary>
	private void OnNodeChanged(object sender, XmlNodeChangedEventArgs e)
	{
		if (this.xfaObject is PdfArray)
		{
			XmlNode node = e.Node;
			int index = this.FindPacketIndex(ref node, this.PacketNames());
			if (index == -1)
			{
				return;
			}
			if (!this.IsSuspended())
			{
				this.SavePacket(index, node);
				return;
			}
			// Keyed by index, so repeated changes in one packet keep only its latest outermost
			// node.
			this.changedPackets[index] = node;
			this.hasChanges = true;
			return;
		}

		if (!this.IsSuspended())
		{
			this.SaveDocument();
			return;
		}
		this.hasChanges = true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public XmlNode RootElement()
	{
		return this.document.SelectSingleNode("/xdp:xdp/xfa:datasets/xfa:data", this.namespaceManager);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public XmlNode TemplateElement()
	{
		// Falls back step by step to the first element under data, then data itself, then
		// datasets, then the xdp root, returning null only if none exist.
		XmlNode result = this.document.SelectSingleNode("/xdp:xdp/xfa:datasets/xfa:data/*", this.namespaceManager);
		if (result == null)
		{
			result = this.document.SelectSingleNode("/xdp:xdp/xfa:datasets/xfa:data", this.namespaceManager);
		}
		if (result == null)
		{
			result = this.document.SelectSingleNode("/xdp:xdp/xfa:datasets", this.namespaceManager);
		}
		if (result == null)
		{
			result = this.document.SelectSingleNode("/xdp:xdp", this.namespaceManager);
		}
		return result;
	}

	/// <summary>
	/// Builds a path for each first-level node under data (or the fallbacks), keeping the first
	/// occurrence of each path in document order.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public string[] GetFieldNames()
	{
		XmlNodeList xmlNodeList = this.document.SelectNodes("/xdp:xdp/xfa:datasets/xfa:data/*", this.namespaceManager);
		if (xmlNodeList.Count == 0)
		{
			xmlNodeList = this.document.SelectNodes("/xdp:xdp/xfa:datasets/xfa:data", this.namespaceManager);
		}
		if (xmlNodeList.Count == 0)
		{
			xmlNodeList = this.document.SelectNodes("/xdp:xdp/xfa:datasets", this.namespaceManager);
		}
		ArrayList arrayList = new ArrayList();
		Hashtable hashtable = new Hashtable();
		StringBuilder stringBuilder = new StringBuilder();
		if (xmlNodeList.Count > 0)
		{
			foreach (XmlNode xmlNode in xmlNodeList)
			{
				string text = this.BuildPath(xmlNode, stringBuilder);
				if (!hashtable.Contains(text))
				{
					arrayList.Add(text);
					hashtable.Add(text, true);
				}
				// The builder is shared across nodes, so it is cleared after each path.
				stringBuilder.Remove(0, stringBuilder.Length);
			}
		}
		return (string[])arrayList.ToArray(typeof(string));
	}

	/// <summary>
	/// Matches on the full qualified Name, prefix included, unlike FindChild, and returns null for
	/// a null parent.
	/// </summary>
	private XmlNode FindChildByName(XmlNode parent, string name)
	{
		XmlNode result = null;
		if (parent != null)
		{
			foreach (XmlNode xmlNode in parent.ChildNodes)
			{
				if (xmlNode.Name == name)
				{
					result = xmlNode;
					break;
				}
			}
		}
		return result;
	}

	private List<XmlNode> FindChildrenByName(XmlNode parent, string name)
	{
		List<XmlNode> list = new List<XmlNode>();
		if (parent != null)
		{
			foreach (XmlNode xmlNode in parent.ChildNodes)
			{
				if (xmlNode.Name == name)
				{
					list.Add(xmlNode);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Takes the text of each child of the first "items" child, in order; no "items" child gives an
	/// empty list.
	/// </summary>
	private List<string> GetItems(XmlNode node)
	{
		List<string> list = new List<string>();
		XmlNode xmlNode = this.FindChildByName(node, "items");
		if (xmlNode != null)
		{
			foreach (XmlNode xmlNode2 in xmlNode.ChildNodes)
			{
				list.Add(xmlNode2.InnerText);
			}
		}
		return list;
	}

	/// <summary>
	/// The kind of field comes from the name of the first child of the node's "traverse" child. A
	/// node with no "traverse" becomes a text field of type "subform"; an unknown kind becomes a
	/// plain XfaField.
	/// </summary>
	private void AddField(string path, XmlNode node, List<XfaField> fields)
	{
		XmlNode xmlNode = this.FindChildByName(node, "traverse");
		if (xmlNode == null)
		{
			fields.Add(new XfaTextField(this.form, path, "subform"));
			return;
		}
		string text = xmlNode.FirstChild.Name;
		if (text == "button")
		{
			fields.Add(new XfaButtonField(this.form, path, text));
		}
		else if (text == "text")
		{
			XfaTextField xfaTextField = new XfaTextField(this.form, path, text);
			fields.Add(xfaTextField);
			XmlNode xmlNode3 = this.FindChildByName(node, "speak");
			if (xmlNode3 != null)
			{
				// The inner text of the node's "speak" child is passed to the text field as its
				// template value.
				xfaTextField.SetTemplateValue(xmlNode3.InnerText);
			}
		}
		else if (text == "dateTimeEdit")
		{
			string text3 = "";
			XmlNode xmlNode6 = this.FindChildByName(xmlNode, "picture");
			if (xmlNode6 != null)
			{
				text3 = xmlNode6.InnerText;
			}
			fields.Add(new XfaDateTimeField(this.form, path, text, text3));
		}
		else if (text == "choiceList")
		{
			List<string> list = this.GetItems(node);
			List<XmlNode> list2 = this.FindChildrenByName(node, "event");
			string text2 = "";
			// The OuterXml of every "event" child is concatenated into one string for the choice
			// list.
			foreach (XmlNode xmlNode5 in list2)
			{
				text2 += xmlNode5.OuterXml;
			}
			bool multiSelect = false;
			XmlAttribute xmlAttribute = xmlNode.Attributes["match"];
			// Multi-select is turned on only when the traverse element's "match" attribute is
			// "dataRef", compared ignoring case.
			if (xmlAttribute != null && xmlAttribute.Value.Equals("dataRef", StringComparison.CurrentCultureIgnoreCase))
			{
				multiSelect = true;
			}
			XfaChoiceListField xfaChoiceListField = new XfaChoiceListField(this.form, path, text, list, multiSelect);
			xfaChoiceListField.SetEvents(text2);
			fields.Add(xfaChoiceListField);
		}
		else if (text == "checkButton")
		{
			List<string> list = this.GetItems(node);
			fields.Add(new XfaCheckButtonField(this.form, path, text, list));
		}
		else if (text == "signature")
		{
			fields.Add(new XfaSignatureField(this.form, path, text));
		}
		else if (text == "numericEdit")
		{
			string valueType = "float";
			string pattern = "";
			XmlNode picture = this.FindChildByName(node, "picture");
			if (picture != null)
			{
				pattern = picture.InnerText;
				// A picture pattern whose braces hold at least one character and no dot means an
				// integer: "num{zzz9}" gives integer, while "num{z9.99}" stays float.
				int num = pattern.IndexOf("{");
				int num2 = pattern.IndexOf("}");
				if (num >= 0 && num2 >= 0 && num2 - num > 1)
				{
					string format = pattern.Substring(num + 1, num2 - num - 1);
					if (format.IndexOf(".") < 0)
					{
						valueType = "integer";
					}
				}
			}
			// The name of the first child of the traverse's "ref" child, when present, overrides
			// the picture's result; only "integer" and "decimal" pick other classes, anything else
			// gives a float field.
			XmlNode valueNode = this.FindChildByName(xmlNode, "ref");
			if (valueNode != null && valueNode.FirstChild != null)
			{
				valueType = valueNode.FirstChild.Name;
			}
			if (valueType == "integer")
			{
				fields.Add(new XfaIntField(this.form, path, text));
			}
			else if (valueType == "decimal")
			{
				fields.Add(new XfaDoubleField(this.form, path, text));
			}
			else
			{
				fields.Add(new XfaFloatField(this.form, path, text));
			}
		}
		else if (text == "barcode")
		{
			XfaBarcodeField xfaBarcodeField = new XfaBarcodeField(this.form, path, text);
			fields.Add(xfaBarcodeField);
			XmlNode xmlNode7 = this.FindChildByName(node, "ref");
			if (xmlNode7 == null)
			{
				return;
			}
			XmlNode xmlNode8 = this.FindChildByName(xmlNode7, "picture");
			if (xmlNode8 == null)
			{
				return;
			}
			if (xmlNode8.Attributes["len"] != null)
			{
				// int.Parse throws on a non-numeric len, and an empty char or rev value throws
				// when its first character is read.
				xfaBarcodeField.Length = int.Parse(xmlNode8.Attributes["len"].Value);
			}
			if (xmlNode8.Attributes["char"] != null)
			{
				xfaBarcodeField.StartChar = xmlNode8.Attributes["char"].Value[0];
			}
			if (xmlNode8.Attributes["rev"] != null)
			{
				xfaBarcodeField.EndChar = xmlNode8.Attributes["rev"].Value[0];
			}
		}
		else if (text == "image")
		{
			fields.Add(new XfaImageField(this.form, path, text));
		}
		else
		{
			fields.Add(new XfaField(this.form, path, text));
		}
	}

	/// <summary>
	/// Nodes other than subform, field and exclGroup are passed through with the same parent path
	/// and counters, so fields under such wrappers are numbered as siblings of the wrapper's
	/// siblings.
	/// </summary>
	private void CollectFields(string parentPath, XmlNode node, ArrayList names, List<XfaField> fields, Hashtable counters)
	{
		if (node.Name != "subform" && node.Name != "field" && node.Name != "exclGroup")
		{
			foreach (XmlNode child in node)
			{
				this.CollectFields(parentPath, child, names, fields, counters);
			}
			return;
		}
		string text;
		if (node.Attributes["name"] != null)
		{
			text = node.Attributes["name"].Value;
		}
		else
		{
			// Unnamed containers use "#" plus the local name, so two unnamed subforms become
			// "#subform[0]" and "#subform[1]"; dots in names are escaped so SplitPath keeps them.
			text = "#" + node.LocalName;
		}
		text = text.Replace(".", EscapeChar + ".");
		int index = 0;
		if (counters.ContainsKey(text))
		{
			index = (int)counters[text];
		}
		// Counters are per name within one container, giving each occurrence its index in the
		// path.
		counters[text] = index + 1;
		string path = text + "[" + index + "]";
		if (parentPath != null && parentPath != "")
		{
			path = parentPath + "." + path;
		}
		// Fields are leaves: their path and field object are recorded and their children are not
		// searched.
		if (node.Name == "field")
		{
			names.Add(path);
			this.AddField(path, node, fields);
			return;
		}
		// Each subform or exclGroup starts fresh counters, so numbering restarts inside it.
		Hashtable childCounters = new Hashtable();
		foreach (XmlNode child in node)
		{
			this.CollectFields(path, child, names, fields, childCounters);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string[] GetTemplateFieldNames()
	{
		ArrayList arrayList = new ArrayList();
		List<XfaField> fields = new List<XfaField>();
		// Runs the same walk as GetFields but returns only the collected paths.
		this.CollectFields(null, this.TemplateElement(), arrayList, fields, new Hashtable());
		return (string[])arrayList.ToArray(typeof(string));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public List<XfaField> GetFields()
	{
		ArrayList array = new ArrayList();
		List<XfaField> list = new List<XfaField>();
		this.CollectFields(null, this.TemplateElement(), array, list, new Hashtable());
		return list;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public XmlNode DatasetsElement()
	{
		return this.document.SelectSingleNode("/xdp:xdp/xfa:datasets", this.namespaceManager);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public XmlDocument Document()
	{
		return this.document;
	}

	private bool IsEmptyValue(string value)
	{
		return value == "" || value == null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetFieldValue(string path)
	{
		XmlNode xmlNode = this.FindNode(path, true);
		if (xmlNode == null)
		{
			return null;
		}
		return xmlNode.InnerXml;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFieldValue(string path, string value)
	{
		XmlNode xmlNode = this.FindNode(path, false);
		if (xmlNode == null)
		{
			xmlNode = this.CreateNode(path);
		}
		if (xmlNode.ChildNodes.Count == 0)
		{
			xmlNode.InnerText = value;
			return;
		}
		XmlText xmlText = null;
		// With several text children, only the last one found is updated.
		foreach (XmlNode xmlNode2 in xmlNode.ChildNodes)
		{
			if (xmlNode2 is XmlText)
			{
				xmlText = (xmlNode2 as XmlText);
			}
		}
		// No text child and an empty or null value leaves the node unchanged.
		if (xmlText == null && !this.IsEmptyValue(value))
		{
			xmlText = xmlNode.OwnerDocument.CreateTextNode("");
			xmlNode.AppendChild(xmlText);
		}
		if (xmlText != null)
		{
			xmlText.Value = value;
		}
	}

	internal XmlNode GetNode(string path)
	{
		return this.FindNode(path, true);
	}

	/// <summary>
	/// Splits the same way as SplitPath, building each segment in a StringBuilder.
	/// </summary>
	private string[] SplitEscapedPath(string path)
	{
		ArrayList arrayList = new ArrayList();
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < path.Length; i++)
		{
			if (path[i] == EscapeChar && i + 1 < path.Length && path[i + 1] == '.')
			{
				stringBuilder.Append('.');
				i++;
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
	/// Strict lookup first, then CreateNode builds every missing segment.
	/// </summary>
	internal XmlNode GetOrCreateNode(string path)
	{
		XmlNode result = this.FindNode(path, false);
		if (result == null)
		{
			result = this.CreateNode(path);
		}
		return result;
	}
}
