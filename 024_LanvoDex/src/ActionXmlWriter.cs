/*
 * Builds an XmlDocument from a tree of ActionEntry nodes through recursive WriteNode calls. A
 * stack of open elements decides where each new element goes: under the element on top, or at
 * document level when the stack is empty. An entry with a Value becomes text, and an entry with a
 * Parent becomes an element whose attributes come from GetAttributes and whose children come from
 * GetChildren. IsInline controls whether values are written onto the element itself and whether
 * nodes with no attributes or children are skipped.
 */
using System.Collections;
using System.Text;
using System.Xml;
using LanvoDex.Actions;

internal class ActionXmlWriter
{
	private XmlDocument document;

	private bool isInline;

	/// <summary>
	/// Holds the elements whose subtrees are being written, so the top one is the parent of any
	/// element created next.
	/// </summary>
	private Stack elementStack = new Stack();

	#region Properties

	public bool IsInline
	{
		get
		{
			return this.isInline;
		}
		set
		{
			this.isInline = value;
		}
	}

	public XmlDocument Document
	{
		get
		{
			return this.document;
		}
		set
		{
			this.document = value;
		}
	}

	#endregion

	#region Private Methods

	private XmlElement CurrentElement()
	{
		if (elementStack.Count > 0)
		{
			return (XmlElement)elementStack.Peek();
		}
		return null;
	}

	private XmlElement CreateElement(ActionEntry entry)
	{
		return this.CreateElement(entry.Prefix, entry.Key, entry.Title);
	}

	/// <summary>
	/// The ActionEntry overload passes entry.Title as the namespace URI.
	/// </summary>
	private XmlElement CreateElement(string prefix, string localName, string namespaceUri)
	{
		XmlElement element = document.CreateElement(prefix, localName, namespaceUri);
		XmlElement parent = CurrentElement();

		if (parent == null)
		{
			document.AppendChild(element);
		}
		else
		{
			parent.AppendChild(element);
		}

		return element;
	}

	#endregion

	internal void WriteNode(ActionEntry entry)
	{
		int key = 11;

		if (entry == null)
		{
			return;
		}
		// An entry with neither a Parent nor a Value writes nothing.
		if (entry.Parent == null && entry.Value == null)
		{
			return;
		}

		// Outside inline mode a valued entry is a leaf: a non-empty Key makes a child element, and
		// an empty Key sets the text of the open element, which must exist.
		if (!isInline && entry.Value != null)
		{
			if (entry.Key.Length != 0)
			{
				XmlElement valueElement = CreateElement(entry);
				valueElement.InnerText = string.Format(PdfNamedAction.b("", key), entry.Value);
			}
			else
			{
				XmlElement current = CurrentElement();
				current.InnerText = entry.Value;
			}
			return;
		}

		PropertyBase2 parentNode = entry.Parent;
		ActionInfo[] attributes = parentNode.GetAttributes();
		ActionEntry[] children = parentNode.GetChildren();

		// Outside inline mode a parent with no attributes and no children produces no element.
		if (!isInline && attributes.Length + children.Length == 0)
		{
			return;
		}

		// In this case the first attribute's value is split at tab characters. For "ab\tc" it
		// gives an element with "ab", an empty element in the configured namespace, and then an
		// element with "c".
		if (entry.Key == PdfNamedAction.b("", key)
			&& entry.Prefix == PdfNamedAction.b("", key)
			&& attributes[0].Value != null
			&& attributes[0].Target == PdfNamedAction.b("", key)
			&& attributes[0].Value.Contains(PdfNamedAction.b("", key)))
		{
			StringBuilder text = new StringBuilder();
			string value = attributes[0].Value;

			for (int index = 0; index < value.Length; index++)
			{
				char character = value[index];
				if (character != '\t')
				{
					text.Append(character);
					continue;
				}

				if (text.Length > 0)
				{
					XmlElement partElement = CreateElement(entry);
					partElement.InnerText = text.ToString();
					text.Length = 0;
					text.Capacity = 0;
				}
				CreateElement(PdfNamedAction.b("", key), PdfNamedAction.b("", key), AppConfig.Instance.NamespaceUri);
			}

			if (text.Length > 0)
			{
				XmlElement lastElement = CreateElement(entry);
				lastElement.InnerText = text.ToString();
			}
			return;
		}

		XmlElement element = CreateElement(entry);

		foreach (ActionInfo attribute in attributes)
		{
			if (attribute.Value == null)
			{
				continue;
			}

			// An attribute with this target becomes the element's text, and a later one overwrites
			// it.
			if (attribute.Target == PdfNamedAction.b("", key))
			{
				element.InnerText = attribute.Value;
				continue;
			}

			XmlAttribute xmlAttribute;
			// A named attribute uses Name as prefix, Target as local name and Title as namespace
			// URI.
			if (attribute.Name != null && attribute.Name.Length > 0)
			{
				xmlAttribute = document.CreateAttribute(attribute.Name, attribute.Target, attribute.Title);
			}
			else
			{
				xmlAttribute = document.CreateAttribute(attribute.Target);
			}
			xmlAttribute.Value = attribute.Value;
			element.Attributes.Append(xmlAttribute);
		}

		if (isInline && entry.Value != null)
		{
			element.InnerText = entry.Value;
		}

		// While the element is on the stack its children are appended under it, and the finally
		// block pops it even if a child throws.
		elementStack.Push(element);
		try
		{
			foreach (ActionEntry child in children)
			{
				WriteNode(child);
			}
		}
		finally
		{
			elementStack.Pop();
			// An element left with no child nodes and no attributes is removed. Text set through
			// InnerText counts as a child node, and a top-level element is kept.
			if (element.ChildNodes.Count == 0 && element.Attributes.Count == 0 && elementStack.Count > 0)
			{
				XmlElement parentElement = (XmlElement)elementStack.Peek();
				parentElement.RemoveChild(element);
			}
		}
	}

	public ActionXmlWriter()
	{
	}
}
