/*
 * Holds an owner, a list of entries, a mode and a filtered record table built over the owner's
 * worksheet. The first constructor seeds one default entry, and the flag constructor leaves the
 * entry list empty.
 */
using System;
using System.Collections;

internal class SheetBuilder
{

    internal EntryCollection8 Owner;

    internal System.Collections.ArrayList Entries;

    internal int Sequence;

    internal AnchorMode ModeCode;

    internal RecordTable Serializer;

    internal SheetBuilder(EntryCollection8 spa)
    {
        Owner = spa;
        if (Entries == null)
            Entries = new System.Collections.ArrayList();
        // Seeds one inactive entry whose single non-custom format spans 65534 and holds the one
        // item 0.
        RecordFlags2 pel = new RecordFlags2();
        pel.SetActive(false);
        CellFormat6 pda = new CellFormat6();
        pel.Formats.Add(pda);
        pda.Span(65534);
        pda.IsCustom(false);
        pda.Items = new ArrayList();
        pda.Items.Add(0);
        Entries.Add(pel);

        ModeCode = AnchorMode.Circle;
        Serializer = new RecordTable(spa.worksheet);
        Serializer.IsFiltered = true;
    }

    internal SheetBuilder(EntryCollection8 spa, bool flag)
    {
        Owner = spa;
        if (Entries == null)
            Entries = new System.Collections.ArrayList();
        // Unlike the first constructor, no default entry is added here.
        ModeCode = AnchorMode.Circle;
        Serializer = new RecordTable(spa.worksheet);
        Serializer.IsFiltered = true;
    }

    public AnchorMode Mode
    {
        get
        {
            return ModeCode;
        }
        set
        {
            ModeCode = value;
        }
    }

    public RecordTable Serializer2
    {
        get
        {
            return Serializer;
        }
    }


}
