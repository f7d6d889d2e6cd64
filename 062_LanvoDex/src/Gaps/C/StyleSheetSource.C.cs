// The style sheet text the style resolver parses, and the loader it reads @import targets with; written from their callers.
using System.Collections.Generic;

// A style sheet handed to StyleResolver.ParseStyleSheet (FontFaceRule3/ActionBuilder3 CreateXxx, StyleSource2, NamedElement):
// it holds one StyleSource, set by the subclass while loading (kxa) and read by the resolver (GetSource).
internal abstract class ActionResult
{
    private StyleSource source;

    protected ActionResult()
    {
    }

    internal StyleSource GetSource()
    {
        return this.source;
    }

    protected void kxa(StyleSource value)
    {
        this.source = value;
    }
}

// A style sheet from its text (new CssSourceBase(text)); InlineStyleSource overrides the load to read the text as an
// attribute style. Append gathers further sheets into one ValueList, so StyleResolver parses them once.
internal class CssSourceBase : ActionResult
{
    public CssSourceBase(string text)
    {
        this.__n5feceb66ffc86f38d952786c(text);
    }

    protected virtual void __n5feceb66ffc86f38d952786c(string text)
    {
        this.kxa(new CustomSource(text));
    }

    internal void Append(ActionResult other)
    {
        ValueList list = this.GetSource() as ValueList;
        if (list == null)
        {
            list = new ValueList();
            if (this.GetSource() != null)
            {
                list.Add(this.GetSource());
            }
            this.kxa(list);
        }
        list.Add(other.GetSource());
    }
}

// The resource loader StyleSheetParser reads an @import target with (linkManager.Load(this, new TextEventArgs(url)));
// 015 UriResourceLoader implements it (under the name FontLoader).
internal interface IResourceSource
{
    EncodedPayload Load(object sender, TextEventArgs e);
}

// The field half of 015 ValueList.cs (a list of style sources read as one; its items and constructor).
internal partial class ValueList
{
    private readonly List<StyleSource> items = new List<StyleSource>();

    internal ValueList()
        : base(string.Empty)
    {
    }
}
