/*
 * Reads an XML element whose local name matches one of three accepted names and builds a
 * ShapeRenderer from its child elements. Each child's name is looked up in a shared keyword table,
 * and the resulting number picks which helper reads that child into the shape. The helpers are
 * created from Context() the first time they are used, unless one was assigned earlier through its
 * property. SetReader has to run before CreateAction, because every later read goes through
 * Reader.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Reads a shape element and its child elements.
/// </summary>
internal class NamedActionParser3 : ActionHandlerBase, IActionHandler
{
    private DmlColorSettingsWriter valueWriter;
    /// <summary>
    /// Holds the shape built by the latest successful match. Each match replaces it with a new
    /// instance.
    /// </summary>
    private ShapeRenderer action;
    private IProvider sourceReader;
    private IPageProvider entryWriter;
    private IAdapter listReader;

    public NamedActionParser3(ActionContext context) : base(context)
    {
    }

    /// <summary>
    /// Gets or sets the reader of the shape style.
    /// </summary>
    public IProvider SourceReader
    {
        // Creates a default provider from Context() on first read. Assigning null makes the next
        // read create a fresh one.
        get
        {
            if (sourceReader == null)
            {
                sourceReader = new DefaultProvider(Context());
            }
            return sourceReader;
        }
        set
        {
            sourceReader = value;
        }
    }

    /// <summary>
    /// Gets or sets the writer of the black-and-white settings.
    /// </summary>
    public DmlColorSettingsWriter ValueWriter
    {
        get
        {
            if (valueWriter == null)
            {
                valueWriter = new DmlColorSettingsWriter(Context());
            }
            return valueWriter;
        }
        set
        {
            valueWriter = value;
        }
    }

    /// <summary>
    /// Gets or sets the reader of the shape content.
    /// </summary>
    public IPageProvider EntryWriter
    {
        get
        {
            if (entryWriter == null)
            {
                entryWriter = new ActionEntryWriter(Context());
            }
            return entryWriter;
        }
        set
        {
            entryWriter = value;
        }
    }

    /// <summary>
    /// Gets or sets the reader of the content entries.
    /// </summary>
    public IAdapter ListReader
    {
        get
        {
            if (listReader == null)
            {
                listReader = new NamedActionVisitor(Context());
            }
            return listReader;
        }
        set
        {
            listReader = value;
        }
    }

    /// <summary>
    /// Reads the shape at the current element.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <returns>The shape, or null if the element is not a shape or cannot be read.</returns>
    public ShapeRenderer __n5feceb66ffc86f38d952786c(XmlStreamReader reader)
    {
        ShapeRenderer result;
        // Stores the reader for CreateAction and the helpers, which read through Reader rather
        // than through this parameter.
        SetReader(reader);
        try
        {
            string value = reader.LocalName();
            // Only these three element names produce a shape. Any other name, or a null name,
            // returns null without reading further.
            if (value != null
                && (value == LanvoDex.Actions.PdfNamedAction.b(",.8d(/(&.06&/9(/*(1&/;&09", 1)
                    || value == LanvoDex.Actions.PdfNamedAction.b("d91`vb310`ffc1;", 1)
                    || value == LanvoDex.Actions.PdfNamedAction.b("c843jd450jaa8/", 1)))
            {
                CreateAction();
                result = action;
            }
            else
            {
                result = null;
            }
        }
        catch (Exception)
        {
            // Any exception, including one thrown by a helper partway through, turns into a null
            // result. The field may still hold the partly built shape.
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Creates the shape from the child elements of the current element.
    /// </summary>
    private void CreateAction()
    {
        action = new ShapeRenderer();
        string elementName = Reader.LocalName();
        // Moves through the children of the element named at the start and stops at that element's
        // end.
        while (Reader.ReadUntilElement(elementName))
        {
            string name = Reader.LocalName();
            int value;
            if (name == null)
            {
                // A child without a name is skipped whole so that the loop can reach the next
                // sibling.
                DisposeReader();
                continue;
            }
            // The table is built on the first call and then reused by every later call.
            if (KeywordTables.LookupTable103 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(7);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("e9fa(e00bea145>08", 10), 0);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("a90`p8893b10f97c=", 10), 1);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("4&969&5=(896%c", 10), 2);
                table.Add(LanvoDex.Actions.PdfNamedAction.b(";d8e%5?5=&&d=", 10), 3);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("#225&b4#6302f9e3", 10), 4);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("cfe%=393", 10), 5);
                table.Add(LanvoDex.Actions.PdfNamedAction.b("3(98%54+5$", 10), 6);
                KeywordTables.LookupTable103 = table;
            }
            if (!KeywordTables.LookupTable103.TryGetValue(name, out value))
            {
                // Children whose names are not in the table are skipped the same way.
                DisposeReader();
                continue;
            }
            switch (value)
            {
                case 0:
                    ValueWriter.WriteBlackWhiteSettings(Reader, action);
                    break;
                case 1:
                    // A later child with the same name replaces the style read earlier.
                    action.Style = SourceReader.__n5feceb66ffc86f38d952786c(Reader);
                    break;
                case 2:
                    // Replaces any content set earlier, including a PlotArea created by case 3 or
                    // 4.
                    action.SetContent(EntryWriter.__n5feceb66ffc86f38d952786c(Reader));
                    break;
                case 3:
                    // Creates a PlotArea only if no content exists yet. Content read earlier by
                    // case 2 is kept and extended.
                    if (action.GetContent() == null)
                    {
                        action.SetContent(new PlotArea());
                    }
                    ((ActionEntryWriter)EntryWriter).ahpe(Reader, action.GetContent().atcd(), LanvoDex.Actions.PdfNamedAction.b(";&-9(e5e5`72;0`;#299#8(31(65", 10));
                    break;
                case 4:
                    if (action.GetContent() == null)
                    {
                        action.SetContent(new PlotArea());
                    }
                    // The result of Translate is passed to atcd on the current content.
                    action.GetContent().atcd(ListReader.Translate(Reader));
                    break;
                case 5:
                case 6:
                    // Names mapped to 5 or 6 call CloseReader instead of DisposeReader.
                    CloseReader();
                    break;
                default:
                    DisposeReader();
                    break;
            }
        }
    }
}
