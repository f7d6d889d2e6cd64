/*
 * Wraps an XFA form, held either as one PDF stream or as a PDF array of name and stream pairs, in
 * a single XmlDocument and keeps the PDF objects in step with edits. The constructor loads the
 * XML, concatenating array packets, and registers namespace prefixes. It then hooks the document's
 * change events to OnNodeChanged. That handler writes the affected packet or the whole document
 * back at once, or, while suspended, queues the change until Resume calls Flush. Dotted,
 * backslash-escaped paths are split by SplitFieldPath and resolved by FindNode or built by
 * CreateNode. CollectFields walks template, subform and field elements to produce indexed field
 * paths and the typed field objects chosen by AddField.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using LanvoDex.Exceptions;
using LanvoDex.Widget;

internal class XfaFormDom
{
	public const char EscapeChar = '\\';

	/// <summary>
	/// The resolved XFA entry: a PdfStream with the whole document, or a PdfArray whose names sit
	/// at even indices from 2 and whose streams follow each name.
	/// </summary>
	private PdfObject xfaObject;

	private XFAForm form;

	private XmlDocument document;

	private XmlNamespaceManager namespaceManager;

	/// <summary>
	/// While true, change events only record what changed; nothing is written until Resume.
	/// </summary>
	private bool suspended;

	private string[] packetNames;

	/// <summary>
	/// Maps packet index to the packet's root node; a repeated change to one packet overwrites its
	/// entry, so each packet is written once per flush.
	/// </summary>
	private Hashtable pendingPackets;

	private bool documentChanged;

	/// <summary>
	/// Reads the integer between the first '[' and the first ']', so "row[2]" gives 2; without
	/// brackets, or with non-numeric content, TryParse leaves the result 0.
	/// </summary>
	private static int GetIndex(string segment)
	{
		int result = 0;
		if (segment.IndexOf('[') != -1 && segment.IndexOf(']') != -1)
		{
			int start = segment.IndexOf('[') + 1;
			int.TryParse(segment.Substring(start, segment.IndexOf(']') - start), out result);
		}
		return result;
	}

	private static string StripIndex(string segment)
	{
		string result;
		if (segment.IndexOf('[') != -1)
		{
			result = segment.Remove(segment.IndexOf('['));
		}
		else
		{
			result = segment;
		}
		return result;
	}

	/// <summary>
	/// Returns the index-th child with the given local name, counting only same-named children;
	/// "item[1]" yields the second item child, or null if there are fewer.
	/// </summary>
	private static XmlNode FindChildAt(XmlNode parent, string segment)
	{
		int index = XfaFormDom.GetIndex(segment);
		string name = XfaFormDom.StripIndex(segment);
		int count = 0;
		XmlNode result = null;
		for (int i = 0; i < parent.ChildNodes.Count; i++)
		{
			// The post-increment runs only when the name matches, thanks to short-circuiting, so
			// count tracks occurrences of that name alone.
			if (parent.ChildNodes[i].LocalName == name && count++ == index)
			{
				result = parent.ChildNodes[i];
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Descends from the "_N/space_" child of TemplateRoot one path part at a time. With
	/// skipMissing false, any missing part returns null. With true, a missing middle part is
	/// skipped and the next part is searched under the same node: in "a.b.c" with b absent, c is
	/// looked for under a.
	/// </summary>
	private XmlNode FindNode(string path, bool skipMissing)
	{
		XmlNode node = null;
		if (this.TemplateRoot() != null)
		{
			node = this.TemplateRoot()["_N/space_"];
		}
		if (node == null)
		{
			return null;
		}
		string[] parts = XfaFormDom.SplitFieldPath(path);
		for (int i = 0; i < parts.Length; i++)
		{
			XmlNode child = XfaFormDom.FindChildAt(node, parts[i]);
			if (child == null)
			{
				if (!skipMissing)
				{
					return null;
				}
				// A missing last part falls through and sets node to null.
				if (i != parts.Length - 1)
				{
					continue;
				}
			}
			node = child;
		}
		return node;
	}

	/// <summary>
	/// Recurses upward until the root or an "instance_" element, prepending "/name" for each
	/// template_, subform_ or field_ element into the shared builder. A field "f" inside subform
	/// "s" gives "/s/f"; an element without name_ contributes "*" plus its local name.
	/// </summary>
	private string BuildNodePath(XmlNode node, StringBuilder path)
	{
		if (node.ParentNode == null || node.LocalName == "instance_")
		{
			return path.ToString();
		}
		if (node.Name == "template_" || node.Name == "subform_" || node.Name == "field_")
		{
			string name;
			if (node.Attributes["name_"] != null)
			{
				name = node.Attributes["name_"].Value;
			}
			else
			{
				name = "*" + node.LocalName;
			}
			// Each backslash in the name is doubled.
			name = name.Replace("\\", '\\' + "\\");
			path.Insert(0, string.Format("/{0}", name));
		}
		this.BuildNodePath(node.ParentNode, path);
		return path.ToString();
	}

	/// <summary>
	/// Splits on '.', treating "\." as a literal dot: "a\.b.c" gives ["a.b", "c"]. Empty parts from
	/// consecutive or leading dots are kept, a trailing empty part is dropped, and a backslash not
	/// followed by a dot is kept as is.
	/// </summary>
	internal static string[] SplitFieldPath(string path)
	{
		ArrayList parts = new ArrayList();
		int i = 0;
		string current = "";
		while (i < path.Length)
		{
			if (path[i] == '\\' && i + 1 < path.Length && path[i + 1] == '.')
			{
				current += ".";
				i += 2;
				continue;
			}
			if (path[i] == '.')
			{
				parts.Add(current);
				current = "";
			}
			else
			{
				current += path[i];
			}
			i++;
		}
		if (current != "")
		{
			parts.Add(current);
		}
		string[] result = new string[parts.Count];
		for (int j = 0; j < parts.Count; j++)
		{
			result[j] = (string)parts[j];
		}
		return result;
	}

	/// <summary>
	/// Drops every backslash, including both of a doubled pair, so "a\\b" becomes "ab".
	/// </summary>
	private string Unescape(string value)
	{
		string result = "";
		for (int i = 0; i < value.Length; i++)
		{
			char c = value[i];
			if (c == '\\')
			{
				continue;
			}
			result += c;
		}
		return result;
	}

	/// <summary>
	/// NodeInserted is detached while elements are built so that each append does not trigger its
	/// own write; it is reattached before returning.
	/// </summary>
	private XmlNode CreateNode(string path)
	{
		this.document.NodeInserted -= this.OnNodeChanged;
		XmlNode node = null;
		if (this.TemplateRoot() != null)
		{
			node = this.TemplateRoot()["xfa"];
		}
		// With no "xfa" child under TemplateRoot, or no TemplateRoot at all, a template_/subform_
		// pair is appended to the document element and creation starts from the new subform_.
		if (node == null)
		{
			XmlNode templateNode = this.document.CreateElement("", "template_", "http://www.xfa.org/schema/xfa-template/2.6/");
			XmlNode subformNode = this.document.CreateElement("", "subform_", "http://www.xfa.org/schema/xfa-template/2.6/");
			templateNode.AppendChild(subformNode);
			this.document.DocumentElement.AppendChild(templateNode);
			if (this.xfaObject is PdfArray)
			{
				((PdfArray)this.xfaObject).__n5feceb66ffc86f38d952786c(((PdfArray)this.xfaObject).Count() - 2, new PdfString(""));
				((PdfArray)this.xfaObject).__n5feceb66ffc86f38d952786c(((PdfArray)this.xfaObject).Count() - 2, new PdfStream());
			}
			node = subformNode;
		}
		bool matching = true;
		string[] parts = XfaFormDom.SplitFieldPath(path);
		for (int i = 0; i < parts.Length; i++)
		{
			string part = parts[i];
			// Parts beginning with "*" are passed over without creating anything.
			if (part.StartsWith("*"))
			{
				continue;
			}
			// Existing children are reused only until the first part has to be created; after that
			// every later part is created fresh.
			if (matching)
			{
				XmlNode existing = XfaFormDom.FindChildAt(node, part);
				if (existing != null)
				{
					node = existing;
					continue;
				}
			}
			// Appends enough same-named children for the requested index to exist. For "row[2]"
			// with one existing row, missing = 2 - 1 = 1, the loop runs twice, and LastChild is
			// the new row[2]; index 0 with no existing rows creates one.
			int missing = XfaFormDom.GetIndex(part);
			string name = XfaFormDom.StripIndex(part);
			name = this.Unescape(name);
			int count = node.SelectNodes(name).Count;
			missing -= count;
			while (missing-- >= 0)
			{
				XmlNode newChild = node.OwnerDocument.CreateElement(name);
				node.AppendChild(newChild);
			}
			node = node.LastChild;
			matching = false;
		}
		this.document.NodeInserted += this.OnNodeChanged;
		return node;
	}

	/// <summary>
	/// Length without trailing bytes below 32 (such as CR, LF or NUL); a buffer made only of such
	/// bytes gives 0.
	/// </summary>
	private int GetTrimmedLength(byte[] data)
	{
		int length = data.Length;
		int i = data.Length - 1;
		while (i >= 0 && (int)data[i] < 32)
		{
			length--;
			i--;
		}
		return length;
	}

	public XfaFormDom(PdfObject xfa, XFAForm form)
	{
		this.pendingPackets = new Hashtable();
		this.form = form;
		xfa = OperandResolver.afjq(xfa);
		this.xfaObject = xfa;
		this.document = new XmlDocument();
		// Resolvers are set to null on every document and reader so loading resolves no external
		// resources.
		this.document.XmlResolver = null;
		Hashtable namespaces = new Hashtable();
		if (xfa is PdfStream)
		{
			((PdfStream)xfa).skf();
			XmlTextReader reader = new XmlTextReader(((PdfStream)xfa).sjz());
			reader.XmlResolver = null;
			this.document.Load(reader);
		}
		else
		{
			if (!(xfa is PdfArray))
			{
				// Only a stream or an array is accepted.
				throw new PdfException("XDP isn't in the valid format.");
			}
			// Array form: the bytes of each stream entry, trimmed of trailing control bytes, are
			// appended into one buffer that is loaded as a whole, and non-stream entries are
			// skipped.
			MemoryStream memoryStream = new MemoryStream();
			PdfArray packets = (PdfArray)xfa;
			foreach (PdfObject packet in packets)
			{
				PdfObject resolved = OperandResolver.afjq(packet);
				if (!(resolved is PdfStream))
				{
					continue;
				}
				PdfStream stream = (PdfStream)resolved;
				stream.skf();
				byte[] buffer = stream.skb();
				int count = this.GetTrimmedLength(buffer);
				memoryStream.Write(stream.skb(), 0, count);
				using (MemoryStream packetStream = new MemoryStream(stream.skb(), 0, count))
				{
					try
					{
						// Each packet is also parsed alone to read its "xmlns_" attribute. The
						// template prefix is removed, the rest is split on '/', and the full value
						// is stored under the first segment. Parse failures are swallowed, so such
						// a packet still contributes to the combined buffer.
						XmlDocument packetDocument = new XmlDocument();
						packetDocument.XmlResolver = null;
						packetDocument.Load(packetStream);
						XmlAttribute namespaceAttribute = packetDocument.FirstChild.Attributes["xmlns_"];
						if (namespaceAttribute != null)
						{
							string text = namespaceAttribute.Value;
							text = text.Replace("http://www.xfa.org/schema/xfa-template/", "");
							if (text != "")
							{
								string[] array = text.Split('/');
								if (array.Length > 0)
								{
									namespaces[array[0]] = namespaceAttribute.Value;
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
			XmlTextReader reader = new XmlTextReader(memoryStream);
			reader.XmlResolver = null;
			this.document.Load(reader);
		}
		this.namespaceManager = new XmlNamespaceManager(this.document.NameTable);
		this.namespaceManager.AddNamespace("xdp", "http://ns.adobe.com/xdp/");
		this.namespaceManager.AddNamespace("template", "http://www.xfa.org/schema/xfa-template/");
		// A URI collected from the packets for template, datasets or config wins; otherwise fixed
		// defaults are registered.
		if (namespaces.ContainsKey("template"))
		{
			this.namespaceManager.AddNamespace("template", (string)namespaces["template"]);
		}
		else
		{
			this.namespaceManager.AddNamespace("template", "http://www.xfa.org/schema/xfa-template/2.6/");
		}
		if (namespaces.ContainsKey("datasets"))
		{
			this.namespaceManager.AddNamespace("datasets", (string)namespaces["datasets"]);
		}
		else
		{
			this.namespaceManager.AddNamespace("datasets", "http://www.xfa.org/schema/xfa-data/1.0/");
			this.namespaceManager.AddNamespace("config", "http://www.xfa.org/schema/xci/2.6/");
			this.namespaceManager.AddNamespace("form", "http://www.xfa.org/schema/xfa-form/2.6/");
			this.namespaceManager.AddNamespace("localeSet", "http://www.xfa.org/schema/xfa-locale-set/2.6/");
		}
		if (namespaces.ContainsKey("config"))
		{
			this.namespaceManager.AddNamespace("config", (string)namespaces["config"]);
		}
		else
		{
			this.namespaceManager.AddNamespace("config", "http://www.xfa.org/schema/xci/2.6/");
		}
		// Handlers are attached only after loading, so building the initial document writes
		// nothing back.
		this.document.NodeChanged += this.OnNodeChanged;
		this.document.NodeInserted += this.OnNodeChanged;
		this.document.NodeRemoved += this.OnNodeChanged;
	}

	internal bool IsSuspended()
	{
		return this.suspended;
	}

	/// <summary>
	/// Walks from the node to the root, stepping from attributes to their owner element. Each
	/// ancestor's name, with or without a prefix, is compared to the packet names. Later, outer
	/// matches overwrite earlier ones, so the outermost match wins and is returned through node;
	/// with no match it returns -1 and sets node to null.
	/// </summary>
	private int FindPacketIndex(ref XmlNode node, string[] names)
	{
		int result = -1;
		XmlNode match = null;
		while (node != null)
		{
			for (int i = 0; i < names.Length; i++)
			{
				if (node.Name == names[i])
				{
					result = i;
					match = node;
				}
				else if (node.Name.IndexOf(':') != -1 && node.Name.Remove(0, node.Name.IndexOf(':') + 1) == names[i])
				{
					result = i;
					match = node;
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
		node = match;
		return result;
	}

	private string[] GetPacketNames()
	{
		// Built once and cached. An array of 10 entries gives (10 - 4) / 2 = 3 names, read from
		// indices 2, 4 and 6; the first and last pairs are excluded.
		if (this.packetNames == null)
		{
			this.packetNames = new string[(((PdfArray)this.xfaObject).Count() - 4) / 2];
			for (int i = 2; i < ((PdfArray)this.xfaObject).Count() - 2; i += 2)
			{
				this.packetNames[(i - 2) / 2] = ((PdfString)((PdfArray)this.xfaObject).aluf(i)).mhs();
			}
		}
		return this.packetNames;
	}

	private void SaveDocument()
	{
		MemoryStream memoryStream = new MemoryStream();
		this.document.Save(memoryStream);
		byte[] data = memoryStream.ToArray();
		((PdfStream)OperandResolver.afjq(this.xfaObject)).skc(data);
	}

	private void WritePacket(int index, XmlNode packet)
	{
		// Packet i's stream is taken from array index (i + 1) * 2 + 1, right after its name at 2i
		// + 2: packet 0 uses index 3.
		byte[] bytes = Encoding.UTF8.GetBytes(packet.OuterXml);
		((PdfStream)OperandResolver.afjq(((PdfArray)this.xfaObject).aluf((index + 1) * 2 + 1))).skc(bytes);
	}

	private void FlushPackets()
	{
		if (this.pendingPackets.Keys.Count == 0)
		{
			return;
		}
		foreach (int index in this.pendingPackets.Keys)
		{
			XmlNode packet = (XmlNode)this.pendingPackets[index];
			this.WritePacket(index, packet);
		}
		this.ClearChanges();
	}

	private bool HasChanges()
	{
		return this.documentChanged || this.pendingPackets.Keys.Count > 0;
	}

	private void ClearChanges()
	{
		this.documentChanged = false;
		this.pendingPackets.Clear();
	}

	internal void Suspend()
	{
		this.suspended = true;
	}

	/// <summary>
	/// Clears the flag first so that Flush writes everything queued while suspended.
	/// </summary>
	internal void Resume()
	{
		this.suspended = false;
		this.Flush();
	}

	private void Flush()
	{
		if (!this.HasChanges())
		{
			return;
		}
		if (!(this.xfaObject is PdfArray))
		{
			this.SaveDocument();
		}
		else
		{
			this.FlushPackets();
		}
		this.ClearChanges();
	}

	/// <summary>
	/// Handles inserts, removals and value changes. For the array form, changes outside any named
	/// packet are ignored; otherwise the enclosing packet is written now or queued. For the stream
	/// form, the whole document is saved now or marked changed.
	/// </summary>
	private void OnNodeChanged(object sender, XmlNodeChangedEventArgs e)
	{
		if (this.xfaObject is PdfArray)
		{
			XmlNode node = e.Node;
			int index = this.FindPacketIndex(ref node, this.GetPacketNames());
			if (index == -1)
			{
				return;
			}
			if (!this.IsSuspended())
			{
				this.WritePacket(index, node);
				return;
			}
			this.pendingPackets[index] = node;
			this.documentChanged = true;
		}
		else
		{
			if (!this.IsSuspended())
			{
				this.SaveDocument();
				return;
			}
			this.documentChanged = true;
		}
	}

	public XmlNode DataRoot()
	{
		return this.document.SelectSingleNode("/", this.namespaceManager);
	}

	/// <summary>
	/// Tries the prefixed xdp element, then an unprefixed xdp element, then any document element,
	/// and finally the document node itself.
	/// </summary>
	public XmlNode FormDataRoot()
	{
		XmlNode node = this.document.SelectSingleNode("/xdp:xdp", this.namespaceManager);
		if (node == null)
		{
			node = this.document.SelectSingleNode("/xdp", this.namespaceManager);
		}
		if (node == null)
		{
			node = this.document.SelectSingleNode("/*", this.namespaceManager);
		}
		if (node == null)
		{
			node = this.document.SelectSingleNode("/", this.namespaceManager);
		}
		return node;
	}

	public string[] AllNodePaths()
	{
		XmlNodeList nodes = this.document.SelectNodes(".", this.namespaceManager);
		if (nodes.Count == 0)
		{
			nodes = this.document.SelectNodes("./", this.namespaceManager);
		}
		if (nodes.Count == 0)
		{
			nodes = this.document.SelectNodes("/", this.namespaceManager);
		}
		// Paths keep first-seen order, duplicates are dropped, and the builder is cleared after
		// each node because BuildNodePath appends into it.
		ArrayList paths = new ArrayList();
		Hashtable seen = new Hashtable();
		StringBuilder stringBuilder = new StringBuilder();
		foreach (XmlNode node in nodes)
		{
			string path = this.BuildNodePath(node, stringBuilder);
			if (!seen.Contains(path))
			{
				paths.Add(path);
				seen.Add(path, true);
			}
			stringBuilder.Remove(0, stringBuilder.Length);
		}
		return (string[])paths.ToArray(typeof(string));
	}

	/// <summary>
	/// Compares the qualified Name, so a prefixed child does not match an unprefixed name; a null
	/// parent gives null.
	/// </summary>
	private XmlNode FindChild(XmlNode parent, string name)
	{
		XmlNode result = null;
		if (parent != null)
		{
			foreach (XmlNode child in parent.ChildNodes)
			{
				if (child.Name == name)
				{
					result = child;
					break;
				}
			}
		}
		return result;
	}

	private List<XmlNode> FindChildren(XmlNode parent, string name)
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

	/// <summary>
	/// Returns the text of each child of the field's items_ element, or an empty list when there is
	/// none.
	/// </summary>
	private List<string> GetItems(XmlNode fieldNode)
	{
		List<string> list = new List<string>();
		XmlNode itemsNode = this.FindChild(fieldNode, "items_");
		if (itemsNode == null)
		{
			return list;
		}
		foreach (XmlNode item in itemsNode.ChildNodes)
		{
			list.Add(item.InnerText);
		}
		return list;
	}

	/// <summary>
	/// A field without ui_ becomes a text field of type "text_". Otherwise the ui_ element's first
	/// child name selects the class through a static dictionary built on first use, and any
	/// unlisted name becomes a plain XfaField.
	/// </summary>
	private void AddField(string path, XmlNode fieldNode, List<XfaField> fields)
	{
		XmlNode ui = this.FindChild(fieldNode, "ui_");
		if (ui == null)
		{
			fields.Add(new XfaTextField(this.form, path, "text_"));
			return;
		}
		string typeName = ui.FirstChild.Name;
		if (typeName != null)
		{
			if (OperatorTable.aqup == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
				dictionary.Add("Codabar", 0);
				dictionary.Add("Code 128", 1);
				dictionary.Add("Code 39", 2);
				dictionary.Add("2/5 Interleaved", 3);
				dictionary.Add("7-Bit", 4);
				dictionary.Add("Filler Bars", 5);
				dictionary.Add("OneCode", 6);
				dictionary.Add("PostNet", 7);
				dictionary.Add("UPCA", 8);
				OperatorTable.aqup = dictionary;
			}
			int kind;
			if (OperatorTable.aqup.TryGetValue(typeName, out kind))
			{
				switch (kind)
				{
				case 0:
					fields.Add(new XfaButtonField(this.form, path, typeName));
					return;
				case 1:
				{
					XfaTextField textField = new XfaTextField(this.form, path, typeName);
					fields.Add(textField);
					XmlNode toolTip = this.FindChild(fieldNode, "toolTip_");
					if (toolTip != null)
					{
						textField.cdg(toolTip.InnerText);
					}
					return;
				}
				case 2:
				{
					string value = "";
					XmlNode valueNode = this.FindChild(ui, "value_");
					if (valueNode != null)
					{
						value = valueNode.InnerText;
					}
					fields.Add(new XfaDateTimeField(this.form, path, typeName, value));
					return;
				}
				case 3:
				{
					// choiceValue_ elements are passed as their concatenated OuterXml; multiSelect
					// is set when open_ equals "multiSelect_", ignoring case.
					List<string> items = this.GetItems(fieldNode);
					List<XmlNode> choiceValues = this.FindChildren(fieldNode, "choiceValue_");
					string valuesXml = "";
					foreach (XmlNode choiceValue in choiceValues)
					{
						valuesXml += choiceValue.OuterXml;
					}
					bool multiSelect = false;
					XmlAttribute openAttribute = ui.Attributes["open_"];
					if (openAttribute != null && openAttribute.Value.Equals("multiSelect_", StringComparison.CurrentCultureIgnoreCase))
					{
						multiSelect = true;
					}
					XfaChoiceListField choiceListField = new XfaChoiceListField(this.form, path, typeName, items, multiSelect);
					choiceListField.cdw(valuesXml);
					fields.Add(choiceListField);
					return;
				}
				case 4:
				{
					List<string> items = this.GetItems(fieldNode);
					fields.Add(new XfaCheckButtonField(this.form, path, typeName, items));
					return;
				}
				case 5:
					fields.Add(new XfaSignatureField(this.form, path, typeName));
					return;
				case 6:
				{
					// Defaults to float_. A border_ text like "?999]" has no '.' between '?' and
					// ']', so it gives integer_, while "?9.99]" stays float_. The first child of
					// ui's value_ element then overrides either result.
					string numberType = "float_";
					string picture = "";
					XmlNode pictureNode = this.FindChild(fieldNode, "border_");
					if (pictureNode != null)
					{
						picture = pictureNode.InnerText;
						int start = picture.IndexOf("?");
						int end = picture.IndexOf("]");
						if (start >= 0 && end >= 0 && end - start > 1)
						{
							string pattern = picture.Substring(start + 1, end - start - 1);
							if (pattern.IndexOf(".") < 0)
							{
								numberType = "integer_";
							}
						}
					}
					XmlNode valueNode = this.FindChild(ui, "value_");
					if (valueNode != null && valueNode.FirstChild != null)
					{
						numberType = valueNode.FirstChild.Name;
					}
					if (numberType == "integer_")
					{
						fields.Add(new XfaIntField(this.form, path, typeName));
					}
					else if (numberType == "decimal_")
					{
						fields.Add(new XfaDoubleField(this.form, path, typeName));
					}
					else
					{
						fields.Add(new XfaFloatField(this.form, path, typeName));
					}
					return;
				}
				case 7:
				{
					XfaBarcodeField barcodeField = new XfaBarcodeField(this.form, path, typeName);
					fields.Add(barcodeField);
					XmlNode uiNode = this.FindChild(fieldNode, "ui_");
					if (uiNode == null)
					{
						return;
					}
					XmlNode barcodeNode = this.FindChild(uiNode, "barcode_");
					if (barcodeNode == null)
					{
						return;
					}
					if (barcodeNode.Attributes["length_"] != null)
					{
						// int.Parse throws on a non-numeric length_; the start and end characters
						// take the first character of their attributes.
						barcodeField.Length = int.Parse(barcodeNode.Attributes["length_"].Value);
					}
					if (barcodeNode.Attributes["startChar_"] != null)
					{
						barcodeField.StartChar = barcodeNode.Attributes["startChar_"].Value[0];
					}
					if (barcodeNode.Attributes["endChar_"] != null)
					{
						barcodeField.EndChar = barcodeNode.Attributes["endChar_"].Value[0];
					}
					return;
				}
				case 8:
					fields.Add(new XfaImageField(this.form, path, typeName));
					return;
				}
			}
		}
		fields.Add(new XfaField(this.form, path, typeName));
	}

	/// <summary>
	/// Elements other than template_, subform_ and field_ are passed through, keeping the same
	/// parent path and counter table, so same-named items under different wrappers share numbering.
	/// Two fields named "a" under one subform become "a[0]" and "a[1]", joined to the parent with a
	/// backslash, as in "s[0]\a[1]". A field ends the descent; a container starts a fresh counter
	/// table for its children.
	/// </summary>
	private void CollectFields(string parentPath, XmlNode node, ArrayList names, List<XfaField> fields, Hashtable nameCounts)
	{
		if (node.Name != "template_" && node.Name != "subform_" && node.Name != "field_")
		{
			foreach (XmlNode child in node)
			{
				this.CollectFields(parentPath, child, names, fields, nameCounts);
			}
			return;
		}
		string name;
		if (node.Attributes["name_"] != null)
		{
			name = node.Attributes["name_"].Value;
		}
		else
		{
			name = "/" + node.LocalName;
		}
		name = name.Replace("\\", '\\' + "\\");
		int index = 0;
		if (nameCounts.ContainsKey(name))
		{
			index = (int)nameCounts[name];
		}
		nameCounts[name] = index + 1;
		string path = string.Concat(new object[]
		{
			name,
			"[",
			index,
			"]"
		});
		if (parentPath != null && parentPath != "")
		{
			path = parentPath + "\\" + path;
		}
		if (node.Name == "field_")
		{
			names.Add(path);
			this.AddField(path, node, fields);
			return;
		}
		Hashtable childCounts = new Hashtable();
		foreach (XmlNode child in node)
		{
			this.CollectFields(path, child, names, fields, childCounts);
		}
	}

	/// <summary>
	/// Both public lists come from a full walk of the form; each call rebuilds every field object.
	/// </summary>
	public string[] FieldNames()
	{
		ArrayList names = new ArrayList();
		List<XfaField> fields = new List<XfaField>();
		this.CollectFields(null, this.FormDataRoot(), names, fields, new Hashtable());
		return (string[])names.ToArray(typeof(string));
	}

	public List<XfaField> Fields()
	{
		ArrayList names = new ArrayList();
		List<XfaField> fields = new List<XfaField>();
		this.CollectFields(null, this.FormDataRoot(), names, fields, new Hashtable());
		return fields;
	}

	public XmlNode TemplateRoot()
	{
		// The XPath is evaluated from the document node, so only a top-level element literally
		// named datasets matches.
		return this.document.SelectSingleNode("datasets", this.namespaceManager);
	}

	public XmlDocument Document()
	{
		return this.document;
	}

	private bool IsEmpty(string value)
	{
		return string.IsNullOrEmpty(value);
	}

	/// <summary>
	/// Uses the lenient lookup; returns null when nothing matches.
	/// </summary>
	public string GetNodeXml(string path)
	{
		XmlNode xmlNode = this.FindNode(path, true);
		if (xmlNode == null)
		{
			return null;
		}
		return xmlNode.InnerXml;
	}

	/// <summary>
	/// Uses the strict lookup and creates the path when it is missing. An element without children
	/// gets the value as InnerText. Otherwise its last text child is updated, or a new one is
	/// appended when the value is non-empty. A null or empty value with no text child leaves the
	/// element unchanged. Every edit reaches OnNodeChanged.
	/// </summary>
	public void SetValue(string path, string value)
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
		foreach (XmlNode child in xmlNode.ChildNodes)
		{
			if (child is XmlText)
			{
				xmlText = (XmlText)child;
			}
		}
		if (xmlText == null && !this.IsEmpty(value))
		{
			xmlText = xmlNode.OwnerDocument.CreateTextNode("");
			xmlNode.AppendChild(xmlText);
		}
		if (xmlText != null)
		{
			xmlText.Value = value;
		}
	}

	internal XmlNode LookupNode(string path)
	{
		return this.FindNode(path, true);
	}

	internal XmlNode GetOrCreateNode(string path)
	{
		XmlNode xmlNode = this.FindNode(path, false);
		if (xmlNode == null)
		{
			return this.CreateNode(path);
		}
		return xmlNode;
	}
}
