/*
 * Maps each HtmlElement value to a name string and gives that name to attribute objects. A static
 * Hashtable is filled on the first read of AttributeNames, one entry per listed HtmlElement
 * member, through Register. GetName then reads that table, and the constructor stores the result
 * so that Name returns it without another lookup. The table is shared by all instances. Once the
 * field is set, later reads skip the fill. The name strings come from PdfNamedAction.b, so this
 * class holds no literal names.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Reflection.Emit;
using System.Resources;
using System.Security.Permissions;
using System.Security.Cryptography;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;

/// <summary>
/// Holds one resolved name and nothing else; the element passed in is not kept, only the string
/// found for it.
/// </summary>
internal class HtmlAttribute
{
    /// <summary>
    /// The lookup happens here, so the first HtmlAttribute constructed triggers the building of the
    /// whole shared table. An element that was never registered gives a null name rather than an
    /// error.
    /// </summary>
    public HtmlAttribute(HtmlElement A_0)
    {
        this.name = GetName(A_0);
    }

    /// <summary>
    /// Returns the name captured at construction without reading the table again, so it stays the
    /// same for the object's lifetime.
    /// </summary>
    internal string Name
    {
        get
        {
            return this.name;
        }
    }

    /// <summary>
    /// The name comes first and the element second, but the table is keyed by the element, so
    /// lookups go from HtmlElement to string and not back.
    /// </summary>
    private static void Register(string A_0, HtmlElement A_1)
    {
        // Hashtable.Add throws ArgumentException when the key is already present, so registering
        // the same HtmlElement twice fails while the table is first built, and that exception
        // comes out of whichever call first read AttributeNames.
        AttributeNames.Add(A_1, A_0);
    }

    /// <summary>
    /// Register and GetName reach the table only through this property, so the fill runs before any
    /// lookup or insert made from outside it.
    /// </summary>
    private static Hashtable AttributeNames
    {
        get
        {
            if (HtmlAttribute.attributeNames == null)
            {
                // The field is assigned before the Register calls because Register itself reads
                // AttributeNames; with the field already non-null, that inner read returns this
                // same table instead of starting another build.
                HtmlAttribute.attributeNames = new Hashtable();
                // Each call stores, under one HtmlElement member, the string that PdfNamedAction.b
                // returns for the given arguments; the entries listed here are the only keys
                // GetName can resolve.
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Align);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Alt);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Background);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Bgcolor);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Border);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Bordercolor);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Cellpadding);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Cellspacing);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Checked);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Class);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Color);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Cols);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Colspan);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Disabled);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Height);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Href);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Id);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Face);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Language);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Maxlength);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Multiple);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Name);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Nowrap);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.ReadOnly);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Rows);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Rowspan);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Rel);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Selected);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Size);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Src);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Style);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Tabindex);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Target);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Title);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Type);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Valign);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Value);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Width);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.CharSet);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.HttpEquiv);
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Content);
                // This is the last entry. An element added to HtmlElement also needs a line here,
                // or attributes built from it get a null Name.
                Register(LanvoDex.Actions.PdfNamedAction.b("\u0000\u0000\u0001\u0004\u0006\u0003\u0001\u0004\u0002\u0005^UZ [\\ERT\\_^_Rg]a\\", 14), HtmlElement.Data);
            }

            // The first-call path and all later calls end here, returning the same Hashtable
            // instance.
            return HtmlAttribute.attributeNames;
        }
    }

    /// <summary>
    /// Hashtable's indexer gives null for an absent key rather than throwing, and casting null to
    /// string is allowed, so a missing entry becomes a null name.
    /// </summary>
    private static string GetName(HtmlElement A_0)
    {
        return (string)AttributeNames[A_0];
    }

    /// <summary>
    /// Set only in the constructor.
    /// </summary>
    private string name;
    /// <summary>
    /// Backing field for AttributeNames; null until the first read of that property.
    /// </summary>
    private static Hashtable attributeNames;
}
