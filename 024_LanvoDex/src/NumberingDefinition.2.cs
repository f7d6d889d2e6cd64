/*
 * Builds a list-numbering definition from a DocumentContext5. Populate turns each ListLevelInfo of
 * the context's ListDefinition into a ListLevel carrying its per-level properties. It turns each
 * ListTemplate into a ListLevelEntry override that points back to a level by matching FrameCount.
 * GetChildren then emits the list id, the style id, every level and every override, in that order,
 * as named fields. Populate appends to the existing lists, so calling it twice duplicates both
 * levels and overrides.
 */
using System;
using System.Collections;

internal class NumberingDefinition : ActionBase4 {
    private NumberValue listId;

    private NumberValue styleId;

    public NumberValue ListId {
        get {
            return this.listId;
        }
        set {
            this.listId = value;
        }
    }

    public ArrayList Levels {
        get {
            return this.levels;
        }
    }

    public ArrayList Overrides {
        get {
            return this.overrides;
        }
        set {
            this.overrides = value;
        }
    }

    public NumberValue StyleId {
        get {
            return this.styleId;
        }
        set {
            this.styleId = value;
        }
    }

    /// <summary>
    /// When agvw returns null the method leaves both lists unchanged and also skips the override
    /// loop, which itself reads definition.aafm().
    /// </summary>
    public void Populate(DocumentContext5 context) {
        ListDefinition definition = context.agvw();
        if ((definition == null)) {
            return;
        }
        int index;
        for (index = 0; (index < definition.aafm().Count); index = (index + 1)) {
            ListLevelInfo item = ((ListLevelInfo)(definition.aafm()[index]));
            ListLevel n = (new ListLevel());
            this.levels.Add(n);
            n.assm((new BorderSpec((uint)item.FrameCount)));
            // Each level is numbered by its zero-based position in aafm().
            n.asso((new NumberValue(index)));
            // IsFilled wins over IsHidden: a filled level becomes HybridMultilevel, otherwise a
            // hidden one becomes SingleLevel, and any other level becomes Multilevel.
            if (item.IsFilled) {
                n.asso(ListLevel.WlistTypeValues.HybridMultilevel);
            }
            else {
                if (item.IsHidden) {
                    n.asso(ListLevel.WlistTypeValues.SingleLevel);
                }
                else {
                    n.asso(ListLevel.WlistTypeValues.Multilevel);
                }
            }

            n.asso((new BorderSpec(item.StyleFlags)));
            int j;
            // Options and Values are read in parallel by index j, so Values needs at least as many
            // entries as Options.
            for (j = 0; (j < item.Options.Length); j = (j + 1)) {
                ListItemSpec temp = item.Options[j];
                ListLevelProperties properties = (new ListLevelProperties());
                properties.ApplyListLevel(context, temp, j, item.Values[j]);
                n.asss().Add(properties);
            }
        }

        int i;
        for (i = 0; (i < context.agvu().asuj().Count); i = (i + 1)) {
            ListTemplate temp = ((ListTemplate)context.agvu().asuj()[i]);
            ListLevelEntry entry = (new ListLevelEntry());
            // Links the override to the first level whose FrameCount equals the template's qyq(),
            // or to -1 when no level matches.
            entry.apxn((new NumberValue(FindLevelIndex(definition.aafm(), temp.qyq()))));
            // Override numbers are one-based, so the first template gets 1.
            entry.apxo((new NumberValue((i + 1))));
            entry.apxn((new ActionItem()));
            int j;
            for (j = 0; (j < temp.qyr().Length); j = (j + 1)) {
                FlaggedRecord2 record = temp.qyr()[j];
                entry.apxo().yil((new NumberValue((int)record.Kind)));
                entry.apxo().yij((new NumberValue(record.Offset)));
                ListLevelProperties oapp = (new ListLevelProperties());
                // Overrides pass the fixed value 4095, where levels pass the matching entry from
                // item.Values.
                oapp.ApplyListLevel(context, record.Child, j, (short)4095);
                entry.apxo().yik().Add(oapp);
            }
            this.overrides.Add(entry);
        }
    }

    /// <summary>
    /// Linear search that returns the index of the first ListLevelInfo with a matching FrameCount,
    /// or -1 for an empty list or no match; for FrameCounts 5, 7, 7 and a search for 7 it returns
    /// 1.
    /// </summary>
    public static int FindLevelIndex(ArrayList levelInfos, int frameCount) {
        int result = -1;
        for (int i = 0; (i < levelInfos.Count); i = (i + 1)) {
            ListLevelInfo item = ((ListLevelInfo)(levelInfos[i]));
            if ((item.FrameCount == frameCount)) {
                result = i;
                break;
            }
        }

        return result;
    }

    public ChildNode[] GetAttributes() {
        ChildNode[] attributes = (new ChildNode[0]);
        return attributes;
    }

    public FormField[] GetChildren() {
        ArrayList children = (new ArrayList());
        children.Add((new FormField(LanvoDex.Utilities.FontEncoding.name, listId)));
        children.Add((new FormField(LanvoDex.Utilities.FontEncoding.name, styleId)));
        foreach (ListLevel item in levels) {
            children.Add((new FormField(LanvoDex.Utilities.FontEncoding.name, item)));
        }

        foreach (ListLevelEntry item in overrides) {
            children.Add((new FormField(LanvoDex.Utilities.FontEncoding.name, item)));
        }

        return ((FormField[])(children.ToArray(typeof(FormField))));
    }

    /// <summary>
    /// Created with the object and only appended to by Populate; Levels has no setter, while
    /// Overrides can be replaced as a whole.
    /// </summary>
    private ArrayList levels = (new ArrayList());

    private ArrayList overrides = (new ArrayList());
}
