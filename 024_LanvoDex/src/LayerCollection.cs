/*
 * Keeps two parallel views of a layer group: the PDF array of references (Items) and a list of
 * LayerEntry wrappers (Entries) used for lookups. The constructor wraps each reference already in
 * the array. AddLayer and RemoveLayer change both views together. Every lookup is a linear scan
 * that compares case-insensitively under the current culture and stops at the first match.
 */
using System;
using System.Collections.Generic;
using LanvoDex;

internal class LayerCollection : DestinationObject
{
    /// <summary>
    /// This is the array passed to the constructor, not a copy, so adding to it changes the array
    /// stored in the document.
    /// </summary>
    public PdfArray Items;
    /// <summary>
    /// Holds one wrapper per reference in Items, in the same order when loaded from an existing
    /// array.
    /// </summary>
    public List<LayerEntry> Entries;

    public LayerCollection(PdfArray layerGroup)
    {
        this.Items = layerGroup;
        this.Entries = new List<LayerEntry>();
        // With a null group, Entries starts empty but Items stays null, so AddLayer would throw on
        // Items.Add.
        if (layerGroup != null)
        {
            // Every element must be a PdfReference, or the foreach cast throws. Each loaded entry
            // is wrapped with the flag false.
            foreach (PdfReference reference in layerGroup)
            {
                this.Entries.Add(new LayerEntry(reference.GetObject() as PdfDictionary, false));
            }
        }
    }

    public PdfObject2 AddLayer(string id, string name, bool visible)
    {
        // Names are unique ignoring case. Adding "Notes" when "NOTES" exists changes nothing and
        // returns null.
        if (!ContainsName(name))
        {
            LayerEntry entry = new LayerEntry(id, name, visible);
            PdfObject2 reference = new PdfReference(entry);
            this.Items.Add(reference);
            this.Entries.Add(entry);
            return reference;
        }
        return null;
    }

    public PdfObject2 RemoveLayer(string id)
    {
        PdfObject2 reference = null;
        LayerEntry entry = FindById(id);
        if (entry != null)
        {
            // A new reference wraps the found entry and is returned, so callers such as
            // RegroupLayer can remove the same reference from other arrays. Only the first entry
            // with this id is removed.
            reference = new PdfReference(entry);
            Items.Remove(reference);
            Entries.Remove(entry);
        }
        return reference;
    }

    public PdfObject2 GetItems()
    {
        return Items;
    }

    public bool ContainsName(string name)
    {
        bool found = false;
        foreach (LayerEntry entry in this.Entries)
        {
            if (entry.GetName().Equals(name, StringComparison.CurrentCultureIgnoreCase))
            {
                found = true;
                break;
            }
        }
        return found;
    }

    public List<PageLayerDefine> GetLayerDefines()
    {
        List<PageLayerDefine> defines = new List<PageLayerDefine>();
        if (Entries != null)
        {
            foreach (LayerEntry entry in Entries)
            {
                // Each define is created with true, whatever the entry's own visibility.
                defines.Add(new PageLayerDefine(entry.GetName(), entry.GetId(), true));
            }
        }
        return defines;
    }

    public string GetLayerNameById(string id)
    {
        // An unknown id yields an empty string rather than null.
        string text = "";
        foreach (LayerEntry entry in Entries)
        {
            if (entry.GetId().Equals(id, StringComparison.CurrentCultureIgnoreCase))
            {
                text = entry.GetName();
                break;
            }
        }
        return text;
    }

    public LayerEntry FindByName(string name)
    {
        LayerEntry result = null;
        foreach (LayerEntry entry in Entries)
        {
            if (entry.GetName().Equals(name, StringComparison.CurrentCultureIgnoreCase))
            {
                result = entry;
                break;
            }
        }
        return result;
    }

    public LayerEntry FindById(string id)
    {
        LayerEntry result = null;
        foreach (LayerEntry entry in Entries)
        {
            if (entry.GetId().Equals(id, StringComparison.CurrentCultureIgnoreCase))
            {
                result = entry;
                break;
            }
        }
        return result;
    }
}
