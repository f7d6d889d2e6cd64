/*
 * Holds the items of one numbered or bulleted list and replays them to a block visitor between
 * BeginList and EndList. BuildItems creates the items and passes each through Add, which accepts
 * only ListItem and counts every call.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System;
using System.Collections;

internal partial class OrderedListBlock : ListItemBase
{
    /// <summary>
    /// 用来实例化一个有序或无序列表
    /// </summary>
    /// <param name="name">列表的开始编号,如果为无序列表，此参数应置为空</param>
    /// <param name="source">列表的格式，有序或无序</param>
    internal OrderedListBlock(string name, ListInfo source)
    {
        this.name = name;

        this.listType = source.ListType;

        this.source = source;

        this.itemCount = 0;
    }

    /// <summary>
    /// 构造此列表，使得此列表可以最大程度的包含多个子级列表
    /// </summary>
    /// <param name="attributes">此列表最外层的格式化类</param>
    /// <param name="info">列表的详细格式</param>
    internal void BuildItems(AttributeSet attributes, ListInfo info)
    {
        // A numbered list gets one item per outer level, each carrying the levels up to that depth
        // and starting at that level's absolute number, and then one item with the full info. For
        // example, Levels [2, -1, 4] adds items starting at 2 and at 1, then the full item
        // starting at 4.
        if (info.ListType == ListType.NumberedList)
        {
            for (int level = 0; level < info.LevelCount - 1; level++)
            {
                // The argument is only the initial capacity; the list is filled by the inner loop.
                ArrayList lists = new ArrayList(level);

                for (int j = 0; j <= level; j++)
                {
                    lists.Add(info.Levels[j]);
                }

                ListInfo levelInfo = new ListInfo(info.Style, lists);

                AttributeSet levelAttributes = new AttributeSet();

                // Each level entry is cast to int, so it must be a boxed int; Math.Abs turns a
                // negative entry into a positive start number.
                levelAttributes.SetAttribute(FormatAttributeEnum.ListStartAt, Math.Abs((int)lists[lists.Count - 1]));

                var levelItem = new ListItem(levelAttributes, levelInfo);

                this.Add(levelItem);
            }

            attributes.SetAttribute(FormatAttributeEnum.ListStartAt, Math.Abs((int)info.Levels[info.Levels.Count - 1]));
        }

        var item = new ListItem(attributes, info);

        this.Add(item);
    }

    internal override void Add(ListItemBase item)
    {
        int a = 19;

        this.itemCount++;

        if (item is ListItem)
            base.Add(item);
        else
            throw new ArgumentException(PdfNamedAction.b("", a));
    }

    internal override void Accept(IBlockVisitor visitor)
    {
        visitor.BeginList(this.listType, this.name);

        // The foreach casts each element to ListItem as it goes, which holds for every item that
        // came in through Add.
        foreach (ListItem item in this)
        {
            item.Accept(visitor);
        }

        visitor.EndList();
    }

    /// <summary>
    /// 此列表起始的编号
    /// </summary>
    internal string Name
    {
        get { return this.name; }
    }

    /// <summary>
    /// 列表的格式,有序或无序
    /// </summary>
    internal ListType ListType
    {
        get { return this.listType; }
    }

    /// <summary>
    /// 此列表的最外层格式
    /// </summary>
    internal ListInfo Source
    {
        get { return this.source; }
        set { this.source = value; }
    }
}
