/*
 * Builds an XmlDocument from a tree of ChildElement specs. WriteNode creates each element under
 * the element on top of elementStack, or under the document itself when the stack is empty, and
 * copies attributes onto it. It then pushes the element while it recurses into children, and pops
 * it afterwards. Elements left with no content are removed from their parent. InlineMode decides
 * whether text becomes its own element or lands on the node's element. ActionGroup is a
 * ContentSpec that offers its LinkAction slots as child specs and writes six of them through
 * ActionWriter in a fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

internal class XmlTreeWriter
{
    /// <summary>
    /// Must be set before WriteNode, because every element and attribute is created from it.
    /// </summary>
    private System.Xml.XmlDocument document;

    /// <summary>
    /// Holds the elements that are open during recursion; the top is the parent for new elements,
    /// and the stack is empty only at the outermost call.
    /// </summary>
    private Stack<System.Xml.XmlElement> elementStack = new Stack<System.Xml.XmlElement>();

    private bool inlineMode;

    public bool InlineMode
    {
        get
        {
            return this.inlineMode;
        }
        set
        {
            this.inlineMode = value;
        }
    }

    public System.Xml.XmlDocument Document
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

    /// <summary>
    /// A null result makes CreateElement append to the document rather than to an element.
    /// </summary>
    private System.Xml.XmlElement GetCurrentElement()
    {
        if (this.elementStack.Count > 0)
        {
            return this.elementStack.Peek();
        }
        return null;
    }

    private System.Xml.XmlElement CreateElement(ChildElement node)
    {
        return this.CreateElement(node.GetPrefix(), node.GetLocalName(), node.GetNamespaceUri());
    }

    /// <summary>
    /// With an empty stack the element becomes the document's root; XmlDocument accepts only one
    /// root element, so a second top-level element fails.
    /// </summary>
    private System.Xml.XmlElement CreateElement(string prefix, string localName, string namespaceUri)
    {
        System.Xml.XmlElement xmlElement = this.document.CreateElement(prefix, localName, namespaceUri);
        System.Xml.XmlElement topElement = this.GetCurrentElement();
        if (topElement == null)
        {
            this.document.AppendChild(xmlElement);
        }
        else
        {
            topElement.AppendChild(xmlElement);
        }
        return xmlElement;
    }

    internal void WriteNode(ChildElement node)
    {
        int key = 17;
        // A null node, or one with neither content nor text, writes nothing.
        if (node == null)
        {
            return;
        }
        if (node.GetContent() == null && node.GetText() == null)
        {
            return;
        }
        // Outside inline mode, text takes precedence over content: an empty local name puts the
        // text on the currently open element, and otherwise a new element holds the formatted
        // text.
        if (!this.inlineMode && node.GetText() != null)
        {
            if (node.GetLocalName().Length == 0)
            {
                System.Xml.XmlElement currentElement = this.GetCurrentElement();
                currentElement.InnerText = node.GetText();
                return;
            }
            System.Xml.XmlElement textElement = this.CreateElement(node);
            textElement.InnerText = string.Format(LanvoDex.Actions.PdfNamedAction.Decode("", key), node.GetText());
            return;
        }

        ContentSpec content = node.GetContent();
        AttributeEntry[] attributes = content.GetAttributes();
        ChildElement[] children = content.GetChildSpecs();
        // Outside inline mode, a node with no attributes and no children produces no element at
        // all.
        if (!this.inlineMode && attributes.Length + children.Length == 0)
        {
            return;
        }

        if (node.GetLocalName() == LanvoDex.Actions.PdfNamedAction.Decode("", key)
            && node.GetPrefix() == LanvoDex.Actions.PdfNamedAction.Decode("", key)
            && attributes[0].GetValue() != null
            && attributes[0].GetLocalName() == LanvoDex.Actions.PdfNamedAction.Decode("", key)
            && attributes[0].GetValue().Contains(LanvoDex.Actions.PdfNamedAction.Decode("", key)))
        {
            StringBuilder buffer = new StringBuilder();
            string value = attributes[0].GetValue();
            // Each tab ends the current run of characters. A non-empty run becomes an element
            // named like the node, and then a separate element in the default settings namespace
            // marks the tab. For example, "a\tb" gives a node element "a", a marker, and a node
            // element "b", while "\t\t" gives two markers and no text elements. All of these are
            // siblings under the current parent.
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (c == '\t')
                {
                    if (buffer.Length > 0)
                    {
                        System.Xml.XmlElement segmentElement = this.CreateElement(node);
                        segmentElement.InnerText = buffer.ToString();
                        // Empties the buffer so the next run starts fresh.
                        buffer.Length = 0;
                        buffer.Capacity = 0;
                    }
                    this.CreateElement(LanvoDex.Actions.PdfNamedAction.Decode("", key), LanvoDex.Actions.PdfNamedAction.Decode("", key), DefaultSettings.GetInstance().GetNamespaceUri());
                }
                else
                {
                    buffer.Append(c);
                }
            }
            // Text after the last tab, or a value with no tabs at all, still gets its own element.
            if (buffer.Length > 0)
            {
                System.Xml.XmlElement lastElement = this.CreateElement(node);
                lastElement.InnerText = buffer.ToString();
            }
            return;
        }

        System.Xml.XmlElement xmlElement = this.CreateElement(node);
        foreach (AttributeEntry attribute in attributes)
        {
            // Attributes with a null value are skipped. An attribute with the matching local name
            // becomes the element's text instead of an XML attribute.
            if (attribute.GetValue() == null)
            {
                continue;
            }
            if (attribute.GetLocalName() == LanvoDex.Actions.PdfNamedAction.Decode("", key))
            {
                xmlElement.InnerText = attribute.GetValue();
                continue;
            }
            System.Xml.XmlAttribute xmlAttribute;
            // A prefixed attribute keeps its namespace; otherwise only the local name is used,
            // with no namespace.
            if (attribute.GetPrefix() != null && attribute.GetPrefix().Length > 0)
            {
                xmlAttribute = this.document.CreateAttribute(attribute.GetPrefix(), attribute.GetLocalName(), attribute.GetNamespaceUri());
            }
            else
            {
                xmlAttribute = this.document.CreateAttribute(attribute.GetLocalName());
            }
            xmlAttribute.Value = attribute.GetValue();
            xmlElement.Attributes.Append(xmlAttribute);
        }
        // This runs after the attribute loop, so inline text replaces any text set from an
        // attribute.
        if (this.inlineMode && node.GetText() != null)
        {
            xmlElement.InnerText = node.GetText();
        }

        // Pushing makes the children append to this element. The finally block pops it even if a
        // child throws, which keeps the stack balanced for the caller.
        this.elementStack.Push(xmlElement);
        try
        {
            foreach (ChildElement child in children)
            {
                this.WriteNode(child);
            }
        }
        finally
        {
            this.elementStack.Pop();
            // An element without child nodes or attributes is removed from its parent. A text node
            // counts as a child, so an element that holds only text stays. The root element is
            // never removed, because the stack is empty at that point.
            if (xmlElement.ChildNodes.Count == 0 && xmlElement.Attributes.Count == 0 && this.elementStack.Count > 0)
            {
                System.Xml.XmlElement parentElement = this.elementStack.Peek();
                parentElement.RemoveChild(xmlElement);
            }
        }
    }
}

internal class ActionGroup : ContentSpec
{
    private LinkAction firstAction;

    private LinkAction secondAction;

    private LinkAction thirdAction;

    private LinkAction fourthAction;

    private LinkAction fifthAction;

    private LinkAction sixthAction;

    private LinkAction seventhAction;

    private LinkAction eighthAction;

    public LinkAction FirstAction
    {
        get
        {
            return this.firstAction;
        }
        set
        {
            this.firstAction = value;
        }
    }

    public LinkAction SecondAction
    {
        get
        {
            return this.secondAction;
        }
        set
        {
            this.secondAction = value;
        }
    }

    public LinkAction ThirdAction
    {
        get
        {
            return this.thirdAction;
        }
        set
        {
            this.thirdAction = value;
        }
    }

    public LinkAction FourthAction
    {
        get
        {
            return this.fourthAction;
        }
        set
        {
            this.fourthAction = value;
        }
    }

    public LinkAction SeventhAction
    {
        get
        {
            return this.seventhAction;
        }
        set
        {
            this.seventhAction = value;
        }
    }

    public LinkAction EighthAction
    {
        get
        {
            return this.eighthAction;
        }
        set
        {
            this.eighthAction = value;
        }
    }

    /// <summary>
    /// With no attributes, a group's element is kept only because of what its children write.
    /// </summary>
    public AttributeEntry[] GetAttributes()
    {
        return new AttributeEntry[0];
    }

    /// <summary>
    /// Every slot becomes a ChildElement, null slots included, in order from first to eighth. All
    /// of them share one decoded name, so WriteNode's empty-node check never drops a group.
    /// </summary>
    public ChildElement[] GetChildSpecs()
    {
        int key = 11;
        ArrayList arrayList = new ArrayList();
        arrayList.Add(new ChildElement(LanvoDex.Actions.PdfNamedAction.Decode("", key), this.firstAction));
        arrayList.Add(new ChildElement(LanvoDex.Actions.PdfNamedAction.Decode("", key), this.secondAction));
        arrayList.Add(new ChildElement(LanvoDex.Actions.PdfNamedAction.Decode("", key), this.thirdAction));
        arrayList.Add(new ChildElement(LanvoDex.Actions.PdfNamedAction.Decode("", key), this.fourthAction));
        arrayList.Add(new ChildElement(LanvoDex.Actions.PdfNamedAction.Decode("", key), this.fifthAction));
        arrayList.Add(new ChildElement(LanvoDex.Actions.PdfNamedAction.Decode("", key), this.sixthAction));
        arrayList.Add(new ChildElement(LanvoDex.Actions.PdfNamedAction.Decode("", key), this.seventhAction));
        arrayList.Add(new ChildElement(LanvoDex.Actions.PdfNamedAction.Decode("", key), this.eighthAction));
        return (ChildElement[])arrayList.ToArray(typeof(ChildElement));
    }

    /// <summary>
    /// Only non-null slots are written, in the order sixth, fifth, first, second, fourth, third.
    /// The seventh and eighth slots are not written here. Every call passes true and the same
    /// decoded label.
    /// </summary>
    internal void WriteActions(WriteContext context, RenderState state, LayoutOptions options, FontCache fonts, ColorSpace colorSpace)
    {
        int key = 12;
        if (this.sixthAction != null)
        {
            ActionWriter.WriteAction(context, this.sixthAction, true, options, fonts, colorSpace, LanvoDex.Actions.PdfNamedAction.Decode("", key));
        }
        if (this.fifthAction != null)
        {
            ActionWriter.WriteAction(context, this.fifthAction, true, options, fonts, colorSpace, LanvoDex.Actions.PdfNamedAction.Decode("", key));
        }
        if (this.firstAction != null)
        {
            ActionWriter.WriteAction(context, this.firstAction, true, options, fonts, colorSpace, LanvoDex.Actions.PdfNamedAction.Decode("", key));
        }
        if (this.secondAction != null)
        {
            ActionWriter.WriteAction(context, this.secondAction, true, options, fonts, colorSpace, LanvoDex.Actions.PdfNamedAction.Decode("", key));
        }
        if (this.fourthAction != null)
        {
            ActionWriter.WriteAction(context, this.fourthAction, true, options, fonts, colorSpace, LanvoDex.Actions.PdfNamedAction.Decode("", key));
        }
        if (this.thirdAction != null)
        {
            ActionWriter.WriteAction(context, this.thirdAction, true, options, fonts, colorSpace, LanvoDex.Actions.PdfNamedAction.Decode("", key));
        }
    }
}
