/*
 * Parses a Type1 font stream by registering number, string and name element groups and routing
 * each parsed element through Dispatch into a Type1Context. Numbers also land on an operand stack
 * that is exposed through IOperandStackProvider. Reset creates the stack, the context and the item
 * list, and the constructor leaves all three null, so Reset has to run before any segment is read
 * or element dispatched.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class Type1Parser
    : ElementBase, IOperandStackProvider
{
    private Type1Context context;

    private ArrayList items;

    private Stack operandStack;

    public Type1Parser(ParentContext A_0, ElementBase A_1)
        : base(A_0, A_1)
    {
        this.startTokens = new byte[][]
        {
            Encoding.ASCII.GetBytes("")
        };
        this.endTokens = new byte[][]
        {
            Encoding.ASCII.GetBytes(""),
            Encoding.ASCII.GetBytes(""),
            Encoding.ASCII.GetBytes(""),
            Encoding.ASCII.GetBytes(""),
            Encoding.ASCII.GetBytes(""),
            Encoding.ASCII.GetBytes(""),
            Encoding.ASCII.GetBytes("")
        };
        this.RegisterGroups(new ElementGroup[]
        {
            new NumberItem(this, A_0.Source()),
            new StringItem(this, A_0.Source()),
            new NameItem(A_0, this)
        });
    }

    public Stack OperandStack
    {
        get
        {
            return this.operandStack;
        }
        set
        {
            this.operandStack = value;
        }
    }

    Stack IOperandStackProvider.GetOperandStack()
    {
        return this.OperandStack;
    }

    public Type1Context Context
    {
        get
        {
            return this.context;
        }
        set
        {
            this.context = value;
        }
    }

    public override void Reset()
    {
        this.operandStack = new Stack();
        this.context = new Type1Context();
        this.items = new ArrayList();
        base.Reset();
    }

    /// <summary>
    /// After the base class reads a segment, a match with any of four token byte sequences marks
    /// the context as a PostScript procedure item, and any other segment marks it as an encoding
    /// item. A null segment leaves the item type unchanged.
    /// </summary>
    protected override byte[] ReadEncodedSegment(int A_0, out int A_1)
    {
        byte[] segment = base.ReadEncodedSegment(A_0, out A_1);
        if (segment != null)
        {
            if (ByteComparer.AreEqual(segment, Encoding.ASCII.GetBytes("")) ||
                ByteComparer.AreEqual(segment, Encoding.ASCII.GetBytes("")) ||
                ByteComparer.AreEqual(segment, Encoding.ASCII.GetBytes("")) ||
                ByteComparer.AreEqual(segment, Encoding.ASCII.GetBytes("")))
            {
                this.context.SetItemType(ArrayItemTypeEnum.PSProcedureItem);
            }
            else
            {
                this.context.SetItemType(ArrayItemTypeEnum.EncodingItem);
            }
        }
        return segment;
    }

    /// <summary>
    /// Keeps its own list of added tokens, appending each one before the base class handles the
    /// index.
    /// </summary>
    protected override void AddItem(int A_0)
    {
        this.items.Add(this.tokens[A_0]);
        base.AddItem(A_0);
    }

    /// <summary>
    /// A number is added to the context after a cast to int, but it is pushed onto the operand
    /// stack without conversion. A string is added as ASCII bytes. Every element then passes to the
    /// base Dispatch, whether or not it matched a type here.
    /// </summary>
    public override void Dispatch(object A_0)
    {
        NumberItem number;
        NameItem name;
        StringItem text;
        if ((number = A_0 as NumberItem) != null)
        {
            this.context.Add((int)number.Value());
            this.OperandStack.Push(number.Value());
        }
        else if ((name = A_0 as NameItem) != null)
        {
            this.context.Add(name.Name());
        }
        else if ((text = A_0 as StringItem) != null)
        {
            this.context.Add(Encoding.ASCII.GetBytes(text.Text()));
        }
        base.Dispatch(A_0);
    }
}
