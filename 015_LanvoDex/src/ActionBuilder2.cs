/*
 * Reads action elements from XML into container nodes. CreateToggleAction and
 * CreateDestinationAction each check the reader's current element name and return null on a
 * mismatch. Otherwise they call nkl with the reader and fill a new PathBuilder6 or
 * ChartStyleBuilder through ReadChildren. ReadChildren dispatches each child element by name to
 * one of four helper readers, or recurses for nested styles. Each helper is built on first use
 * from nkk() and can be replaced through its setter. Children are read from the base class field
 * nkj, not from the method argument.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class ActionBuilder2 : ActionBase
{
    /// <summary>
    /// The four helper fields stay null until their getter first runs or a setter assigns them.
    /// Assigning null makes the next get build a fresh default from nkk().
    /// </summary>
    private ActionSlots linkWriter;

    private IActionHost styleWriter;

    private IActionWriter2 actionWriter;

    private IMapper annotationWriter;

    public ActionBuilder2(ActionContext actionContext)
        : base(actionContext)
    {
    }

    [SpecialName]
    public IActionWriter2 ActionWriter()
    {
        if (actionWriter == null)
        {
            actionWriter = new ChartPartReader2(nkk());
        }
        return actionWriter;
    }

    [SpecialName]
    public void ActionWriter(IActionWriter2 value)
    {
        actionWriter = value;
    }

    [SpecialName]
    public IActionHost StyleWriter()
    {
        if (styleWriter == null)
        {
            styleWriter = new NamedActionHandler(nkk());
        }
        return styleWriter;
    }

    [SpecialName]
    public void StyleWriter(IActionHost value)
    {
        styleWriter = value;
    }

    [SpecialName]
    public ActionSlots LinkWriter()
    {
        if (linkWriter == null)
        {
            linkWriter = new ActionSlots(nkk());
        }
        return linkWriter;
    }

    [SpecialName]
    public void LinkWriter(ActionSlots value)
    {
        linkWriter = value;
    }

    [SpecialName]
    public IMapper AnnotationWriter()
    {
        if (annotationWriter == null)
        {
            annotationWriter = new DmlTextReader(nkk());
        }
        return annotationWriter;
    }

    [SpecialName]
    public void AnnotationWriter(IMapper value)
    {
        annotationWriter = value;
    }

    internal PathBuilder6 CreateToggleAction(XmlContentReader reader)
    {
        // Only an element whose local name equals the name returned by PdfNamedAction.b qualifies.
        // Nothing is consumed before this check, so a null result leaves the reader where it was.
        if (reader.LocalName() != LanvoDex.Actions.PdfNamedAction.b("", 11))
        {
            return null;
        }
        nkl(reader);
        PathBuilder6 result = new PathBuilder6();
        ReadChildren(result);
        return result;
    }

    internal ChartStyleBuilder CreateDestinationAction(XmlContentReader reader)
    {
        if (reader.LocalName() != LanvoDex.Actions.PdfNamedAction.b("", 8))
        {
            return null;
        }
        nkl(reader);
        ChartStyleBuilder result = new ChartStyleBuilder();
        ReadChildren(result);
        return result;
    }

    private void ReadChildren(ContainerNode2 container)
    {
        // The loop runs only while nkj.IsStartElement returns true for the name captured here,
        // before any child is read.
        string parentName = nkj.LocalName();
        while (nkj.IsStartElement(parentName))
        {
            string text = nkj.LocalName();
            // An element with a null name is skipped through nkn, and the loop checks its
            // condition again.
            if (text == null)
            {
                nkn();
                continue;
            }

            // The name-to-case table is built once and cached in the static SymbolTables.apla, so
            // every instance and every later call reuses it.
            if (SymbolTables.apla == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), 0);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), 1);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), 2);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), 3);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), 4);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), 5);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), 6);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), 7);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 16), 8);
                SymbolTables.apla = dictionary;
            }

            int value;
            // Names absent from the table are skipped with nkn, the same as the default case.
            if (!SymbolTables.apla.TryGetValue(text, out value))
            {
                nkn();
                continue;
            }

            switch (value)
            {
                // Case 0 hands both the reader and the container to LinkWriter, which works on the
                // container itself. Cases 1 and 2 are both read as clip regions.
                case 0:
                    LinkWriter().__n5feceb66ffc86f38d952786c(nkj, container);
                    break;
                case 1:
                    ReadClipRegion(container);
                    break;
                case 2:
                    ReadClipRegion(container);
                    break;
                // Case 3 recurses: a new ChartStyleBuilder is filled from the nested element and
                // then added to the current container.
                case 3:
                    ReadNestedStyle(container);
                    break;
                case 4:
                    ReadPaper(container);
                    break;
                // Case 5 sets the style only when the container is a ChartStyleBuilder. For any
                // other container, no reader method is called in this case.
                case 5:
                    if (container is ChartStyleBuilder)
                    {
                        ((ChartStyleBuilder)container).Style(AnnotationWriter().__n5feceb66ffc86f38d952786c(nkj));
                    }
                    break;
                case 6:
                // Cases 6 to 8 share one call to nkm.
                case 7:
                case 8:
                    nkm();
                    break;
                default:
                    nkn();
                    break;
            }
        }
    }

    private void ReadPaper(ContainerNode2 container)
    {
        PaperRenderer paper = StyleWriter().__n5feceb66ffc86f38d952786c(nkj);
        container.AddChild(paper);
    }

    private void ReadNestedStyle(ContainerNode2 container)
    {
        ChartStyleBuilder style = new ChartStyleBuilder();
        ReadChildren(style);
        container.AddChild(style);
    }

    private void ReadClipRegion(ContainerNode2 container)
    {
        ClipRegionRenderer region = ActionWriter().__n5feceb66ffc86f38d952786c(nkj);
        container.AddChild(region);
    }
}
