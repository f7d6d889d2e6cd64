#pragma warning disable

using System;

internal abstract class PdfEvent : ContentElement
{
    protected PdfEvent()
    {
    }

    /// <summary>
    /// Gibt die in der Liste enthaltenen Objekte zurück.
    /// </summary>
    public ContentElement this[int index]
    {
        get { return (ContentElement)this._elements[index]; }
    }

    /// <summary>
    /// Gibt die Anzahl der Elemente in der Liste zurück.
    /// </summary>
    public int Count
    {
        get { return this._elements.Count; }
    }

    /// <summary>
    /// Übergibt alle enthaltenen Objekte an den Besucher.
    /// </summary>
    public override void Accept(IShapeVisitor visitor)
    {
        for (int idx = 0; idx < this._elements.Count; idx++)
        {
            ContentElement value = (ContentElement)this._elements[idx];
            value.Accept(visitor);
        }
    }

    /// <summary>
    /// Fügt an der angegebenen Position eine Referenz in die Liste ein.
    /// </summary>
    public void Insert(int index, ContentElement value)
    {
        value.SetParent(this);
        this._elements.Insert(index, value);
    }

    /// <summary>
    /// Fügt einen Wert in die Liste ein.
    /// </summary>
    public int Add(ContentElement value)
    {
        value.SetParent(this);
        return this._elements.Add(value);
    }

    /// <summary>
    /// Fügt die elemente einzeln an das Ende dieser Liste an.
    /// </summary>
    public void AddRange(ContentElement[] values)
    {
        foreach (ContentElement obj in values)
            Add(obj);
    }

    /// <summary>
    /// Entfernt das Element mit der angegebenen Indexposition aus dieser Liste.
    /// </summary>
    public void RemoveAt(int index)
    {
        if (index < 0 || index >= _elements.Count)
            throw new ArgumentOutOfRangeException("index");

        this._elements.RemoveAt(index);
    }

    /// <summary>
    /// Entfernt alle Elemente aus der Liste.
    /// </summary>
    public void Clear()
    {
        this._elements.Clear();
    }

    /// <summary>
    /// Gibt den nullbasierten Index der ersten Instanz dieser Liste zurück.
    /// </summary>
    public int IndexOf(ContentElement value)
    {
        return this._elements.IndexOf(value);
    }

    /// <summary>
    /// Gibt die tatsächliche Liste der Objekte zurück.
    /// </summary>
    public System.Collections.ArrayList GetItems()
    {
        return this._elements;
    }

    /// <summary>
    /// Erzeugt eine neue Kopie dieses Objektes.
    /// </summary>
    public override ContentElement Clone()
    {
        PdfEvent seq = (PdfEvent)MemberwiseClone();
        seq._elements = new System.Collections.ArrayList();
        for (int idx = 0; idx < _elements.Count; idx++)
        {
            ContentElement item = (ContentElement)this._elements[idx];
            seq._elements.Insert(idx, item.Clone());
        }
        return seq;
    }

    /// <summary>
    /// Das Feld, das die Objekte dieser Liste enthält.
    /// </summary>
    System.Collections.ArrayList _elements = new System.Collections.ArrayList();
}
