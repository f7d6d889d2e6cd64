/*
 * Scans an array container in a binary payload and fills one current ArrayItem as tokens arrive.
 * It overrides ContainerScanner hooks: FindToken picks the item's type from the token found, and
 * Process takes results from the number, ASCII text and char string handlers to set the item's
 * position and value. Numbers are also pushed on a stack that IStackProperty exposes. GetSecond
 * must run before the other overrides, because it creates the stack, item and list they use.
 */
using System.Text;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class ArrayItemScanner : ContainerScanner, IStackProperty
{
    #region Fields

    private ArrayItem currentItem;
    private System.Collections.ArrayList items;
    private System.Collections.Stack stack;

    #endregion

    public ArrayItemScanner(BinaryPayload A_0, ContainerScanner A_1) : base(A_0, A_1)
    {
        int key = 12;
        // One end token and seven start tokens, each the ASCII bytes of a string from
        // DecryptString.
        this.endTokens = new byte[][]
        {
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key))
        };
        this.startTokens = new byte[][]
        {
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)),
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)),
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)),
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)),
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)),
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)),
            Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key))
        };
        // Process later tells these three handlers apart by type, and each shares the payload
        // data.
        this.SetHandlers(new TokenScanner[]{new NumberScanner(this, A_0.Data()), new AsciiTextWriter(this, A_0.Data()),
            new CharStringLoader(A_0, this)});
    }

    /// <summary>
    /// Builds a fresh stack, item and list on every call, which replaces any stack given earlier
    /// through SetStack.
    /// </summary>
    public override void GetSecond()
    {
        this.stack = new System.Collections.Stack();
        this.currentItem = new ArrayItem();
        this.items = new System.Collections.ArrayList();
        base.GetSecond();
    }

    /// <summary>
    /// A null result leaves the type as it was, while any found token sets it to one of two types.
    /// </summary>
    protected override byte[] FindToken(int A_0, out int A_1)
    {
        int key = 19;
        byte[] array = base.FindToken(A_0, out A_1);
        if (array != null)
        {
            // A token that matches any of these four byte strings marks a PostScript procedure
            // item, and every other token marks an encoding item.
            if (ByteTextHelpers.BytesEqual(array, Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)))
                || ByteTextHelpers.BytesEqual(array, Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)))
                || ByteTextHelpers.BytesEqual(array, Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)))
                || ByteTextHelpers.BytesEqual(array, Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key))))
            {
                this.currentItem.ItemType(ArrayItemTypeEnum.PSProcedureItem);
            }
            else
            {
                this.currentItem.ItemType(ArrayItemTypeEnum.EncodingItem);
            }
        }

        return array;
    }

    protected override void SetFirst(int A_0)
    {
        // Records the content entry at this index in items before the base step runs.
        this.items.Add(this.content[A_0]);
        base.SetFirst(A_0);
    }

    /// <summary>
    /// Only three handler types change the current item; any other object goes straight to
    /// base.Process.
    /// </summary>
    public override void Process(object A_0)
    {
        NumberScanner number;
        CharStringLoader loader;
        AsciiTextWriter writer;
        if ((number = (A_0 as NumberScanner)) != null)
        {
            // The number serves both as the item's position and as a value pushed for later use on
            // the stack.
            this.currentItem.Position((int)number.Value());
            this.Stack3().Push(number.Value());
        }
        else
        {
            if ((loader = (A_0 as CharStringLoader)) != null)
            {
                this.currentItem.Value(loader.DecodedBytes());
            }
            else
            {
                if ((writer = (A_0 as AsciiTextWriter)) != null)
                {
                    // Text is stored as ASCII bytes, so both value kinds end up as byte arrays.
                    this.currentItem.Value(Encoding.ASCII.GetBytes(writer.Text()));
                }
            }
        }
        base.Process(A_0);
    }

    #region Properties

    /// <summary>
    /// Despite its name, returns the current item, while the stack is reached through Stack3 or
    /// IStackProperty.Stack.
    /// </summary>
    public ArrayItem Stack()
    {
        return this.currentItem;
    }

    public void CurrentItem(ArrayItem A_0)
    {
        this.currentItem = A_0;
    }

    public System.Collections.Stack Stack3()
    {
        return this.stack;
    }

    /// <summary>
    /// Explicit interface member, so a caller holding IStackProperty gets the stack and not the
    /// item.
    /// </summary>
    System.Collections.Stack IStackProperty.Stack()
    {
        return this.Stack3();
    }

    public void SetStack(System.Collections.Stack A_0)
    {
        this.stack = A_0;
    }

    #endregion
}
