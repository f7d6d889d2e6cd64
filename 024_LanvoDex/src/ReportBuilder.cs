/*
 * Holds the page rules, an outline, fonts, resources, actions, settings, notes and a title, each
 * exposed through a property. The collections are created with the builder and returned directly,
 * so callers fill them in place. ToString2 joins pages, outline and actions into one string.
 */
using System.IO;
using System.Text;
using System.Collections.Generic;
using LanvoDex.General;
using LanvoDex.Exceptions;
using LanvoDex.Graphics;
using LanvoDex.Fonts;
using LanvoDex.Security;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using System.Drawing.Imaging;
using LanvoDex.Graphics.Layer;
using LanvoDex.Barcode;
using System.Security.Cryptography.X509Certificates;
using LanvoDex.Grid;

internal class ReportBuilder
{
    private OutlineNode outline = new OutlineNode();
    private List<AtRule> pages = new List<AtRule>();
    private ItemList fonts = new ItemList();
    private ResourceTable resources = new ResourceTable();
    private ActionTable actions = new ActionTable();
    private ItemCollection3 settings = ItemCollection3.Create();
    private IList<IFontDescriptor> notes = new List<IFontDescriptor>();
    private string title;

    internal Outline2 Outline
    {
        get { return outline; }
    }

    internal List<AtRule> Pages
    {
        get { return pages; }
    }

    public ItemList Fonts
    {
        get { return fonts; }
    }

    internal ResourceTable Resources
    {
        get { return resources; }
    }

    internal ActionTable Actions
    {
        get { return actions; }
    }

    public IList<IFontDescriptor> Notes
    {
        get { return notes; }
    }

    public ItemCollection3 Settings
    {
        get { return settings; }
    }

    internal string Title
    {
        get { return title; }
        set { title = value; }
    }

    public string ToString2()
    {
        StringBuilder stringBuilder = new StringBuilder();
        if (Pages.Count > 0)
        {
            // Pages are written in list order with a separator between neighbours and none after
            // the last.
            for (int num = 0; num < Pages.Count; num++)
            {
                AtRule obj = Pages[num];
                // Each page goes in through its string form via Append(object).
                stringBuilder.Append((object)obj);
                if (num != Pages.Count - 1)
                    stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 14));
            }
        }
        // Outline and actions follow the pages and are appended only when their GetCount is
        // nonzero.
        if (Outline.GetCount() != 0)
        {
            stringBuilder.Append(Outline.ToString());
        }
        if (Actions.GetCount() != 0)
            stringBuilder.Append((object)Actions);
        return stringBuilder.ToString();
    }
}
