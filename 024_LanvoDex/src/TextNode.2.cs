internal class TextNode : TextElement {
    internal TextNode(string A_0) : this(A_0, (DomDocument)null) {
    }
    protected internal TextNode(string A_0, DomDocument A_1) : base(A_0, A_1) {
    }
    
    public TextNode SplitAt(int A_0) {
        // Get information that needs to be moved to the new text node.<br />
        int num = get_Length() - A_0;
        string data = Substring(A_0, num);
        // Remove the moved text from this node.<br />
        DeleteText(A_0, num);
        TextNode newNode;
        // Create the new text node.<br />
        newNode = GetOwnerDocument().CreateTextNode(data);

        // Insert the new text node after this one.<br />
        GetParentNode().InsertAfter(newNode, this);

        return newNode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsBlank() {
        // Starts true so empty text counts as blank; the loop stops at the first non-whitespace
        // character.
        bool result = true;
        string text = get_Text();
        for (int i = 0; i < text.Length; i++) {
            result = char.IsWhiteSpace(text[i]);
            if (!result) {
                break;
            }
        }
        return result;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public string Value() {
        return Content();
    }

    public TextNode ReplaceWithText(string A_0) {
        TextNode newNode;
        CollapseTextNodes();
        // Parent and previous sibling must be read before removal, since the detached node can no
        // longer supply them.
        DomNode parent = GetParentNode();
        DomNode previous = GetPreviousSibling();
        if (previous == null && !string.IsNullOrEmpty(A_0)) {
            // A first child has no previous sibling to anchor on, so the new node goes right after this one first.
            newNode = parent.GetOwnerDocument().CreateTextNode(A_0);
            parent.InsertAfter(newNode, this);
            parent.RemoveChild(this);
            return newNode;
        }
        // Remove this node.<br />
        GetParentNode().RemoveChild(this);
        // On null or empty input this node stays removed with nothing in its place.
        if (string.IsNullOrEmpty(A_0)) {
            // Nothing to put in its place.<br />
            return null;
        }
        // Create the new node.<br />
        newNode = parent.GetOwnerDocument().CreateTextNode(A_0);
        if (previous != null) {
            parent.InsertAfter(newNode, previous);
        }
        else {
            parent.AppendChild(newNode);
        }
        return newNode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string NodeName() {
        return GetOwnerDocument().TextNodeName;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.General.Paper.Dom.NodeType Kind() {
        return LanvoDex.General.Paper.Dom.NodeType.Text;
    }

    public override DomNode CloneNode(bool A_0) {
        // The flag is ignored; only the text is copied.
        return GetOwnerDocument().CreateTextNode(get_Text());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Text() {
        return get_Text();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Content() {
        return Text();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override void Content(string value) {
        // Afterwards this node is detached and the new text lives in another node.
        ReplaceWithText(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Label() {
        return NodeName();
    }

    public override string Summary() {
        return base.Summary();
    }
}
