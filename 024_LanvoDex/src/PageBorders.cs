/*
 * Keeps the four page border sides together with placement enums, and turns section property
 * modifiers into those sides. ApplySprm maps both the older and the newer opcode for each side
 * onto the same field, building a fresh border from the whole modifier, so a later modifier for a
 * side replaces an earlier one. BuildAttributes reports z-order, display and offset as key/value
 * pairs, and BuildChildItems reports the sides in top, left, bottom, right order, null sides
 * included.
 */
using System.Collections.Generic;
using System.ComponentModel;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class PageBorders : ElementBase
{
    /// <summary>
    /// Which pages show the border, going by each Description; NullValue is the unset state the
    /// field starts in.
    /// </summary>
    internal enum WpageBorderDisplayValue
    {
        [Description("all-pages")]
        AllPages,
        [Description("first-page")]
        FirstPage,
        [Description("not-first-page")]
        NotFirstPage,
        [Description("null value")]
        NullValue
    }
    /// <summary>
    /// Reference edge for the border offset, page or text by Description, with NullValue as the
    /// unset state.
    /// </summary>
    internal enum WpageBorderOffsetValue
    {
        [Description("page")]
        Page,
        [Description("text")]
        Text,
        [Description("null value")]
        NullValue
    }
    /// <summary>
    /// Whether borders sit in front of or behind content, going by the Description text.
    /// </summary>
    internal enum WpageBorderZOrderValue
    {
        [Description("front")]
        Front,
        [Description("back")]
        Back,
        [Description("null value")]
        NullValue
    }
    /// <summary>
    /// Sides stay null until a matching modifier arrives or a setter runs.
    /// </summary>
    private sprỊ top;
    private sprỊ left;
    private sprỊ bottom;
    private sprỊ right;
    /// <summary>
    /// Nothing in this class assigns zOrder or display after construction, so both report
    /// NullValue; offset changes only through its setter.
    /// </summary>
    private PageBorders.WpageBorderZOrderValue zOrder = PageBorders.WpageBorderZOrderValue.NullValue;
    private PageBorders.WpageBorderDisplayValue display = PageBorders.WpageBorderDisplayValue.NullValue;
    private PageBorders.WpageBorderOffsetValue offset = PageBorders.WpageBorderOffsetValue.NullValue;

    /// <summary>
    /// Getter and setter pairs with no validation; null is accepted for any side.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public sprỊ Top()
    {
        return this.top;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Top(sprỊ value)
    {
        this.top = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public sprỊ Left()
    {
        return this.left;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Left(sprỊ value)
    {
        this.left = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public sprỊ Bottom()
    {
        return this.bottom;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Bottom(sprỊ value)
    {
        this.bottom = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public sprỊ Right()
    {
        return this.right;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Right(sprỊ value)
    {
        this.right = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PageBorders.WpageBorderOffsetValue Offset()
    {
        return this.offset;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Offset(PageBorders.WpageBorderOffsetValue value)
    {
        this.offset = value;
    }

    /// <summary>
    /// Returns false for any opcode other than the eight border ones, leaving all fields as they
    /// were.
    /// </summary>
    internal bool ApplySprm(sprᵽ sprm)
    {
        bool result = true;
        switch ((SprmEnum)sprm.ᜀ().ᜀ())
        {
            // Both forms of the top opcode are handled alike: sprỊ receives the whole modifier and
            // the previous top border is discarded.
            case SprmEnum.sprmSBrcTop80:
            case SprmEnum.sprmSBrcTop:
                {
                    this.top = new sprỊ(sprm);
                    break;
                }
            case SprmEnum.sprmSBrcLeft80:
            case SprmEnum.sprmSBrcLeft:
                {
                    this.left = new sprỊ(sprm);
                    break;
                }
            case SprmEnum.sprmSBrcBottom80:
            case SprmEnum.sprmSBrcBottom:
                {
                    this.bottom = new sprỊ(sprm);
                    break;
                }
            case SprmEnum.sprmSBrcRight80:
            case SprmEnum.sprmSBrcRight:
                {
                    this.right = new sprỊ(sprm);
                    break;
                }
            default:
                result = false;
                break;
        }
        return result;
    }

    /// <summary>
    /// Enum values are passed as they are, so unset ones go out as NullValue.
    /// </summary>
    public sprṀ[] BuildAttributes()
    {
        List<sprṀ> list = new List<sprṀ>();
        list.Add(new sprṀ(PdfNamedAction.DecodeString("", 16),
                                this.zOrder));
        list.Add(new sprṀ(PdfNamedAction.DecodeString("", 16),
                                this.display));
        list.Add(new sprṀ(PdfNamedAction.DecodeString("", 16),
                                this.offset));
        return list.ToArray();
    }

    sprṀ[] ElementBase.ᜀ()
    {
        return this.BuildAttributes();
    }

    /// <summary>
    /// Children come in top, left, bottom, right order, each under the same decoded key.
    /// </summary>
    public spr᷏[] BuildChildItems()
    {
        List<spr᷏> list = new List<spr᷏>();
        list.Add(new spr᷏(PdfNamedAction.DecodeString("", 2),
                                this.top));
        list.Add(new spr᷏(PdfNamedAction.DecodeString("", 2),
                                this.left));
        list.Add(new spr᷏(PdfNamedAction.DecodeString("", 2),
                                this.bottom));
        list.Add(new spr᷏(PdfNamedAction.DecodeString("", 2),
                                this.right));
        return list.ToArray();
    }

    spr᷏[] ElementBase.ᜁ()
    {
        return this.BuildChildItems();
    }

    internal void WriteAttributes(ContentNode node, sprṮ styles, string name)
    {
        // A null or empty name is replaced with a decoded default.
        if (name == null || name.Length == 0)
        {
            name = PdfNamedAction.DecodeString("", 8);
        }
    }
}
