/*
 * Represents a text node: reads of its text go through one accessor, and SplitText and ReplaceText
 * change the tree through its parent, placing new nodes created by iuf().aisp().
 */
using System;
using LanvoDex.General.Paper.Dom;

internal class TextNode : NodeBase2
{
    internal TextNode(string content)
        : this(content, null)
    {
    }

    protected internal TextNode(string text, Document3 document)
        : base(text, document)
    {
    }

    public TextNode SplitText(int offset)
    {
        // The span is from offset to the end; that text is read, removed from this node and moved
        // into a new node.
        int length = this.llo() - offset;
        string head = this.__n6c658ee83fb7e812482494f3(offset, length);
        this.__nb1556dea32e9d0cdbfed038f(offset, length);

        TextNode tail = this.iuf().aisp(head);

        base.itz().__n6c658ee83fb7e812482494f3(tail, this);
        return tail;
    }

    public bool HasWhitespace
    {
        get
        {
            // True when every character is whitespace, including the empty string.
            string param = this.__n2ac878b0e2180616993b4b6a();
            int i = 0;
            while (i < param.Length)
            {
                char c = param[i];

                if (Char.IsWhiteSpace(c))
                {
                    i++;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
    }

    public string Content
    {
        get { return this.Value; }
    }

    public TextNode ReplaceText(string text)
    {
        this.iut();

        // Parent and iud() are taken before iuh(this) runs, so the new node can be placed relative
        // to them afterwards.
        ContextNode parent = this.itz();
        ContextNode tail = this.iud();

        base.itz().iuh(this);

        // For null or empty text no node is created and the method returns null.
        if (!string.IsNullOrEmpty(text))
        {
            TextNode tail0 = parent.iuf().aisp(text);
            // Without an iud() node the new node goes through iui(); otherwise it is placed
            // relative to it.
            if (tail == null)
            {
                parent.iui(tail0);
            }
            else
            {
                parent.__n6c658ee83fb7e812482494f3(tail0, tail);
            }
            return tail0;
        }
        return null;
    }

    public override string Name
    {
        get { return this.iuf().airw; }
    }

    public override NodeType NodeType
    {
        get { return NodeType.Text; }
    }

    public override ContextNode CloneNode(bool deep)
    {
        // The deep flag is not used; the copy holds only this node's text.
        return this.iuf().aisp(this.__n2ac878b0e2180616993b4b6a());
    }

    public override string TextValue
    {
        get
        {
            return this.__n2ac878b0e2180616993b4b6a();
        }
    }

    public override string Value
    {
        get
        {
            return this.TextValue;
        }
    }

    public override void SetValue(string value)
    {
        // The value is not changed in place; ReplaceText creates a new node, and an empty value
        // creates none.
        this.ReplaceText(value);
    }

    public override string Path
    {
        get { return this.__nb1556dea32e9d0cdbfed038f(); }
    }

    public override string Describe()
    {
        return base.Describe();
    }
}
