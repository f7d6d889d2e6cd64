/*
 * Writes sheet records on behalf of an EntryCollection7 owner, holding a list of entries, an
 * extern-reference mode and a RecordList built from the owner. The one-argument constructor seeds
 * the entry list with a default BorderSettings holding one PivotGroupItem, while the two-argument
 * form leaves the list empty; both start in mode const_2 with the renderer flag set.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Core.Spreadsheet.DataModel;
using System.Collections;
internal partial class SheetWriter
{
    internal EntryCollection7 owner;

    internal ArrayList entries; 

    internal int index;

    internal ExternRefType mode;

    internal RecordList renderer;
    internal SheetWriter(EntryCollection7 source) 
    {
        owner = source;
        if (entries == null)
        {
            entries = new ArrayList();
        }
        // The default entry is fully built here, with its item given 65534, false and a list
        // holding 0, before it is stored as the first entry.
        BorderSettings borderSettings = new BorderSettings();
        borderSettings.alsv(false);
        PivotGroupItem item = new PivotGroupItem();
        borderSettings.alsp.Add(item);
        item.iai(65534);
        item.iaf(false);
        item.hzq = new ArrayList();
        item.hzq.Add(0);
        entries.Add(borderSettings);
        mode = ExternRefType.const_2;
        // The renderer is tied to the owner's anth value and gets aydr set to true in both
        // constructors.
        renderer = new RecordList(source.anth);
        renderer.aydr = true;
    }

    internal SheetWriter(EntryCollection7 source, bool withoutDefaults) 
    {
        owner = source;
        if (entries == null)
        {
            entries = new ArrayList();
        }
        mode = ExternRefType.const_2;
        renderer = new RecordList(source.anth);
        renderer.aydr = true;
    }

    public RecordList Renderer() 
    {
        return renderer;
    }

    public ExternRefType Mode() 
    {
        return mode;
    }

    public void Mode(ExternRefType value) 
    {
        mode = value;
    }
}
