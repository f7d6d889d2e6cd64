/*
 * Holds page elements in a hash table that maps each element to an index, plus a bounding
 * rectangle whose location can be read and moved. Text- and font-related overrides return fixed
 * neutral values such as empty strings, zero, false and an undefined font style, and one of them
 * returns 1. Enumeration works only through GetEnumerator over the table. The direct enumerator
 * members throw InvalidOperationException, so callers must take an enumerator rather than step the
 * group itself.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class PageElementGroup : sprῴ, System.Collections.IEnumerable, System.Collections.IEnumerator
{
    /// <summary>
    /// Starts with an empty table, a fresh settings object and an empty rectangle, so the getters
    /// below return non-null objects before anything is added.
    /// </summary>
    internal PageElementGroup()
    {
        this.dzo = new System.Collections.Hashtable();
        this.dzn = new spr᪻();
        this.dzm = RectangleF.Empty;
    }

    internal override System.Drawing.PointF ᜂ()
    {
        System.Drawing.PointF result;
        result = dzm.Location;
        return result;
    }

    internal override void ᜀ(System.Drawing.PointF A_0)
    {
        // Only the position changes; width and height stay as they are, so a group whose rectangle
        // was never resized keeps zero size.
        dzm.Location = A_0;
    }

    internal override System.Drawing.RectangleF ᜆ()
    {
        System.Drawing.RectangleF result;
        result = dzm;
        return result;
    }

    internal override System.String ᜋ()
    {
        System.String result;
        result = "";
        return result;
    }

    internal override System.Single ᜅ()
    {
        System.Single result;
        result = 0F;
        return result;
    }

    internal override System.Drawing.PointF ᜑ()
    {
        System.Drawing.PointF result;
        {
            var bounds = new System.Drawing.RectangleF();
            bounds = ᜆ();
            // Center of the bounds: for X=10, Y=20, Width=100, Height=40 this gives (60, 40).
            result = new System.Drawing.PointF((bounds.Width / 2) + ᜆ().X, (ᜆ().Height / 2) + ᜆ().Y);
            return result;
        }
    }

    internal override System.Single ᜍ()
    {
        System.Single result;
        result = 0F;
        return result;
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle ᜈ()
    {
        LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle result;
        result = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        return result;
    }

    internal override System.String ᜏ()
    {
        System.String result;
        result = "";
        return result;
    }

    internal override System.Single ᜐ()
    {
        System.Single result;
        result = 1F;
        return result;
    }

    public override System.Collections.IEnumerator GetEnumerator()
    {
        System.Collections.IEnumerator result;
        // Enumerating a Hashtable yields DictionaryEntry pairs (element as key, index as value) in
        // no guaranteed order.
        result = this.GetElements().GetEnumerator();
        return result;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        // The cast to the base type still dispatches virtually, so this reaches the override
        // above.
        return (this as sprῴ).GetEnumerator();
    }

    public override System.Boolean MoveNext()
    {
        {
            int messageKey = 15;
            // The group cannot be stepped as its own enumerator; every direct MoveNext call
            // throws.
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
        }
    }

    bool System.Collections.IEnumerator.MoveNext()
    {
        return (this as sprῴ).MoveNext();
    }

    public override void Reset()
    {
        {
            int messageKey = 18;
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
        }
    }

    void System.Collections.IEnumerator.Reset()
    {
        (this as sprῴ).Reset();
    }

    internal override void ᜀ(sprᱳ A_0)
    {
    }

    internal void AddElement(spr᫉ element, int index)
    {
        // The element is the key, so Hashtable.Add throws ArgumentException for an element already
        // added and ArgumentNullException for null.
        this.GetElements().Add(element, index);
    }

    internal spr᪻ GetSettings()
    {
        spr᪻ result;
        result = this.dzn;
        return result;
    }

    internal void SetSettings(spr᪻ settings)
    {
        // Replaces the stored reference without checks, so null is accepted and later returned by
        // GetSettings.
        this.dzn = settings;
    }

    internal override System.Boolean ᜎ()
    {
        System.Boolean result;
        result = false;
        return result;
    }

    public override System.Object ᜄ()
    {
        {
            int messageKey = 0;
            // Reading this member on a group always throws, like MoveNext and Reset.
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
        }
    }

    internal override System.Single ᜉ()
    {
        System.Single result;
        result = 0;
        return result;
    }

    internal override System.Boolean ᜊ()
    {
        System.Boolean result;
        result = false;
        return result;
    }

    internal System.Collections.Hashtable GetElements()
    {
        System.Collections.Hashtable result;
        result = this.dzo;
        return result;
    }
}
