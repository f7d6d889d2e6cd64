/*
 * Lays out a group by running the shared format rules, then sorting the builder's cursors. Cursors
 * already in the group are skipped, floating item sources go to DocumentState's floating list,
 * items the visitor accepts join the group, and anything else throws. Afterwards each
 * ElementLayout among builder.Elements() is added to the flow. The method always returns true.
 */
using LanvoDex;
using System;

internal class ShapeElementCollector : AbstractPageLayout
{
    private ElementVisitor visitor;
    internal ShapeElementCollector(DocumentContext2 context) : base(context)
    {
        this.visitor = RuleFactory.CreateVisitor(context);
    }

    protected override bool LayoutElements(LayoutBuilder builder, ElementGroup2 group)
    {
        bool flag = true;
        AbstractPageLayout.ApplyFormatRules(builder, group);
        foreach (CellCursor item in builder)
        {
            if (group.Contains(item))
            {
                continue;
            }
            FloatingItemSource source = item.Current() as FloatingItemSource;
            if (source != null)
            {
                this.AddFloatingItem(source);
            }
            else if (this.visitor.Accepts(item.Current()))
            {
                group.Add(item);
            }
            else
            {
                // Items handled before the throw stay in the group or the floating list.
                throw new InvalidOperationException(spr4036.akel(0x279a0, 0x1bab3b4d));
            }
        }
        if (builder.Elements() != null)
        {
            foreach (CellCursor element in builder.Elements())
            {
                ElementLayout layout = element.Current() as ElementLayout;
                if (layout != null)
                {
                    this.AddElementToFlow(layout);
                }
            }
        }
        return flag;
    }

    private void AddFloatingItem(FloatingItemSource source)
    {
        // Each source is wrapped in a ValueForwarder before it is stored.
        DocumentState.FloatingItems().Add(new ValueForwarder(source));
    }
}
