/// <summary>
/// Keeps an ordered list of Widget and Section children together with one FieldSet, and turns them
/// into output for an IDocumentContext and a ContentStream. Children are added one at a time with
/// AddField and AddSection, or the whole list is replaced with SetChildren. BuildActions pairs each
/// child, and then the FieldSet, with a name from PdfNamedAction.b. WriteAll drives the output: it
/// nests a new ContentStream in the given one, fills it through WriteStandard, adds six more nested
/// streams that WriteFiltered fills, and finally lets every Widget and Section child write into the
/// first nested stream. SetDictionary must be called before WriteFiltered's flag test can pass,
/// because the FieldSet is dereferenced after that test.
/// </summary>
internal class FieldGroup : IDocumentContext
{
    /// <summary>
    /// Holds Widget and Section objects in insertion order, and duplicates are kept. That order
    /// decides the order of the BuildActions result and the order in which children write in
    /// WriteAll.
    /// </summary>
    private System.Collections.ArrayList items = new System.Collections.ArrayList();
    /// <summary>
    /// Stays null until SetDictionary is called. BuildActions appends it even then, and
    /// WriteFiltered dereferences it once its flag test passes.
    /// </summary>
    private FieldSet fieldSet;

    /// <summary>
    /// Gets the list of fields and sections of this group.
    /// </summary>
    public System.Collections.ArrayList Children()
    {
        // Returns the live list, not a copy, so any change the caller makes to it shows up in this
        // group.
        return this.items;
    }

    /// <summary>
    /// Sets the list of fields and sections of this group.
    /// </summary>
    public void SetChildren(System.Collections.ArrayList value)
    {
        // Replaces the list reference. A null value would make AddField, AddSection and the later
        // foreach loops throw.
        this.items = value;
    }

    /// <summary>
    /// Gets the dictionary.
    /// </summary>
    public FieldSet Dictionary()
    {
        return this.fieldSet;
    }

    /// <summary>
    /// Sets the dictionary.
    /// </summary>
    public void SetDictionary(FieldSet value)
    {
        this.fieldSet = value;
    }

    internal void AddField(Widget Field)
    {
        this.items.Add(Field);
    }

    internal void AddSection(Section fieldWidget)
    {
        this.items.Add(fieldWidget);
    }

    sprḼ[] IDocumentContext.ᜀ()
    {
        return this.ListEntries();
    }

    public sprḼ[] ListEntries()
    {
        // Always empty, whatever children the group holds.
        return new sprḼ[0];
    }

    spr᷊[] IDocumentContext.ᜁ()
    {
        return this.BuildActions();
    }

    public spr᷊[] BuildActions()
    {
        var widgetList = new System.Collections.ArrayList();
        // Only Widget and Section entries produce a pair, and any other object in the list is
        // skipped.
        foreach (var obj in this.items)
        {
            var addChildImpl = obj as Widget;
            if (addChildImpl != null)
            {
                widgetList.Add(new spr᷊(
                    LanvoDex.Actions.PdfNamedAction.b("", 1),
                    addChildImpl));
                continue;
            }
            var widget = obj as Section;
            if (widget != null)
            {
                widgetList.Add(new spr᷊(
                    LanvoDex.Actions.PdfNamedAction.b("", 1),
                    widget));
            }
        }
        // The FieldSet is appended last on every call, even when there are no children or it is
        // still null, so the result always has at least one element. For example, two widgets and
        // one section give four pairs.
        widgetList.Add(new spr᷊(
            LanvoDex.Actions.PdfNamedAction.b("", 1),
            this.fieldSet));
        return (spr᷊[])(widgetList.ToArray(typeof(spr᷊)));
    }

    internal void WriteStandard(
        ContentStream dictionary,
        sprṪ xrefTable)
    {
        // The same argument is passed to every PdfNamedAction.b call below, so all five sprḘ
        // entries come from calls with identical arguments.
        var i = 13;
        dictionary.ᜀ(new sprḘ(LanvoDex.Actions.PdfNamedAction.b("", i), LanvoDex.Actions.PdfNamedAction.b("", i)));
        dictionary.ᜀ(new sprḘ(LanvoDex.Actions.PdfNamedAction.b("", i), LanvoDex.Actions.PdfNamedAction.b("", i)));
        dictionary.ᜀ(new sprḘ(LanvoDex.Actions.PdfNamedAction.b("", i), LanvoDex.Actions.PdfNamedAction.b("", i)));
        dictionary.ᜀ(new sprḘ(LanvoDex.Actions.PdfNamedAction.b("", i), LanvoDex.Actions.PdfNamedAction.b("", i)));
        dictionary.ᜀ(new sprḘ(LanvoDex.Actions.PdfNamedAction.b("", i), LanvoDex.Actions.PdfNamedAction.b("", i)));
    }

    internal void WriteFiltered(
        ContentStream dictionary,
        sprṪ xrefTable,
        string flattenAnnotationFlag,
        pq.WTypeValue type)
    {
        var i = 2;
        // Widgets are written only when the flag matches and the FieldSet's ᜂ() value exists with
        // the requested type. Because the flag is compared first, fieldSet is not touched when the
        // flag differs.
        if (flattenAnnotationFlag == LanvoDex.Actions.PdfNamedAction.b("", i)
            && this.fieldSet.ᜂ() != null
            && this.fieldSet.ᜂ().ᜃ() == type)
        {
            bool isValid = true;
            foreach (var obj1 in this.items)
            {
                var fieldItem1 = obj1 as Widget;
                // Only Widget children count here; sections are skipped. A widget is also skipped
                // when any link of its ᜁ().ᜇ().ᜂ() chain is null or the type differs.
                if (fieldItem1 == null
                    || fieldItem1.ᜁ() == null
                    || fieldItem1.ᜁ().ᜇ() == null
                    || fieldItem1.ᜁ().ᜇ().ᜂ() == null
                    || fieldItem1.ᜁ().ᜇ().ᜂ().ᜃ() != type)
                {
                    continue;
                }
                fieldItem1.ᜁ().ᜇ().ᜂ().ᜀ(dictionary, xrefTable);
                // Cleared as soon as any widget has written, and that is what allows the
                // FieldSet's own entry to be written after the loop.
                isValid = false;
            }
            // The FieldSet part is written only after at least one widget wrote. With no matching
            // widget, this block puts nothing into dictionary.
            if (!isValid && this.fieldSet.ᜂ().ᜃ() == type)
            {
                this.fieldSet.ᜂ().ᜀ(dictionary, xrefTable);
            }
        }

        // Follows the same pattern as the block above, but uses the ᜁ() branch of the FieldSet and
        // of each widget's ᜇ() value.
        if (flattenAnnotationFlag == LanvoDex.Actions.PdfNamedAction.b("", i)
            && this.fieldSet.ᜁ() != null
            && this.fieldSet.ᜁ().ᜃ() == type)
        {
            bool isValid = true;
            foreach (var obj2 in this.items)
            {
                var fieldItem2 = obj2 as Widget;
                if (fieldItem2 == null
                    || fieldItem2.ᜁ() == null
                    || fieldItem2.ᜁ().ᜇ() == null
                    || fieldItem2.ᜁ().ᜇ().ᜁ() == null
                    || fieldItem2.ᜁ().ᜇ().ᜁ().ᜃ() != type)
                {
                    continue;
                }
                fieldItem2.ᜁ().ᜇ().ᜁ().ᜀ(dictionary, xrefTable);
                isValid = false;
            }
            if (!isValid && this.fieldSet.ᜁ().ᜃ() == type)
            {
                this.fieldSet.ᜁ().ᜀ(dictionary, xrefTable);
            }
        }
    }

    internal void WriteAll(
        ContentStream dictionary,
        sprṪ xrefTable,
        spr⃨ options)
    {
        var i = 17;
        // formDic is added to the caller's stream before any entries are written into it.
        var formDic = new ContentStream(
            LanvoDex.Actions.PdfNamedAction.b("", i));
        dictionary.ᜀ(ContentStream.ᜀ(formDic));
        this.WriteStandard(formDic, xrefTable);
        var buttonDic = new ContentStream(
            LanvoDex.Actions.PdfNamedAction.b("", i));
        buttonDic.ᜀ(new sprḘ(LanvoDex.Actions.PdfNamedAction.b("", i), LanvoDex.Actions.PdfNamedAction.b("", i)));
        formDic.ᜀ(ContentStream.ᜀ(buttonDic));
        // Six nested streams are made in turn, and each gets one sprḘ entry before WriteFiltered
        // runs. The first two are filtered with WTypeValue.First and the other four with
        // WTypeValue.Odd.
        this.WriteFiltered(
            buttonDic,
            xrefTable,
            LanvoDex.Actions.PdfNamedAction.b("", i),
            pq.WTypeValue.First);
        buttonDic = new ContentStream(
            LanvoDex.Actions.PdfNamedAction.b("", i));
        buttonDic.ᜀ(new sprḘ(LanvoDex.Actions.PdfNamedAction.b("", i), LanvoDex.Actions.PdfNamedAction.b("", i)));
        formDic.ᜀ(ContentStream.ᜀ(buttonDic));
        this.WriteFiltered(
            buttonDic,
            xrefTable,
            LanvoDex.Actions.PdfNamedAction.b("", i),
            pq.WTypeValue.First);
        buttonDic = new ContentStream(
            LanvoDex.Actions.PdfNamedAction.b("", i));
        buttonDic.ᜀ(new sprḘ(LanvoDex.Actions.PdfNamedAction.b("", i), LanvoDex.Actions.PdfNamedAction.b("", i)));
        formDic.ᜀ(ContentStream.ᜀ(buttonDic));
        this.WriteFiltered(
            buttonDic,
            xrefTable,
            LanvoDex.Actions.PdfNamedAction.b("", i),
            pq.WTypeValue.Odd);
        buttonDic = new ContentStream(
            LanvoDex.Actions.PdfNamedAction.b("", i));
        buttonDic.ᜀ(new sprḘ(LanvoDex.Actions.PdfNamedAction.b("", i), LanvoDex.Actions.PdfNamedAction.b("", i)));
        formDic.ᜀ(ContentStream.ᜀ(buttonDic));
        this.WriteFiltered(
            buttonDic,
            xrefTable,
            LanvoDex.Actions.PdfNamedAction.b("", i),
            pq.WTypeValue.Odd);
        buttonDic = new ContentStream(
            LanvoDex.Actions.PdfNamedAction.b("", i));
        buttonDic.ᜀ(new sprḘ(LanvoDex.Actions.PdfNamedAction.b("", i), LanvoDex.Actions.PdfNamedAction.b("", i)));
        formDic.ᜀ(ContentStream.ᜀ(buttonDic));
        this.WriteFiltered(
            buttonDic,
            xrefTable,
            LanvoDex.Actions.PdfNamedAction.b("", i),
            pq.WTypeValue.Odd);
        buttonDic = new ContentStream(
            LanvoDex.Actions.PdfNamedAction.b("", i));
        buttonDic.ᜀ(new sprḘ(LanvoDex.Actions.PdfNamedAction.b("", i), LanvoDex.Actions.PdfNamedAction.b("", i)));
        formDic.ᜀ(ContentStream.ᜀ(buttonDic));
        this.WriteFiltered(
            buttonDic,
            xrefTable,
            LanvoDex.Actions.PdfNamedAction.b("", i),
            pq.WTypeValue.Odd);
        // Children write last, into formDic rather than into the caller's stream. Only sections
        // receive options, and entries of any other type are ignored.
        foreach (var obj1 in this.Children())
        {
            var fieldItem = obj1 as Widget;
            if (fieldItem != null)
            {
                fieldItem.ᜁ(formDic, xrefTable);
                continue;
            }
            var fieldWidget = obj1 as Section;
            if (fieldWidget != null)
            {
                fieldWidget.ᜀ(formDic, xrefTable, options);
            }
        }
    }
}
