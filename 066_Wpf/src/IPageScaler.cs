/*
 * Declares Apply overloads, by rate or by page, and a viewer delegate.
 */
using System;
using LanvoDex;

interface IPageScaler
{
    void Apply(float _rate);

    void Apply(PdfPageBase _document);
}

internal delegate void ViewerEventHandler(object sender, System.EventArgs e);
