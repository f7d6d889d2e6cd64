/*
 * Interprets operator names for a ForwardingNode: WriteText looks each name up in a table built on
 * first use that maps names to indexes 0 to 17, and the index picks one of eighteen handlers.
 * SetCharSpacing, SetLineWidth and SetMiterLimit each pop the top number, when
 * countChecker.HasAny() is true, into the stored BoundingRange's Offset, Minimum or Maximum. The
 * other fifteen handlers only clear the operand stack. Values therefore reach the range only
 * through those three operators, and the operands must already be on the stack when the name
 * arrives.
 */
using System.Collections.Generic;
internal class sprᶗ : ForwardingNode
{
    /// <summary>
    /// It is built over the base operand stack, and its HasAny result guards every pop in this
    /// class.
    /// </summary>
    private CountChecker countChecker;

    /// <summary>
    /// Only SetCharSpacing, SetLineWidth and SetMiterLimit write to this range.
    /// </summary>
    private BoundingRange range;

    public sprᶗ(sprẋ owner, BoundingRange boundingRange)
        : base(owner)
    {
        range = boundingRange;
        countChecker = new CountChecker(base.Transform());
        Initialize();
    }

    private void Initialize()
    {
    }

    /// <summary>
    /// A null name returns at once. A name not found in the table is ignored and leaves the stack
    /// as it is, so its operands stay for the next operator.
    /// </summary>
    public override void WriteText(string name)
    {
        string text;
        if ((text = name) == null)
        {
            return;
        }
        // The table is kept in the static LookupTables field, so the first call builds it and
        // every later call, from any instance, reuses it.
        if (LookupTables.StringCodeTable67 == null)
        {
            LookupTables.StringCodeTable67 = new Dictionary<string, int>(18)
            {
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString("", 14),
                    0
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString("", 14),
                    1
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString("", 14),
                    2
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString("", 14),
                    3
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString("", 14),
                    4
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString("", 14),
                    5
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString("", 14),
                    6
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString("", 14),
                    7
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString("", 14),
                    8
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString("", 14),
                    9
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString("", 14),
                    10
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString("", 14),
                    11
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString("", 14),
                    12
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString("", 14),
                    13
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString("", 14),
                    14
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString("", 14),
                    15
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString("", 14),
                    16
                },
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString("", 14),
                    17
                }
            };
        }
        // The switch goes by the value stored beside each name, not by the name's position in the
        // initializer; each value from 0 to 17 reaches exactly one handler.
        if (LookupTables.StringCodeTable67.TryGetValue(text, out var value))
        {
            switch (value)
            {
                case 0:
                    BeginText();
                    break;
                case 1:
                    Layer();
                    break;
                case 2:
                    Mode();
                    break;
                case 3:
                    RestoreState();
                    break;
                case 4:
                    SetFillColor();
                    break;
                case 5:
                    SetStrokeColor();
                    break;
                case 6:
                    SetCharSpacing();
                    break;
                case 7:
                    SetLineWidth();
                    break;
                case 8:
                    SetMiterLimit();
                    break;
                case 9:
                    ClosePath();
                    break;
                case 10:
                    Stroke();
                    break;
                case 11:
                    Fill();
                    break;
                case 12:
                    Transform();
                    break;
                case 13:
                    GetItemList();
                    break;
                case 14:
                    CurveTo();
                    break;
                case 15:
                    Rectangle();
                    break;
                case 16:
                    IsOpen();
                    break;
                case 17:
                    Clip();
                    break;
            }
        }
    }

    /// <summary>
    /// The cast reaches the base Transform, which supplies the object with Reset and PopNumber.
    /// Without it, the call would bind to this class's own void Transform and Reset could not be
    /// called on its result.
    /// </summary>
    public void BeginText()
    {
        ((ForwardingNode)this).Transform().Reset();
    }

    /// <summary>
    /// Like BeginText, it takes no operand and only discards whatever is on the stack.
    /// </summary>
    public void Layer()
    {
        ((ForwardingNode)this).Transform().Reset();
    }

    public void Mode()
    {
        ((ForwardingNode)this).Transform().Reset();
    }

    public void RestoreState()
    {
        ((ForwardingNode)this).Transform().Reset();
    }

    public void SetFillColor()
    {
        ((ForwardingNode)this).Transform().Reset();
    }

    public void SetStrokeColor()
    {
        ((ForwardingNode)this).Transform().Reset();
    }

    /// <summary>
    /// When HasAny is true, it pops the top number and casts it to long as Offset, which truncates
    /// toward zero: 12.7 becomes 12 and -3.9 becomes -3. The stack is cleared in either case, so
    /// any extra operands are dropped.
    /// </summary>
    public void SetCharSpacing()
    {
        double num;
        if (countChecker.HasAny())
        {
            num = ((ForwardingNode)this).Transform().PopNumber();
            range.Offset = (long)num;
        }
        ((ForwardingNode)this).Transform().Reset();
    }

    /// <summary>
    /// When HasAny is true, it pops one number into Minimum. Unlike SetCharSpacing it does not
    /// clear the stack, so operands below the popped one remain for the next operator.
    /// </summary>
    public void SetLineWidth()
    {
        double num;
        if (countChecker.HasAny())
        {
            num = ((ForwardingNode)this).Transform().PopNumber();
            range.Minimum = num;
        }
    }

    /// <summary>
    /// Same pattern as SetLineWidth but writes Maximum; when HasAny is false, the range and the
    /// stack are both left unchanged.
    /// </summary>
    public void SetMiterLimit()
    {
        double num;
        if (countChecker.HasAny())
        {
            num = ((ForwardingNode)this).Transform().PopNumber();
            range.Maximum = num;
        }
    }

    /// <summary>
    /// This and each handler after it, through Clip, only clear the stack, so operands pushed
    /// before these names are discarded.
    /// </summary>
    public void ClosePath()
    {
        ((ForwardingNode)this).Transform().Reset();
    }

    public void Stroke()
    {
        ((ForwardingNode)this).Transform().Reset();
    }

    public void Fill()
    {
        ((ForwardingNode)this).Transform().Reset();
    }

    /// <summary>
    /// This hides the base Transform inside this class, which is why the other handlers cast to
    /// ForwardingNode to reach the stack.
    /// </summary>
    public void Transform()
    {
        ((ForwardingNode)this).Transform().Reset();
    }

    public void GetItemList()
    {
        ((ForwardingNode)this).Transform().Reset();
    }

    public void CurveTo()
    {
        ((ForwardingNode)this).Transform().Reset();
    }

    public void Rectangle()
    {
        ((ForwardingNode)this).Transform().Reset();
    }

    public void IsOpen()
    {
        ((ForwardingNode)this).Transform().Reset();
    }

    public void Clip()
    {
        ((ForwardingNode)this).Transform().Reset();
    }
}
