/*
 * Releases the writer's held references, turns the page rotation into degrees, flattens a name
 * dictionary from the document catalog into a lookup table, and reads a text name from a field
 * dictionary. Dispose6 and the finalizer handle teardown. The other methods all read PDF
 * dictionaries, resolving an indirect reference into its target object before use. Every
 * dictionary key is produced by PdfNamedAction.b from an encoded string and a selector number.
 */
using System;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;

internal partial class AppearanceWriter : IDisposable
{
    /// <summary>
    /// Runs only when the garbage collector finalizes the object, and passes false to Dispose7.
    /// </summary>
    ~AppearanceWriter()
    {
        this.Dispose7(false);
    }

    /// <summary>
    /// Each null check makes repeated calls harmless. contentElements is emptied before the
    /// reference is dropped, so any other holder of the same list also sees it empty.
    /// </summary>
    internal void Dispose6()
    {
        if (this.resources != null)
        {
            this.resources = null;
        }
        if (this.contentElements != null)
        {
            this.contentElements.Clear();
            this.contentElements = null;
        }
    }

    /// <summary>
    /// Returns 0 when there is no page or when the rotation is none of the three listed values. For
    /// example, RotateAngle270 yields 270.
    /// </summary>
    private int GetRotationAngle()
    {
        int angle = 0;
        if (this.page != null)
        {
            if (this.page.Rotation == PdfPageRotateAngle.RotateAngle90)
            {
                angle = 90;
            }
            else if (this.page.Rotation == PdfPageRotateAngle.RotateAngle180)
            {
                angle = 180;
            }
            else if (this.page.Rotation == PdfPageRotateAngle.RotateAngle270)
            {
                angle = 270;
            }
        }
        return angle;
    }

    /// <summary>
    /// When the catalog lacks the key, the result is an empty table. Otherwise the catalog entry is
    /// resolved whether it is stored directly or as an indirect reference. If it contains a nested
    /// entry under the same key, that nested dictionary is used instead.
    /// </summary>
    private PropertyBag3 BuildDestinationTable()
    {
        int num = 0;
        PropertyBag3 table = new PropertyBag3();
        if (!this.page.Page.Document.Catalog.ContainsName(PdfNamedAction.b("\x0010rsxp9y", num)))
        {
            return table;
        }
        PdfObjectDictionary names = null;
        if (this.page.Page.Document.Catalog.izy(PdfNamedAction.b("\x0010rsxp9y", num)) is PdfObjectDictionary)
        {
            names = this.page.Page.Document.Catalog.izy(PdfNamedAction.b("\x0010rsxp9y", num)) as PdfObjectDictionary;
        }
        else if (this.page.Page.Document.Catalog.izy(PdfNamedAction.b("\x0010rsxp9y", num)) is IndirectObjectEntry)
        {
            names = (this.page.Page.Document.Catalog.izy(PdfNamedAction.b("\x0010rsxp9y", num)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
        }
        if (names != null && names.ContainsName(PdfNamedAction.b("\x0010rsxp9y", num)))
        {
            names = names.izy(PdfNamedAction.b("\x0010rsxp9y", num)) as PdfObjectDictionary;
        }
        // If names is null, or a group does not resolve to a dictionary, the exception is
        // swallowed. The table is then returned with whatever entries were added before the
        // failure.
        try
        {
            foreach (KeyValuePair<PdfName, IEnabledState> entry in names.GetEntries())
            {
                // Matching entries hold a group dictionary, and that group's items are added
                // individually to the table under their own keys. Every other entry is added as a
                // single value.
                if (entry.Key.Encoded() == PdfNamedAction.b("\x0010rsxp9y", num)
                    || entry.Key.Encoded() == PdfNamedAction.b("\x0010rsxp9y", num))
                {
                    IEnabledState value = entry.Value;
                    PdfObjectDictionary group;
                    if (value is IndirectObjectEntry)
                    {
                        group = (value as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                    }
                    else
                    {
                        group = value as PdfObjectDictionary;
                    }
                    foreach (KeyValuePair<PdfName, IEnabledState> item in group.GetEntries())
                    {
                        IEnabledState itemValue = item.Value;
                        if (itemValue is IndirectObjectEntry)
                        {
                            itemValue = (itemValue as IndirectObjectEntry).GetOrCreateObject();
                        }
                        // Items are wrapped in a FontLoader2 bound to the page only when a page
                        // exists. Otherwise the resolved raw object is stored.
                        if (entry.Key.Encoded() == PdfNamedAction.b("\x0010rsxp9y", num) && this.page != null)
                        {
                            table.Add(item.Key.Encoded(), new FontLoader2(this.page.Page, itemValue));
                        }
                        else
                        {
                            table.Add(item.Key.Encoded(), itemValue);
                        }
                    }
                }
                else
                {
                    IEnabledState value = entry.Value;
                    if (value is IndirectObjectEntry)
                    {
                        // Indirect values are resolved first, so the table holds the target
                        // objects rather than references.
                        value = (value as IndirectObjectEntry).GetOrCreateObject();
                    }
                    table.Add(entry.Key.Encoded(), value);
                }
            }
        }
        catch (Exception)
        {
        }
        return table;
    }

    /// <summary>
    /// The key test decides the source of the name. Both branches return the text of the PdfString
    /// stored under the key. If the value is missing or is not a PdfString, the result is null.
    /// </summary>
    private string BuildPathName(PdfObjectDictionary field)
    {
        int num = 11;
        string name = null;
        PdfString text = null;
        if (field.ContainsName(PdfNamedAction.b("\x0010rsxp9y", num)))
        {
            text = field.izy(PdfNamedAction.b("\x0010rsxp9y", num)) as PdfString;
            if (text != null)
            {
                name = text.GetText();
            }
            return name;
        }
        if (!field.ContainsName(PdfNamedAction.b("\x0010rsxp9y", num)))
        {
            text = field.izy(PdfNamedAction.b("\x0010rsxp9y", num)) as PdfString;
            if (text != null)
            {
                name = text.GetText();
            }
            return name;
        }
        PdfObjectDictionary parent = (field.izy(PdfNamedAction.b("\x0010rsxp9y", num)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
        while (parent.ContainsName(PdfNamedAction.b("\x0010rsxp9y", num)))
        {
            if (parent.ContainsName(PdfNamedAction.b("\x0010rsxp9y", num)))
            {
                if (name == null)
                {
                    name = (parent.izy(PdfNamedAction.b("\x0010rsxp9y", num)) as PdfString).GetText();
                }
                else
                {
                    name = string.Format(PdfNamedAction.b("\x0010rsxp9y", num), (parent.izy(PdfNamedAction.b("\x0010rsxp9y", num)) as PdfString).GetText(), name);
                }
            }
            parent = (parent.izy(PdfNamedAction.b("\x0010rsxp9y", num)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
        }
        if (parent.ContainsName(PdfNamedAction.b("\x0010rsxp9y", num)))
        {
            if (name == null)
            {
                name = (parent.izy(PdfNamedAction.b("\x0010rsxp9y", num)) as PdfString).GetText();
            }
            else
            {
                name = string.Format(PdfNamedAction.b("\x0010rsxp9y", num), (parent.izy(PdfNamedAction.b("\x0010rsxp9y", num)) as PdfString).GetText(), name);
            }
            name += string.Format(PdfNamedAction.b("\x0010rsxp9y", num), (field.izy(PdfNamedAction.b("\x0010rsxp9y", num)) as PdfString).GetText());
        }
        return name;
    }
}
