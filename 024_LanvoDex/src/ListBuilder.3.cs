/*
 * Builds a list as a sequence of ListItem children and replays them to a document visitor. The
 * list type comes from the definition given at construction. For a numbered list, BuildList first
 * adds one item per earlier level, each holding a prefix of the definition's anmw() entries,
 * before the item for the full definition. Accept brackets the visits to these items between two
 * visitor calls.
 */
using System;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System.Collections;

internal class ListBuilder : LayoutNode
{
    private ListType listType;
    private int itemCount;
    private ListDefinition definition;
    private string name;

    internal ListBuilder(string name, ListDefinition iterator)
    {
        this.name = name;
        // listType is fixed here; assigning Definition later does not change it.
        listType = iterator.anmy();
        definition = iterator;
        this.itemCount = 0;
    }
    internal void BuildList(FormatAttributes attributes, ListDefinition iterator)
    {
        if (iterator.anmy() == ListType.NumberedList)
        {
            // Example: with anmv() returning 3 and anmw() holding 1, -2, 5, the loop adds items
            // for the prefixes [1] (start 1) and [1, -2] (start 2), then the final item starts at
            // 5.
            for (int index = 0; index < iterator.anmv() - 1; index++)
            {
                // The constructor argument is only the initial capacity; the list fills through
                // the inner loop.
                ArrayList arrayList = new ArrayList(index);
                for (int number = 0; number <= index; number++)
                {
                    arrayList.Add(iterator.anmw()[number]);
                }
                ListDefinition listIterator = new ListDefinition(iterator.anmx(), arrayList);
                FormatAttributes levelAttributes = new FormatAttributes();
                // ListStartAt is set to the absolute value of the prefix's last entry, and the
                // unboxing cast throws InvalidCastException if that entry is not a boxed int.
                levelAttributes.ajna(FormatAttributeEnum.ListStartAt, System.Math.Abs((int)arrayList[arrayList.Count - 1]));
                ListItem listFormatTable = new ListItem(levelAttributes, listIterator);
                AddItem(listFormatTable);
            }
            // The caller's attributes object is changed in place, and only for numbered lists;
            // other list types get just the single final item with untouched attributes.
            attributes.ajna(FormatAttributeEnum.ListStartAt, System.Math.Abs((int)iterator.anmw()[iterator.anmw().Count - 1]));
        }
        ListItem lastItem = new ListItem(attributes, iterator);
        AddItem(lastItem);
    }

    internal override void AddItem(LayoutNode pair)
    {
        // The count is increased before the type check, so a rejected node still adds to
        // itemCount.
        itemCount++;
        if (pair is ListItem)
        {
            base.AddItem(pair);
        }
        else
        {
            throw new ArgumentException("PR.error.general.unknown");
        }
    }

    /// <summary>
    /// The first visitor call receives the type and name before any item, the second comes after
    /// the last one, and the cast inside the loop depends on AddItem admitting only ListItem nodes.
    /// </summary>
    internal override void Accept(IDocumentVisitor formattable)
    {
        formattable.__n5feceb66ffc86f38d952786c(listType, name);
        ListItem pair;
        foreach (LayoutNode node in this)
        {
            pair = (ListItem)node;
            pair.Accept(formattable);
        }
        formattable.__n2c624232cdd221771294dfbb();
    }

    internal string Name
    {
        get
        {
            return this.name;
        }
    }

    internal ListType ListType
    {
        get
        {
            return listType;
        }
    }

    internal ListDefinition Definition
    {
        get
        {
            return definition;
        }
        set
        {
            this.definition = value;
        }
    }
}
