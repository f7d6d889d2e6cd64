/*
 * Builds one SectionItem2 per entry of calculator.apzm.aafz() from the font's outline data, then a
 * LayoutBuilder fed from three entries picked by indices taken from the post table reference.
 * Apply or ApplyTo must run before LookupValue or GetEntries, because items and builder stay null
 * until then. LookupValue searches the built items by name, and GetEntries lists the builder
 * followed by every item.
 */
using System.Collections;
using LanvoDex.Actions;

internal class SectionedLayout : ElementBase
{
    private LayoutBuilder builder;
    private SectionItem2[] items;
    internal void Apply(FontLoader font)
    {
        // Passing null options also skips the SectionRecord search, so every item gets a null
        // record.
        ApplyTo(font, null);
    }
    internal void ApplyTo(FontLoader font, WriterOptions options)
    {
        ChecksumCalculator calculator = font.OutlineParserAccess().amql;
        items = new SectionItem2[calculator.apzm.aafz().Count];
        for (int index = 0; index < calculator.apzm.aafz().Count; index++)
        {
            items[index] = new SectionItem2();
            SectionRecord record = null;
            if (options != null)
            {
                // The loop does not stop at a match, so when several records share the same agsj()
                // value the last matching one wins.
                foreach (SectionRecord candidate in calculator.apzq().aima())
                {
                    if (candidate.agsj() == index)
                    {
                        record = candidate;
                    }
                }
            }
            // The as cast yields null for an entry that is not a ShapeDefinition, and that null is
            // passed on to ipu.
            items[index].ipu(calculator.apzm.aafz()[index] as ShapeDefinition, options, record);
        }
        builder = new LayoutBuilder();
        Reference reference = font.PostTable().aerh().akjv();
        // The three indices from asut() select entries of the same list; an entry that is not a
        // ShapeDefinition is skipped and its builder call is not made.
        ShapeDefinition firstShape = calculator.apzm.aafz()[(int) reference.asut().akht()] as ShapeDefinition;
        if (firstShape != null)
        {
            builder.aaci(firstShape.agup());
        }
        ShapeDefinition secondShape = calculator.apzm.aafz()[(int) reference.asut().akhu()] as ShapeDefinition;
        if (secondShape != null)
        {
            builder.aach(secondShape.agup());
        }
        ShapeDefinition thirdShape = calculator.apzm.aafz()[(int) reference.asut().akhv()] as ShapeDefinition;
        if (thirdShape != null)
        {
            builder.aacg(thirdShape.agup());
        }
    }
    internal string LookupValue(string name)
    {
        int key = 15;
        foreach (SectionItem2 item in items)
        {
            // Returns on the first item whose ips() equals name: formatted together with ipt()
            // when that is non-null, otherwise name itself. No match gives an empty string.
            if (item.ips() == name)
            {
                if (item.ipt() != null)
                {
                    return string.Format(PdfNamedAction.b("", key), name, item.ipt());
                }
                return name;
            }
        }
        return "";
    }
    public ChildNode[] GetChildNodes()
    {
        return new ChildNode[0];
    }
    public ActionItem[] GetEntries()
    {
        ArrayList arrayList;
        int key = 15;
        arrayList = new ArrayList();
        arrayList.Add(new ActionItem(PdfNamedAction.b("", key), builder));
        foreach (SectionItem2 item in items)
        {
            arrayList.Add(new ActionItem(PdfNamedAction.b("", key), item));
        }
        return (ActionItem[])arrayList.ToArray(typeof(ActionItem));
    }
    public SectionedLayout()
    {
    }
}
