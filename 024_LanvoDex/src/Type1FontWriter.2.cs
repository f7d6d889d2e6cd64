/*
 * Collects value bytes one at a time into a list. When the stream finishes, it hands them to the
 * content writer as one byte array followed by an AutoFillInstruction marker.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;
using System;
using System.Collections;
using System.Text;

internal class Type1FontWriter : Context
{
    private ContentWriter3 content;
    private ArrayList items;

    public Type1FontWriter(ParserContext parserContext, Context parent) : base(parserContext, parent)
    {
        int num = 10;
        this.EndTokens = new byte[0][];
        this.StartTokens = new byte[][] { Encoding.ASCII.GetBytes(PdfNamedAction.b(string.Empty, num)) };
    }

    public ContentWriter3 Content
    {
        get
        {
            return this.content;
        }
        set
        {
            this.content = value;
        }
    }

    public override void Reset()
    {
        // Replaces both the writer and the list, so a writer taken from Content before Reset keeps
        // its old contents.
        this.content = new ContentWriter3();
        this.items = new ArrayList();
        base.Begin();
    }

    protected override bool TryGetItem(int index, out byte[] data, out int itemIndex)
    {
        itemIndex = -1;
        data = null;
        if (ByteArrayUtil.IsValueByte(this.Buffer, index))
        {
            itemIndex = index;
            // Only a value byte at the index is accepted, and it yields empty token data.
            data = new byte[0];
            return true;
        }
        return false;
    }

    protected override void AddItem(int index)
    {
        this.items.Add(this.Buffer[index]);
        base.Advance(index);
    }

    protected override void FinishStream()
    {
        // The collected bytes go in before the marker; with no items, an empty array is added.
        this.content.Add(this.items.ToArray(typeof(byte)));
        this.content.Add(ArrayItemTypeEnum.AutoFillInstruction);
        base.End(false);
        base.Close();
    }
}
