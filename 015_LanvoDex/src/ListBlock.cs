/*
 * Collects paragraph style changes for one list and replays them to a drawing target. The
 * constructor stores the list's code, type and format. BuildItems adds a style change for each
 * outer numbered level and then one for the container. Add admits only ParagraphStyleChange nodes,
 * which is what lets Accept cast every child while rendering between StartList and BeginPath.
 */
using System;
using System.Collections;

internal partial class ListBlock : LayoutNode2
{
    internal ListBlock(string inopCode, IListFormat list)
    {
        m_opCode = inopCode;
        m_listType = list.GetListType();
        m_orderedList = list;
        m_orderNumber = 0;
    }

    /// <summary>
    /// For a numbered list, each level below the last gets its own format holding the custom
    /// numbers up to that level, with ListStartAt set to the absolute value of the last one.
    /// Example: ListLevel 3 and numbers [2,-5,7] give [2] starting at 2, then [2,-5] starting at 5,
    /// and the container starts at 7.
    /// </summary>
    internal void BuildItems(AttributeSet containerAttr, IListFormat listFormat)
    {
        if (listFormat.GetListType() == LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType.NumberedList)
        {
            for (int level = 0; level < listFormat.ListLevel - 1; level++)
            {
                ArrayList startAt = new ArrayList(level);

                for (int i = 0; i <= level; i++)
                {
                    startAt.Add(listFormat.CustomizedListNumber[i]);
                }

                IListFormat cmdListFormat = new IListFormat(listFormat.CellPath, startAt);

                AttributeSet levelAttr = new AttributeSet();

                levelAttr.SetAttributeObject(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListStartAt, (object)Math.Abs((int)startAt[startAt.Count - 1]));

                ParagraphStyleChange pCmd = new ParagraphStyleChange(levelAttr, cmdListFormat);

                Add(pCmd);
            }

            containerAttr.SetAttributeObject(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListStartAt, (object)Math.Abs((int)listFormat.CustomizedListNumber[listFormat.CustomizedListNumber.Count - 1]));
        }

        ParagraphStyleChange format = new ParagraphStyleChange(containerAttr, listFormat);

        Add(format);
    }

    internal override void Add(LayoutNode2 cmd)
    {
        m_orderNumber++;

        if (cmd is ParagraphStyleChange)
        {
            base.Add(cmd);
        }
        else
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
    }

    internal override void Accept(IDrawingCommands pr)
    {
        pr.StartList(m_listType, m_opCode);

        // The cast cannot fail on a stored child, since Add throws ArgumentException for any other
        // node type.
        foreach (ParagraphStyleChange cmd in this)
        {
            cmd.Render(pr);
        }

        pr.BeginPath();
    }

    internal string ListName()
    {
        return m_opCode;
    }

    internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType ListType()
    {
        return m_listType;
    }

    internal IListFormat ListFormat()
    {
        return m_orderedList;
    }

    internal void SetListFormat(IListFormat listFormat)
    {
        m_orderedList = listFormat;
    }
}
