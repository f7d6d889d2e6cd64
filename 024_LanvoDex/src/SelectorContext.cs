/*
 * Carries the element being matched together with a StyleResolver and a ReportBuilder. WithElement
 * builds a new context for another element that shares the same resolver and builder. Dispose
 * clears all three references, after which LanguageTag throws because Document is null.
 */
using System;
using LanvoDex.General.Paper.Css.Model;

sealed partial class SelectorContext : IDisposable
{
    private StyleResolver document;
    private ReportBuilder resources;

    public SelectorContext(DomNode2 s, StyleResolver n, ReportBuilder i)
    {
        document = n;
        resources = i;
        ajos = s;
    }

    public LanguageValue LanguageTag
    {
        get { return Document.Context; }
    }

    public StyleResolver Document
    {
        get { return document; }
    }

    public ReportBuilder Resources
    {
        get { return resources; }
    }

    public DomNode2 Element
    {
        get { return ajos; }
    }

    public SelectorContext WithElement(DomNode2 s)
    {
        return new SelectorContext(s, document, resources);
    }

    public void Dispose()
    {
        document = null;
        resources = null;
        ajos = null;
    }
}
