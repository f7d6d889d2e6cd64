using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using LanvoDex.Exceptions;
using LanvoDex.Widget;

/// <summary>
/// Class used to manipulate the XFA XML model directly.
/// </summary>
internal class XfaXmlForm
{
	#region ---------- STATIC MEMBER ----------
	/// <summary>
	/// Escape sequence character (backslash character).
	/// </summary>
	public const char EscapeChar = '\\';

	/// <summary>
	/// Get index of specified node.
	/// </summary>
	/// <param name="node">Node for which will get the index.</param>
	/// <returns>Index of specified node.</returns>
	private static int GetNodeIndex(string node)
	{
		int index = 0;
		if (node.IndexOf('[') != -1 && node.IndexOf(']') != -1)
		{
			int closeBracketIndex = node.IndexOf('[') + 1;
			int.TryParse(node.Substring(closeBracketIndex, node.IndexOf(']') - closeBracketIndex), out index);
		}
		return index;
	}

	/// <summary>
	/// Get node name without index.
	/// </summary>
	/// <param name="node">Node for which will get name.</param>
	/// <returns>Node name without index.</returns>
	private static string GetNodeName(string node)
	{
		string nodeName;
		if (node.IndexOf('[') != -1)
			nodeName = node.Remove(node.IndexOf('['));
		else
			nodeName = node;
		return nodeName;
	}

	/// <summary>
	/// Find specified node in list of child nodes.
	/// </summary>
	/// <param name="parentNode">Node whose children are searched.</param>
	/// <param name="node">Name of node to be found, with optional index.</param>
	/// <returns>Found node, or null.</returns>
	private static XmlNode FindNode(XmlNode parentNode, string node)
	{
		int nodeOrder = GetNodeIndex(node);
		string nodeName = GetNodeName(node);

		for (int i = 0, j = 0; j < parentNode.ChildNodes.Count; j++ )
		{
			if (parentNode.ChildNodes[j].LocalName != nodeName)
				continue;

			if(i++ != nodeOrder)
				continue;

			return parentNode.ChildNodes[j];
		}

		return null;
	}

	/// <summary>
	/// Split path to its items, honouring escaped dots.
	/// </summary>
	/// <param name="path">Path to be split.</param>
	/// <returns>Items of path.</returns>
	internal static string[] SplitPath(string path)
	{
		ArrayList items = new ArrayList();
		string item = "";
		int i = 0;
		while (i < path.Length)
		{
			if (path[i] == EscapeChar && i + 1 < path.Length && path[i + 1] == '.')
			{
				item += LanvoDex.Actions.PdfNamedAction.b("", 19);
				i += 2;
				continue;
			}

			if (path[i] == '.')
			{
				items.Add(item);
				item = "";
			}
			else
				item += path[i];

			i++;
		}

		if (item != "")
			items.Add(item);

		return (string[])items.ToArray(typeof(string));
	}
	#endregion // ---------- STATIC MEMBER ----------

	#region ---------- INSTANCE FIELDS ----------
	/// <summary>
	/// Abstract file with data.
	/// </summary>
	private PdfObject m_Form;

	/// <summary>
	/// XFA form the fields belong to.
	/// </summary>
	private XFAForm m_XfaForm;

	/// <summary>
	/// Data document.
	/// </summary>
	private XmlDocument m_Doc;

	/// <summary>
	/// Namespace manager of data document.
	/// </summary>
	private System.Xml.XmlNamespaceManager m_Mngr;

	/// <summary>
	/// Show whether is modified data of document.
	/// </summary>
	private bool m_isModified;

	/// <summary>
	/// Names of the packets in XFA document.
	/// </summary>
	private string[] m_Namespaces;

	/// <summary>
	/// Modified nodes by index of packet.
	/// </summary>
	private Hashtable m_modifUnits;

	/// <summary>
	/// Show whether a modification is pending.
	/// </summary>
	private bool isUnitModif;
	#endregion // ---------- INSTANCE FIELDS ----------


	/// <summary>
	/// Initialize new instance of XfaXmlForm class.
	/// </summary>
	/// <param name="form">Abstract file with data.</param>
	/// <param name="xfaForm">XFA form.</param>
	public XfaXmlForm(PdfObject form, XFAForm xfaForm)
	{
		m_modifUnits = new Hashtable();

		m_XfaForm = xfaForm;
		form = PdfReferenceResolver.Resolve(form);
		m_Form = form;

		m_Doc = new XmlDocument();
		m_Doc.XmlResolver = null;

		//read namespaces
		Hashtable namespaces = new Hashtable();
		if (form is MetadataStream)
		{
			(form as MetadataStream).Decompress();
			XmlTextReader reader = new XmlTextReader((form as MetadataStream).InternalStream);
			reader.XmlResolver = null;
			m_Doc.Load(reader);
		}
		else if (form is PdfArray)
		{
			MemoryStream mem = new MemoryStream();
			PdfArray arr = form as PdfArray;
			foreach (PdfObject item in arr)
			{
				if (!(PdfReferenceResolver.Resolve(item) is MetadataStream))
					continue;

				MetadataStream streamObj = PdfReferenceResolver.Resolve(item) as MetadataStream;
				streamObj.Decompress();
				byte[] data = streamObj.Data;
				int k = Normalize(data);
				mem.Write(streamObj.Data, 0, k);
				using (MemoryStream part = new MemoryStream(streamObj.Data, 0, k))
				{
					try
					{
						//read document
						XmlDocument doc = new XmlDocument();
						doc.XmlResolver = null;
						doc.Load(part);

						XmlAttribute attr = doc.FirstChild.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 5)];
						if (attr != null)
						{
							string value = attr.Value;
							value = value.Replace(LanvoDex.Actions.PdfNamedAction.b("", 5), "");
							if (value != "")
							{
								string[] paths = value.Split('/');
								if (paths.Length > 0)
									namespaces[paths[0]] = attr.Value;
							}
						}
					}
					catch (Exception) { }
				}
			}

			mem.Seek(0L, SeekOrigin.Begin);
			XmlTextReader reader = new XmlTextReader(mem);
			reader.XmlResolver = null;
			m_Doc.Load(reader);
		}
		else
			throw new PdfException(LanvoDex.Actions.PdfNamedAction.b("", 5));

		//create namespace manager with all namespaces in document
		m_Mngr = new System.Xml.XmlNamespaceManager(m_Doc.NameTable);

		m_Mngr.AddNamespace(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5));
		m_Mngr.AddNamespace(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5));

		if (namespaces.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
			m_Mngr.AddNamespace(LanvoDex.Actions.PdfNamedAction.b("", 5), (string)namespaces[LanvoDex.Actions.PdfNamedAction.b("", 5)]);
		else
			m_Mngr.AddNamespace(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5));

		if (namespaces.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
			m_Mngr.AddNamespace(LanvoDex.Actions.PdfNamedAction.b("", 5), (string)namespaces[LanvoDex.Actions.PdfNamedAction.b("", 5)]);
		else
		{
			m_Mngr.AddNamespace(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5));
			m_Mngr.AddNamespace(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5));
			m_Mngr.AddNamespace(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5));
			m_Mngr.AddNamespace(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5));
		}

		if (namespaces.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
			m_Mngr.AddNamespace(LanvoDex.Actions.PdfNamedAction.b("", 5), (string)namespaces[LanvoDex.Actions.PdfNamedAction.b("", 5)]);
		else
			m_Mngr.AddNamespace(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5));

		m_Doc.NodeChanged += new XmlNodeChangedEventHandler(SetModif);
		m_Doc.NodeInserted += new XmlNodeChangedEventHandler(SetModif);
		m_Doc.NodeRemoved += new XmlNodeChangedEventHandler(SetModif);
	}

	/// <summary>
	/// Normalize size of data.
	/// </summary>
	/// <param name="data">Data which will be normalized.</param>
	/// <returns>Length of normalized data.</returns>
	private int Normalize(byte[] data)
	{
		int length = data.Length;
		for (int i = data.Length - 1; i >= 0; i--)
		{
			if (data[i] >= 0x20)
				break;

			length--;
		}

		return length;
	}

	#region -------------- NEW METHODS, PROPERTIES --------------
	/// <summary>
	/// Get whether is modified data of document.
	/// </summary>
	internal bool IsDirty
	{
		get
		{
			return m_isModified;
		}
	}

	/// <summary>
	/// Find the outermost ancestor of the node whose name is one of the packet names.
	/// </summary>
	/// <param name="unit">Changed node; receives the matched ancestor.</param>
	/// <param name="path">Packet names.</param>
	/// <returns>Index of matched packet name, or -1.</returns>
	private int GetIndex(ref XmlNode unit, string[] path)
	{
		int index = -1;
		XmlNode parent = null;
		while (unit != null)
		{
			for (int i = 0; i < path.Length; i++)
			{
				if (unit.Name == path[i]
					|| (unit.Name.IndexOf(':') != -1 && unit.Name.Remove(0, unit.Name.IndexOf(':') + 1) == path[i]))
				{
					index = i;
					parent = unit;
				}
			}

			if (unit is System.Xml.XmlAttribute)
				unit = (unit as System.Xml.XmlAttribute).OwnerElement;
			else
				unit = unit.ParentNode;
		}

		unit = parent;
		return index;
	}

	private string[] Path
	{
		get
		{
			if (m_Namespaces != null)
				return m_Namespaces;

			PdfArray arr = m_Form as PdfArray;
			m_Namespaces = new string[(arr.Count - 4) / 2];
			int index = 2;
			while (index < arr.Count - 2)
			{
				m_Namespaces[(index - 2) / 2] = (arr[index] as PdfString).Value;
				index += 2;
			}
			return m_Namespaces;
		}
	}

	/// <summary>
	/// Write whole data document back to form.
	/// </summary>
	private void UpdateSchema()
	{
		MemoryStream temp = new MemoryStream();
		m_Doc.Save(temp);
		byte[] bytes = temp.ToArray();
		(PdfReferenceResolver.Resolve(m_Form) as MetadataStream).SetData(bytes);
	}

	/// <summary>
	/// Update dom in form.
	/// </summary>
	/// <param name="i">Index of node in form.</param>
	/// <param name="node">Node whose content is written to the form.</param>
	private void UpdateSchemaNode(int i, XmlNode node)
	{
		PdfArray arr = m_Form as PdfArray;
		(PdfReferenceResolver.Resolve(arr[(i + 1) * 2 + 1]) as MetadataStream).SetData(Encoding.UTF8.GetBytes(node.OuterXml));
	}

	/// <summary>
	/// Synchronize all changes in document with changes in form.
	/// </summary>
	private void Synchronize()
	{
		if (m_modifUnits.Keys.Count == 0)
			return;

		foreach (int i in m_modifUnits.Keys)
		{
			XmlNode node = (XmlNode)m_modifUnits[i];
			UpdateSchemaNode(i, node);
		}

		ClearModifiedUnits();
	}

	/// <summary>
	/// Check whether value of specified node is empty.
	/// </summary>
	/// <param name="data">Value of node.</param>
	/// <returns>True if value of node is empty, false otherwise.</returns>
	private bool IsNullOrEmptyData(string data)
	{
		switch (data)
		{
			case null:
			case "":
				return true;
		}
		return false;
	}

	private bool IsModifUnitsExists
	{
		get
		{
			return isUnitModif || m_modifUnits.Keys.Count > 0;
		}
	}

	/// <summary>
	/// Forget all pending modifications.
	/// </summary>
	private void ClearModifiedUnits()
	{
		isUnitModif = false;
		m_modifUnits.Clear();
	}

	/// <summary>
	/// Set to true variables which controll update between 
	/// form and data document.
	/// </summary>
	internal void MarkDirty()
	{
		m_isModified = true;
	}

	/// <summary>
	/// Set to false variables which controll update between 
	/// form and data document.
	/// </summary>
	internal void Flush()
	{
		m_isModified = false;
		RefreshArrayDOM();
	}

	/// <summary>
	/// Refresh form and data document.
	/// </summary>
	private void RefreshArrayDOM()
	{
		if (!IsModifUnitsExists)
			return;

		if (m_Form is PdfArray)
			Synchronize();
		else
			UpdateSchema();

		ClearModifiedUnits();
	}

	/// <summary>
	/// Handle change of data document.
	/// </summary>
	private void SetModif(object sender, XmlNodeChangedEventArgs e)
	{
		if (m_Form is PdfArray)
		{
			XmlNode unit = e.Node;
			int index = GetIndex(ref unit, Path);
			if (index == -1)
				return;

			if (!IsDirty)
			{
				UpdateSchemaNode(index, unit);
				return;
			}

			m_modifUnits[index] = unit;
			isUnitModif = true;
			return;
		}

		if (!IsDirty)
		{
			UpdateSchema();
			return;
		}

		isUnitModif = true;
	}

	/// <summary>
	/// Root element of data document.
	/// </summary>
	public XmlNode RootElement
	{
		get
		{
			return m_Doc.SelectSingleNode(LanvoDex.Actions.PdfNamedAction.b("", 12), m_Mngr);
		}
	}

	/// <summary>
	/// Node where parsing of fields starts.
	/// </summary>
	public XmlNode DataNode
	{
		get
		{
			XmlNode node = m_Doc.SelectSingleNode(LanvoDex.Actions.PdfNamedAction.b("", 3), m_Mngr);

			if (node == null)
				node = m_Doc.SelectSingleNode(LanvoDex.Actions.PdfNamedAction.b("", 3), m_Mngr);

			if (node == null)
				node = m_Doc.SelectSingleNode(LanvoDex.Actions.PdfNamedAction.b("", 3), m_Mngr);

			if (node == null)
				node = m_Doc.SelectSingleNode(LanvoDex.Actions.PdfNamedAction.b("", 3), m_Mngr);

			return node;
		}
	}

	/// <summary>
	/// Paths of all distinct nodes.
	/// </summary>
	public string[] GetUniqueNodePaths
	{
		get
		{
			XmlNodeList nodes = m_Doc.SelectNodes(LanvoDex.Actions.PdfNamedAction.b("", 15), m_Mngr);

			if (nodes.Count == 0)
				nodes = m_Doc.SelectNodes(LanvoDex.Actions.PdfNamedAction.b("", 15), m_Mngr);

			if (nodes.Count == 0)
				nodes = m_Doc.SelectNodes(LanvoDex.Actions.PdfNamedAction.b("", 15), m_Mngr);

			ArrayList names = new ArrayList();
			Hashtable count = new Hashtable();
			StringBuilder xPath = new StringBuilder();

			foreach (XmlNode node in nodes)
			{
				string name = CreateXPath(node, xPath);
				if (!count.Contains(name))
				{
					names.Add(name);
					count.Add(name, true);
				}

				xPath.Remove(0, xPath.Length);
			}

			return (string[])names.ToArray(typeof(string));
		}
	}

	/// <summary>
	/// Build path of node from its ancestors.
	/// </summary>
	/// <param name="node">Node for which the path is built.</param>
	/// <param name="xPath">Builder which receives the path.</param>
	/// <returns>Path of node.</returns>
	private string CreateXPath(XmlNode node, StringBuilder xPath)
	{
		if (node.ParentNode == null)
			return xPath.ToString();

		if (node.LocalName == LanvoDex.Actions.PdfNamedAction.b("", 9))
			return xPath.ToString();

		if (node.Name == LanvoDex.Actions.PdfNamedAction.b("", 9)
			|| node.Name == LanvoDex.Actions.PdfNamedAction.b("", 9)
			|| node.Name == LanvoDex.Actions.PdfNamedAction.b("", 9))
		{
			string name;
			if (node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 9)] != null)
				name = node.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 9)].Value;
			else
				name = LanvoDex.Actions.PdfNamedAction.b("", 9) + node.LocalName;

			name = name.Replace(LanvoDex.Actions.PdfNamedAction.b("", 9), EscapeChar + LanvoDex.Actions.PdfNamedAction.b("", 9));

			if (node.LocalName != LanvoDex.Actions.PdfNamedAction.b("", 9))
				xPath.Insert(0, string.Format(LanvoDex.Actions.PdfNamedAction.b("", 9), name));
			else
				xPath.Insert(0, string.Format(LanvoDex.Actions.PdfNamedAction.b("", 9), name));
		}

		CreateXPath(node.ParentNode, xPath);
		return xPath.ToString();
	}

	/// <summary>
	/// Find first child node with specified name.
	/// </summary>
	/// <param name="parentNode">Start node for search.</param>
	/// <param name="name">Name node for search.</param>
	/// <returns>Found node with specified name.</returns>
	private XmlNode FindNodeInBFS(XmlNode parentNode, string name)
	{
		XmlNode matchedNode = null;
		if (parentNode == null)
			return matchedNode;

		foreach (XmlNode node in parentNode.ChildNodes)
		{
			if (node.Name != name)
				continue;

			matchedNode = node;
			break;
		}

		return matchedNode;
	}

	/// <summary>
	/// Find all child nodes with specified name.
	/// </summary>
	/// <param name="parentNode">Start node for search.</param>
	/// <param name="name">Name node for search.</param>
	/// <returns>Found nodes with specified name.</returns>
	private List<XmlNode> FindNodesInBFS(XmlNode parentNode, string name)
	{
		List<XmlNode> nodes = new List<XmlNode>();
		if (parentNode == null)
			return nodes;

		foreach (XmlNode node in parentNode.ChildNodes)
		{
			if (node.Name != name)
				continue;

			nodes.Add(node);
		}

		return nodes;
	}

	/// <summary>
	/// Get values of items of a field.
	/// </summary>
	/// <param name="parentNode">Field node.</param>
	/// <returns>Texts of items.</returns>
	private List<string> GetCheckValues(XmlNode parentNode)
	{
		List<string> checkValues = new List<string>();
		XmlNode firstChild = FindNodeInBFS(parentNode, LanvoDex.Actions.PdfNamedAction.b("", 10));
		if (firstChild != null)
		{
			foreach (XmlNode child in firstChild.ChildNodes)
				checkValues.Add(child.InnerText);
		}

		return checkValues;
	}

	/// <summary>
	/// Add correct type of field.
	/// </summary>
	/// <param name="path">Path of Xfa field.</param>
	/// <param name="unit">Field node.</param>
	/// <param name="widgets">Generic list where will be added type of field.</param>
	private void AddCorrectField(string path, XmlNode unit, List<XfaField> widgets)
	{
		XmlNode ui = FindNodeInBFS(unit, LanvoDex.Actions.PdfNamedAction.b("", 8));
		if (ui == null)
		{
			widgets.Add(new XfaTextField(m_XfaForm, path, LanvoDex.Actions.PdfNamedAction.b("", 8)));
			return;
		}

		string type = ui.FirstChild.Name;

		if (type == LanvoDex.Actions.PdfNamedAction.b("", 8))
		{
			widgets.Add(new XfaButtonField(m_XfaForm, path, type));
		}
		else if (type == LanvoDex.Actions.PdfNamedAction.b("", 8))
		{
			XfaTextField textField = new XfaTextField(m_XfaForm, path, type);
			widgets.Add(textField);
			XmlNode valueNode = FindNodeInBFS(unit, LanvoDex.Actions.PdfNamedAction.b("", 8));
			if (valueNode != null)
				textField.SetDefaultValue(valueNode.InnerText);
		}
		else if (type == LanvoDex.Actions.PdfNamedAction.b("", 8))
		{
			string dateTimeValue = "";
			XmlNode pictureNode = FindNodeInBFS(ui, LanvoDex.Actions.PdfNamedAction.b("", 8));
			if (pictureNode != null)
				dateTimeValue = pictureNode.InnerText;
			widgets.Add(new XfaDateTimeField(m_XfaForm, path, type, dateTimeValue));
		}
		else if (type == LanvoDex.Actions.PdfNamedAction.b("", 8))
		{
			List<string> values = GetCheckValues(unit);
			string dataNode = "";
			foreach (XmlNode childNode in FindNodesInBFS(unit, LanvoDex.Actions.PdfNamedAction.b("", 8)))
				dataNode += childNode.OuterXml;

			bool multiline = false;
			XmlAttribute multilineAttr = ui.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 8)];
			if (multilineAttr != null && multilineAttr.Value.Equals(LanvoDex.Actions.PdfNamedAction.b("", 8), StringComparison.CurrentCultureIgnoreCase))
				multiline = true;

			XfaChoiceListField choiceList = new XfaChoiceListField(m_XfaForm, path, type, values, multiline);
			choiceList.SetItemsXml(dataNode);
			widgets.Add(choiceList);
		}
		else if (type == LanvoDex.Actions.PdfNamedAction.b("", 8))
		{
			List<string> values = GetCheckValues(unit);
			widgets.Add(new XfaCheckButtonField(m_XfaForm, path, type, values));
		}
		else if (type == LanvoDex.Actions.PdfNamedAction.b("", 8))
		{
			widgets.Add(new XfaSignatureField(m_XfaForm, path, type));
		}
		else if (type == LanvoDex.Actions.PdfNamedAction.b("", 8))
		{
			string numberType = LanvoDex.Actions.PdfNamedAction.b("", 8);
			XmlNode pictureNode = FindNodeInBFS(unit, LanvoDex.Actions.PdfNamedAction.b("", 8));
			if (pictureNode != null)
			{
				string dataValue = pictureNode.InnerText;
				int bracketPos = dataValue.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 8));
				int bracket2Pos = dataValue.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 8));
				if (bracketPos >= 0 && bracket2Pos >= 0 && bracket2Pos - bracketPos > 1)
				{
					string justify = dataValue.Substring(bracketPos + 1, bracket2Pos - bracketPos - 1);
					if (justify.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 8)) < 0)
						numberType = LanvoDex.Actions.PdfNamedAction.b("", 8);
				}
			}

			XmlNode content = FindNodeInBFS(ui, LanvoDex.Actions.PdfNamedAction.b("", 8));
			if (content != null && content.FirstChild != null)
				numberType = content.FirstChild.Name;

			if (numberType == LanvoDex.Actions.PdfNamedAction.b("", 8))
				widgets.Add(new XfaIntField(m_XfaForm, path, type));
			else if (numberType == LanvoDex.Actions.PdfNamedAction.b("", 8))
				widgets.Add(new XfaDoubleField(m_XfaForm, path, type));
			else
				widgets.Add(new XfaFloatField(m_XfaForm, path, type));
		}
		else if (type == LanvoDex.Actions.PdfNamedAction.b("", 8))
		{
			XfaBarcodeField barCode = new XfaBarcodeField(m_XfaForm, path, type);
			widgets.Add(barCode);
			XmlNode bc = FindNodeInBFS(unit, LanvoDex.Actions.PdfNamedAction.b("", 8));
			if (bc == null)
				return;

			XmlNode assist = FindNodeInBFS(bc, LanvoDex.Actions.PdfNamedAction.b("", 8));
			if (assist == null)
				return;

			if (assist.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 8)] != null)
				barCode.Length = int.Parse(assist.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 8)].Value);

			if (assist.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 8)] != null)
				barCode.StartChar = assist.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 8)].Value[0];

			if (assist.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 8)] != null)
				barCode.EndChar = assist.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 8)].Value[0];
		}
		else if (type == LanvoDex.Actions.PdfNamedAction.b("", 8))
		{
			widgets.Add(new XfaImageField(m_XfaForm, path, type));
		}
		else
		{
			widgets.Add(new XfaField(m_XfaForm, path, type));
		}
	}

	/// <summary>
	/// Parse XML file and create field for each Xfa field.
	/// </summary>
	/// <param name="path">Path to data document, where Xfa field is.</param>
	/// <param name="unit">Current node of parsing.</param>
	/// <param name="data">List where will be added path of each field.</param>
	/// <param name="widgets">Generic list where will be added type of field.</param>
	/// <param name="matches">Count of nodes with the same name on current level.</param>
	private void ParseXml(string path, XmlNode unit, ArrayList data, List<XfaField> widgets, Hashtable matches)
	{
		if (unit.Name != LanvoDex.Actions.PdfNamedAction.b("", 14)
			&& unit.Name != LanvoDex.Actions.PdfNamedAction.b("", 14)
			&& unit.Name != LanvoDex.Actions.PdfNamedAction.b("", 14))
		{
			foreach (XmlNode childNode in unit)
				ParseXml(path, childNode, data, widgets, matches);

			return;
		}

		string s;
		if (unit.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 14)] != null)
			s = unit.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 14)].Value;
		else
			s = LanvoDex.Actions.PdfNamedAction.b("", 14) + unit.LocalName;

		s = s.Replace(LanvoDex.Actions.PdfNamedAction.b("", 14), EscapeChar + LanvoDex.Actions.PdfNamedAction.b("", 14));
		int i = 0;
		if (matches.ContainsKey(s))
			i = (int)matches[s];

		matches[s] = i + 1;
		s += LanvoDex.Actions.PdfNamedAction.b("", 14) + i + LanvoDex.Actions.PdfNamedAction.b("", 14);

		string currentPath = s;
		if (path != null && path != "")
			currentPath = path + LanvoDex.Actions.PdfNamedAction.b("", 14) + currentPath;

		if (unit.Name == LanvoDex.Actions.PdfNamedAction.b("", 14))
		{
			data.Add(currentPath);
			AddCorrectField(currentPath, unit, widgets);
			return;
		}

		Hashtable childMatches = new Hashtable();
		foreach (XmlNode childNode in unit)
			ParseXml(currentPath, childNode, data, widgets, childMatches);
	}

	/// <summary>
	/// Parse dom document for create list with all Xfa fields.
	/// </summary>
	/// <returns>Array with name of all Xfa fields.</returns>
	public string[] GetFieldPaths
	{
		get
		{
			ArrayList paths = new ArrayList();
			List<XfaField> widgets = new List<XfaField>();
			ParseXml(null, DataNode, paths, widgets, new Hashtable());

			return (string[])paths.ToArray(typeof(string));
		}
	}

	/// <summary>
	/// Parse dom document for create list with all Xfa fields.
	/// </summary>
	/// <returns>Generic list with type of all Xfa fields.</returns>
	public List<XfaField> Fields
	{
		get
		{
			ArrayList paths = new ArrayList();
			List<XfaField> widgets = new List<XfaField>();
			ParseXml(null, DataNode, paths, widgets, new Hashtable());

			return widgets;
		}
	}

	/// <summary>
	/// Get template in form.
	/// </summary>
	public XmlNode TemplateNode
	{
		get
		{
			return m_Doc.SelectSingleNode(LanvoDex.Actions.PdfNamedAction.b("", 8), m_Mngr);
		}
	}

	/// <summary>
	/// Data document.
	/// </summary>
	public XmlDocument Document
	{
		get
		{
			return m_Doc;
		}
	}

	/// <summary>
	/// Get or set the content of the node at specified path.
	/// </summary>
	/// <param name="path">Path of node.</param>
	public string this[string path]
	{
		get
		{
			XmlNode node = GetNodeByPath(path, true);
			if (node == null)
				return null;

			return node.InnerXml;
		}
		set
		{
			XmlNode node = GetNodeByPath(path, false);
			if (node == null)
				node = CreateNodeByPath(path);

			if (node.ChildNodes.Count == 0)
			{
				node.InnerText = value;
				return;
			}

			XmlText textNode = null;
			foreach (XmlNode currentNode in node.ChildNodes)
			{
				if (currentNode is XmlText)
					textNode = currentNode as XmlText;
			}

			if (textNode == null && !IsNullOrEmptyData(value))
			{
				textNode = node.OwnerDocument.CreateTextNode("");
				node.AppendChild(textNode);
			}

			if (textNode != null)
				textNode.Value = value;
		}
	}

	/// <summary>
	/// Get node at specified path.
	/// </summary>
	/// <param name="path">Path of node.</param>
	/// <returns>Found node, or null.</returns>
	internal XmlNode SelectNode(string path)
	{
		return GetNodeByPath(path, true);
	}

	/// <summary>
	/// Get node at specified path.
	/// </summary>
	/// <param name="path">Path of node.</param>
	/// <param name="skipMissing">Whether missing intermediate nodes are skipped.</param>
	/// <returns>Found node, or null.</returns>
	private XmlNode GetNodeByPath(string path, bool skipMissing)
	{
		if (TemplateNode == null)
			return null;

		if (TemplateNode[LanvoDex.Actions.PdfNamedAction.b("", 19)] == null)
			return null;

		XmlNode node = TemplateNode[LanvoDex.Actions.PdfNamedAction.b("", 19)];
		string[] items = SplitPath(path);
		for (int i = 0; i < items.Length; i++)
		{
			XmlNode child = FindNode(node, items[i]);
			if (child == null)
			{
				if (!skipMissing)
					return null;

				if (i != items.Length - 1)
					continue;
			}

			node = child;
		}

		return node;
	}

	/// <summary>
	/// Remove escape characters from name.
	/// </summary>
	/// <param name="name">Name with escape characters.</param>
	/// <returns>Name without escape characters.</returns>
	private string RemoveEscapeChars(string name)
	{
		string result = "";
		foreach (char c in name)
		{
			if (c != EscapeChar)
				result += c;
		}
		return result;
	}

	/// <summary>
	/// Create all missing nodes of specified path.
	/// </summary>
	/// <param name="path">Path of node.</param>
	/// <returns>Last node of path.</returns>
	private XmlNode CreateNodeByPath(string path)
	{
		m_Doc.NodeInserted -= new XmlNodeChangedEventHandler(SetModif);

		XmlNode node = TemplateNode != null ? TemplateNode[LanvoDex.Actions.PdfNamedAction.b("", 18)] : null;
		if (node == null)
		{
			XmlNode datasets = m_Doc.CreateElement(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
			XmlNode data = m_Doc.CreateElement(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18));
			datasets.AppendChild(data);
			m_Doc.DocumentElement.AppendChild(datasets);

			if (m_Form is PdfArray)
			{
				PdfArray arr = m_Form as PdfArray;
				arr.Insert(arr.Count - 2, new PdfString(LanvoDex.Actions.PdfNamedAction.b("", 18)));
				arr.Insert(arr.Count - 2, new MetadataStream());
			}

			node = data;
		}

		bool searching = true;
		foreach (string item in SplitPath(path))
		{
			if (item.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 18)))
				continue;

			if (searching)
			{
				XmlNode child = FindNode(node, item);
				if (child != null)
				{
					node = child;
					continue;
				}
			}

			int count = GetNodeIndex(item);
			string name = RemoveEscapeChars(GetNodeName(item));
			count -= node.SelectNodes(name).Count;
			while (count-- >= 0)
				node.AppendChild(node.OwnerDocument.CreateElement(name));

			node = node.LastChild;
			searching = false;
		}

		m_Doc.NodeInserted += new XmlNodeChangedEventHandler(SetModif);
		return node;
	}

	/// <summary>
	/// Split path to its items.
	/// </summary>
	/// <param name="path">Path to be split.</param>
	/// <returns>Items of path.</returns>
	private string[] PathConvertToArray(string path)
	{
		ArrayList list = new ArrayList();
		StringBuilder item = new StringBuilder();

		for (int i = 0; i < path.Length; i++)
		{
			if (path[i] == EscapeChar && i + 1 < path.Length && path[i + 1] == '.')
			{
				item.Append('.');
				i++;
			}
			else if (path[i] == '.')
			{
				list.Add(item.ToString());
				item = new StringBuilder();
			}
			else
				item.Append(path[i]);
		}

		if (item.Length != 0)
			list.Add(item.ToString());

		return (string[])list.ToArray(typeof(string));
	}

	/// <summary>
	/// Get node at specified path, creating it if missing.
	/// </summary>
	/// <param name="path">Path of node.</param>
	/// <returns>Found or created node.</returns>
	internal XmlNode SelectOrCreateNode(string path)
	{
		XmlNode node = GetNodeByPath(path, false);
		if (node == null)
			node = CreateNodeByPath(path);

		return node;
	}
	#endregion // -------------- NEW METHODS, PROPERTIES --------------
}
