/*
 * Collects ListFormatSegment children for one named list and writes them to a DocumentWriterBase
 * between StartList and EndList. BuildList turns a ListLevel into segments. For numbered lists it
 * adds one segment per enclosing level before the segment for the level itself. Add rejects any
 * child that is not a segment, which lets Accept treat every child as a ListFormatSegment.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ListItemCollection : BaseVisitor
{
    private string listName;
    private ListType listType;
    private ListLevel listData;
    private int itemCount;

    internal ListItemCollection(string listName, ListLevel listData)
    {
        this.listName = listName;
        // The list type is fixed here from Kind; assigning ListData later does not change
        // ListType.
        this.listType = listData.Kind;
        this.listData = listData;
        this.itemCount = 0;
    }

    internal void BuildList(FormatAttributes attributes, ListLevel level)
    {
        if (level.Kind == ListType.NumberedList)
        {
            for (int length = 0; length < level.Level - 1; length++)
            {
                // The constructor argument is only the initial capacity; the inner loop fills in
                // the first length + 1 numbers.
                ArrayList startAtKeys = new ArrayList(length);
                for (int i = 0; i <= length; i++)
                {
                    startAtKeys.Add(level.Numbers[i]);
                }
                ListLevel formattedList = new ListLevel(level.Marker, startAtKeys);
                FormatAttributes segmentAttributes = new FormatAttributes();
                // The start value is the absolute value of the last number in the prefix, so
                // negative numbers become positive starts.
                segmentAttributes.SetAttribute(FormatAttributeEnum.ListStartAt, Math.Abs((int)startAtKeys[startAtKeys.Count - 1]));
                ListFormatSegment segment = new ListFormatSegment(segmentAttributes, formattedList);
                Add(segment);
            }
            attributes.SetAttribute(FormatAttributeEnum.ListStartAt, Math.Abs((int)level.Numbers[level.Numbers.Count - 1]));
        }
        ListFormatSegment listSegment = new ListFormatSegment(attributes, level);
        Add(listSegment);
    }

    internal override void Add(BaseVisitor item)
    {
        this.itemCount++;
        if (item is ListFormatSegment)
        {
            base.Add(item);
            return;
        }
        // Any non-segment child throws ArgumentException, with a message taken from
        // PdfNamedAction.b.
        throw new ArgumentException(PdfNamedAction.b("", 17));
    }

    internal override void Accept(DocumentWriterBase writer)
    {
        writer.StartList(this.listType, this.listName);
        // The foreach casts each child to ListFormatSegment, which holds only because Add admits
        // nothing else.
        foreach (ListFormatSegment segment in this)
        {
            segment.Write(writer);
        }
        writer.EndList();
    }

    // String format in the list item
    internal string ListName
    {
        get
        {
            return this.listName;
        }
    }

    // Get the type of list
    internal ListType ListType
    {
        get
        {
            return this.listType;
        }
    }

    internal ListLevel ListData
    {
        get
        {
            return this.listData;
        }
        set
        {
            this.listData = value;
        }
    }
}
