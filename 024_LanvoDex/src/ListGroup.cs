internal partial class ListGroup: ElementList2
{
    /// <summary>
    /// Takes the list type from the level definition and starts the item count at zero.
    /// </summary>
    internal ListGroup(string A_0, ListLevel2 A_1)
    {
        label = A_0;
        listType = A_1.ListKind();
        definition = A_1;
        itemCount = 0;
    }
    /// <summary>
    /// For a numbered list, this first adds one element per enclosing level, each built from the
    /// leading level numbers. It then sets ListStartAt on A_0 from the last level number and adds
    /// A_0; other lists add only A_0. For example, Level 3 with numbers 2, -1, 4 adds [2] starting
    /// at 2 and [2, -1] starting at 1, then A_0 starting at 4.
    /// </summary>
    internal void BuildItems(FormatAttributes A_0, ListLevel2 A_1)
    {
        if (A_1.ListKind() == LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType.NumberedList)
        {
            for (int a = 0; a < A_1.Level() - 1; a++)
            {
                System.Collections.ArrayList tabs = new System.Collections.ArrayList(a);
                for (int i = 0; i <= a; i++)
                {
                    tabs.Add(A_1.LevelNumbers()[i]);
                }

                ListLevel2 b = new ListLevel2(A_1.Text(), tabs);

                FormatAttributes v = new FormatAttributes();
                v.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListStartAt, System.Math.Abs((int)tabs[tabs.Count - 1]));
                FormatElement a1 = new FormatElement(v, b);
                Add(a1);
            }

            A_0.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListStartAt, System.Math.Abs((int)A_1.LevelNumbers()[A_1.LevelNumbers().Count - 1]));
        }

        FormatElement a0 = new FormatElement(A_0, A_1);
        Add(a0);
    }

    /// <summary>
    /// Only FormatElement items are accepted and any other element throws ArgumentException, which
    /// lets Accept cast every item.
    /// </summary>
    internal override void Add(ElementList2 A_0)
    {
        itemCount++;
        if (A_0 is FormatElement)
        {
            base.Add(A_0);
            return;
        }

        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 2));
    }
    /// <summary>
    /// Starts the list with its type and label, writes each element, then calls BeginGroup.
    /// </summary>
    internal override void Accept(IPageWriter A_0)
    {
        A_0.StartList(listType, label);
        foreach (FormatElement a in this)
        {
            a.WriteTo(A_0);
        }
        A_0.BeginGroup();
    }

    internal string Label() { return label; }
    internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType ListType() { return listType; }
    internal ListLevel2 Definition() { return definition; }
    internal void Definition(ListLevel2 A_0) { definition = A_0; }
}
