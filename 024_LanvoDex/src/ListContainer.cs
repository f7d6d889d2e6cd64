/*
 * Groups list items under one name and list type and replays them to a document visitor.
 * BuildItems turns a FormatKeyProvider into ListFormatMatcher children: for a numbered list it
 * adds one per outer level, then the item itself. Add rejects any other element so that Accept can
 * treat every child as a matcher. Accept calls the visitor once before the children and once after
 * them.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal partial class ListContainer : ElementGroup
{

    internal ListContainer(string A_0, FormatKeyProvider A_1)
    {

        this.name = A_0;
        this.listType = A_1.asrq();
        this.items = A_1;
        this.itemCount = 0;
    }

    internal void BuildItems(ColumnLayout A_0, FormatKeyProvider A_1)
    {
        // For a numbered list with asro() levels, each outer level gets its own matcher. Its
        // provider holds the asrr() prefix up to that level and starts at that entry's absolute
        // value. For example, asro()=3 and asrr()=[1,2,-5] give start values 1 and 2, then 5 for
        // A_0.
        if (A_1.asrq() == LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType.NumberedList)
        {
            for (int level = 0; level < A_1.asro() - 1; level++)
            {
                ArrayList prefix = new ArrayList(level);
                for (int i = 0; i <= level; i++)
                {
                    prefix.Add(A_1.asrr()[i]);
                }

                FormatKeyProvider provider = new FormatKeyProvider(A_1.asrn(), prefix);
                ColumnLayout layout = new ColumnLayout();
                layout.aoeh(FormatAttributeEnum.ListStartAt, System.Math.Abs((int)prefix[prefix.Count - 1]));
                this.Add(new ListFormatMatcher(layout, provider));
            }

            A_0.aoeh(FormatAttributeEnum.ListStartAt, System.Math.Abs((int)A_1.asrr()[A_1.asrr().Count - 1]));
        }

        this.Add(new ListFormatMatcher(A_0, A_1));
    }

    internal override void Add(ElementGroup A_0)
    {
        this.itemCount++;
        // Only ListFormatMatcher children are allowed, because the foreach in Accept casts every
        // child to that type.
        if (!(A_0 is ListFormatMatcher))
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
        base.Add(A_0);
    }

    internal override void Accept(IDocumentVisitor A_0)
    {
        // Children are visited in the order their Add calls were made.
        A_0.__n5feceb66ffc86f38d952786c(this.listType, this.name);
        foreach (ListFormatMatcher matcher in this)
        {
            matcher.__n5feceb66ffc86f38d952786c(A_0);
        }
        A_0.__n2c624232cdd221771294dfbb();
    }

    internal string Name()
    {

        {
            return this.name;
        }
    }

    internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType ListType()
    {
        return this.listType;
    }

    internal FormatKeyProvider Items()
    {
        return this.items;
    }

    internal void Items(FormatKeyProvider A_0)
    {

        {
            this.items = A_0;
        }
    }
}
