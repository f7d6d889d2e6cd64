/*
 * Keeps the visibility settings for a group of layers: a name, a base visibility, two arrays of
 * layer references marked on or off, an intent flag set and an outline. A group is either built
 * new from a name or loaded from an existing dictionary through ReadProperties. Changes to layers
 * go through UpdateVisibility and RemoveEntry, which edit the two arrays. WriteProperties copies
 * all the state back into the dictionary, both when the dictionary raises its changing event and
 * before Content hands the dictionary out.
 */
using System;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.Graphics.Layer;

internal class LayerGroup : IProvider2
{
    private PdfFileWriter writer;

    /// <summary>
    /// The dictionary that Content returns. It is refilled from the fields below rather than edited
    /// directly.
    /// </summary>
    private PdfObjectDictionary properties;

    private string name;

    /// <summary>
    /// Visibility that a layer gets when neither onArray nor offArray holds it.
    /// </summary>
    private PdfVisibility baseState;

    /// <summary>
    /// References to layers forced on. UpdateVisibility keeps a layer it has just moved out of
    /// offArray.
    /// </summary>
    private PdfArray2 onArray;

    private PdfArray2 offArray;

    private PdfIntent intent;

    private PdfLayerOutline outline;

    /// <summary>
    /// Starts a group with base state On, intent View, empty on and off arrays and an outline built
    /// from the writer. Only the name is null-checked.
    /// </summary>
    internal LayerGroup(string name, PdfFileWriter writer)
    {
        if (name == null)
            throw new ArgumentNullException(PdfNamedAction.b("Store/Store/S/Nők/Összes/Nők ruházat", 17), PdfNamedAction.b("Store/Store/S/Nők/Összes/Nők ruházat", 17));
        this.writer = writer;
        this.properties = new PdfObjectDictionary();
        this.name = name;
        this.baseState = PdfVisibility.On;
        this.onArray = new PdfArray2();
        this.offArray = new PdfArray2();
        this.intent = PdfIntent.View;
        this.outline = new PdfLayerOutline(this.writer);
        // The handler is attached only after every field is set, because OnPropertiesChanging
        // writes all of them.
        this.properties.AddChanging(new ChangeHandler(this.OnPropertiesChanging));
    }

    internal LayerGroup(PdfObjectDictionary properties, PdfFileWriter writer)
    {
        this.writer = writer;
        this.properties = properties;
        // Fields are loaded from the given dictionary before the handler is attached.
        this.ReadProperties();
        this.properties.AddChanging(new ChangeHandler(this.OnPropertiesChanging));
    }

    internal PdfLayerOutline GetOutline()
    {
        // Each call replaces the stored outline with a new one built from the writer, so entries
        // added to the previous outline are no longer written.
        this.outline = new PdfLayerOutline(this.writer);
        return this.outline;
    }

    /// <summary>
    /// Records the layer's visibility in the arrays and adds it to the outline. A call with one
    /// argument binds to the overload below, because C# prefers the candidate that needs no default
    /// argument.
    /// </summary>
    internal void AddLayer(PdfLayer layer, PdfVisibility visibility = PdfVisibility.On)
    {
        this.UpdateVisibility(layer, visibility);
        this.outline.AddEntry(layer);
    }

    internal void AddLayer(PdfLayer layer)
    {
        // Takes the layer out of both arrays, so the group's base state decides its visibility.
        this.RemoveLayer(layer);
        this.outline.Register(layer);
    }

    internal PdfVisibility GetVisibility(PdfLayer layer)
    {
        return this.GetVisibility(((IProvider2)layer).Content());
    }

    internal void SetVisibility(PdfLayer layer, PdfVisibility visibility)
    {
        this.UpdateVisibility(layer, visibility);
    }

    /// <summary>
    /// Scans items in order and checks only indirect references and IndirectObjectEntry items. Each
    /// is resolved through writer.WriteObject and compared to entry by reference identity, not by
    /// content. Returns the first matching index, or -1; direct items never match.
    /// </summary>
    private int FindEntry(PdfArray2 array, IEnabledState entry)
    {
        for (int index = 0; index < array.ItemCount(); ++index)
        {
            if (array.akro(index) is IndirectReference || array.akro(index) is IndirectObjectEntry)
            {
                PdfObjectDictionary dictionary = this.writer.WriteObject(array.akro(index)) as PdfObjectDictionary;
                if (dictionary != null && (object)entry == (object)dictionary)
                    return index;
            }
        }
        return -1;
    }

    private PdfVisibility GetVisibility(IEnabledState entry)
    {
        // Starts from the base state, then lets the arrays override it, with offArray checked
        // last. Example: base Off and the layer in onArray gives On; base On and the layer in
        // offArray gives Off; a layer in both arrays ends Off.
        PdfVisibility pdfVisibility = this.baseState;
        if (pdfVisibility != PdfVisibility.On && this.FindEntry(this.onArray, entry) >= 0)
            pdfVisibility = PdfVisibility.On;
        if (pdfVisibility != PdfVisibility.Off && this.FindEntry(this.offArray, entry) >= 0)
            pdfVisibility = PdfVisibility.Off;
        return pdfVisibility;
    }

    private void UpdateVisibility(IEnabledState entry, PdfVisibility visibility)
    {
        // Any earlier match is removed before appending, so the entry appears once in the target
        // array and moves to its end. The first match in the other array is then dropped. Values
        // other than On and Off change nothing.
        if (visibility == PdfVisibility.On)
        {
            int index1 = this.FindEntry(this.onArray, entry);
            if (index1 >= 0)
                this.onArray.RemoveAt(index1);
            // The array stores a new IndirectObjectEntry wrapping the entry, which is a kind of
            // item FindEntry can match later.
            this.onArray.Add((IEnabledState)new IndirectObjectEntry(entry));
            int index2 = this.FindEntry(this.offArray, entry);
            if (index2 >= 0)
                this.offArray.RemoveAt(index2);
        }
        else if (visibility == PdfVisibility.Off)
        {
            int index1 = this.FindEntry(this.offArray, entry);
            if (index1 >= 0)
                this.offArray.RemoveAt(index1);
            this.offArray.Add((IEnabledState)new IndirectObjectEntry(entry));
            int index2 = this.FindEntry(this.onArray, entry);
            if (index2 >= 0)
                this.onArray.RemoveAt(index2);
        }
    }

    /// <summary>
    /// Removes only the first match from each array. A second copy read from a file would stay.
    /// </summary>
    private void RemoveEntry(IEnabledState entry)
    {
        int index1 = this.FindEntry(this.onArray, entry);
        if (index1 >= 0)
            this.onArray.RemoveAt(index1);
        int index2 = this.FindEntry(this.offArray, entry);
        if (index2 >= 0)
            this.offArray.RemoveAt(index2);
    }

    private void UpdateVisibility(PdfLayer layer, PdfVisibility visibility)
    {
        // Layers are matched by the dictionary their Content returns.
        this.UpdateVisibility(((IProvider2)layer).Content(), visibility);
    }

    private void RemoveLayer(PdfLayer layer)
    {
        this.RemoveEntry(((IProvider2)layer).Content());
    }

    private void OnPropertiesChanging(object sender, PayloadEventArgs e)
    {
        this.WriteProperties();
    }

    [SpecialName]
    IEnabledState IProvider2.Content()
    {
        // Refreshes the dictionary first, so the caller sees the current fields and not stale
        // values.
        this.WriteProperties();
        return (IEnabledState)this.properties;
    }

    /// <summary>
    /// Writes name, base state, the two arrays, intent and outline, in that order, through izx.
    /// </summary>
    protected virtual void WriteProperties()
    {
        this.WriteName(this.properties);
        this.WriteBaseState(this.properties);
        this.WriteOnArray(this.properties);
        this.WriteOffArray(this.properties);
        this.WriteIntent(this.properties);
        this.WriteOutline(this.properties);
    }

    private void WriteName(PdfObjectDictionary dictionary)
    {
        // With a null or empty name nothing is written, and any value already in the dictionary
        // under that key stays as it was.
        if (string.IsNullOrEmpty(this.name))
            return;
        dictionary.izx(PdfNamedAction.b("Misc/Clothing/P/NU/Black/Clothes/Tehno Pro/Softshell ", 2), (IEnabledState)new PdfString(this.name));
    }

    private void WriteBaseState(PdfObjectDictionary dictionary)
    {
        if (this.baseState == PdfVisibility.Off)
        {
            dictionary.izx(PdfNamedAction.b("Misc/Clothing/M/NU/White/Clothes/Tehno Pro/Techno Pro Polo Shirt", 9), (IEnabledState)new PdfName(PdfNamedAction.b("Misc/Clothing/M/NU/White/Clothes/Tehno Pro/Techno Pro Polo Shirt", 9)));
        }
        else
        {
            if (this.baseState != PdfVisibility.On)
                return;
            dictionary.izx(PdfNamedAction.b("Misc/Clothing/M/NU/White/Clothes/Tehno Pro/Techno Pro Polo Shirt", 9), (IEnabledState)new PdfName(PdfNamedAction.b("Misc/Clothing/M/NU/White/Clothes/Tehno Pro/Techno Pro Polo Shirt", 9)));
        }
    }

    private void WriteOnArray(PdfObjectDictionary dictionary)
    {
        // The live onArray object itself is stored, not a copy.
        dictionary.izx(PdfNamedAction.b("Casual/Clothing/S/U/Black/Clothes/Tehno Pro/Softshell Long Sleeve Rugby Shirt", 4), (IEnabledState)this.onArray);
    }

    private void WriteOffArray(PdfObjectDictionary dictionary)
    {
        dictionary.izx(PdfNamedAction.b("Luna/Clothing/S/NU/Fruit/Clothes/Tehno Pro/Oven Long Sleeve Rugby Shirt", 1), (IEnabledState)this.offArray);
    }

    private void WriteIntent(PdfObjectDictionary dictionary)
    {
        // Each of the two low bits of intent adds one name. Both bits set gives a two-item array;
        // neither gives an empty array, which is still stored.
        int index = 3;
        PdfArray2 intents = new PdfArray2();
        if (1 == ((int)this.intent & 1))
            intents.Add((IEnabledState)new PdfName(PdfNamedAction.b("Misc/Clothing/M/NU/White/Clothes/Tehno Pro/Techno Pro Polo Shirt", index)));
        if (2 == ((int)this.intent & 2))
            intents.Add((IEnabledState)new PdfName(PdfNamedAction.b("Misc/Clothing/M/NU/White/Clothes/Tehno Pro/Techno Pro Polo Shirt", index)));
        dictionary.izx(PdfNamedAction.b("Misc/Clothing/M/NU/White/Clothes/Tehno Pro/Techno Pro Polo Shirt", index), (IEnabledState)intents);
    }

    private void WriteOutline(PdfObjectDictionary dictionary)
    {
        int index = 9;
        // The outline's own Content supplies the stored value.
        dictionary.izx(PdfNamedAction.b("Studio/P/Cargos/Clothes/Tehno Pro/Premier Soft Shell Pant", index), ((IProvider2)this.outline).Content());
    }

    /// <summary>
    /// Reads the fields in the same order that WriteProperties writes them.
    /// </summary>
    protected virtual void ReadProperties()
    {
        this.ReadName(this.properties);
        this.ReadBaseState(this.properties);
        this.ReadOnArray(this.properties);
        this.ReadOffArray(this.properties);
        this.ReadIntent(this.properties);
        this.ReadOutline(this.properties);
    }

    private void ReadName(PdfObjectDictionary dictionary)
    {
        if (!dictionary.ContainsName(PdfNamedAction.b("Casual/Clothing/S/U/Grey/Clothes/Tehno Pro/Softshell Long Sleeve Rugby Shirt", 0)))
            return;
        // The key is checked first. The value is cast with as and then used directly, so it has to
        // be a PdfString.
        this.name = (dictionary.izy(PdfNamedAction.b("Casual/Clothing/S/U/Grey/Clothes/Tehno Pro/Softshell Long Sleeve Rugby Shirt", 0)) as PdfString).GetText();
    }

    private void ReadBaseState(PdfObjectDictionary dictionary)
    {
        int index = 11;
        // The state is On unless the stored name matches the string that sets Off.
        this.baseState = PdfVisibility.On;
        if (!dictionary.ContainsName(PdfNamedAction.b("Misc/Clothing/M/NU/White/Clothes/Tehno Pro/Techno Pro Polo Shirt", index)))
            return;
        PdfName state = dictionary.izy(PdfNamedAction.b("Misc/Clothing/M/NU/White/Clothes/Tehno Pro/Techno Pro Polo Shirt", index)) as PdfName;
        if (PdfNamedAction.b("Misc/Clothing/M/NU/White/Clothes/Tehno Pro/Techno Pro Polo Shirt", index) == state.Encoded())
            this.baseState = PdfVisibility.On;
        if (PdfNamedAction.b("Studio/P/Cargos/Clothes/Tehno Pro/Premier Soft Shell Pant", index) == state.Encoded())
            this.baseState = PdfVisibility.Off;
    }

    private void ReadIntent(PdfObjectDictionary dictionary)
    {
        int index = 1;
        PdfArray2 intents = null;
        // A single name is wrapped in a one-item array so that one loop handles both forms. A
        // missing key, or a value of any other type, falls back to View.
        if (dictionary.ContainsName(PdfNamedAction.b("", index)))
        {
            if (dictionary.izy(PdfNamedAction.b("", index)) is PdfName)
            {
                intents = new PdfArray2();
                intents.Add(dictionary.izy(PdfNamedAction.b("", index)));
            }
            else if (dictionary.izy(PdfNamedAction.b("", index)) is PdfArray2)
            {
                intents = dictionary.izy(PdfNamedAction.b("", index)) as PdfArray2;
            }
        }
        if (intents != null)
        {
            // Each item is cast to PdfName by the foreach. Matching names are OR-ed into the
            // existing intent, which is not cleared first.
            foreach (PdfName item in intents)
            {
                if (PdfNamedAction.b("Misc/Clothing/M/NU/White/Clothes/Tehno Pro/Techno Pro Polo Shirt", index) == item.Encoded())
                    this.intent |= PdfIntent.View;
                if (PdfNamedAction.b("Studio/P/Cargos/Clothes/Tehno Pro/Premier Soft Shell Pant", index) == item.Encoded())
                    this.intent |= PdfIntent.Design;
            }
        }
        else
        {
            this.intent = PdfIntent.View;
        }
    }

    private void ReadOnArray(PdfObjectDictionary dictionary)
    {
        int index = 8;
        // A missing key gives an empty array. Otherwise the value is resolved through
        // writer.WriteObject and cast with as, so a value that is not an array leaves onArray
        // null.
        this.onArray = !dictionary.ContainsName(PdfNamedAction.b("", index)) ? new PdfArray2() : this.writer.WriteObject(dictionary.izy(PdfNamedAction.b("", index))) as PdfArray2;
    }

    private void ReadOffArray(PdfObjectDictionary dictionary)
    {
        int index = 12;
        // Same as ReadOnArray, for offArray.
        this.offArray = !dictionary.ContainsName(PdfNamedAction.b("", index)) ? new PdfArray2() : this.writer.WriteObject(dictionary.izy(PdfNamedAction.b("", index))) as PdfArray2;
    }

    private void ReadOutline(PdfObjectDictionary dictionary)
    {
        int index = 5;
        // A stored array is resolved and passed to the outline constructor. Without the key, the
        // outline is built from the writer alone.
        this.outline = !dictionary.ContainsName(PdfNamedAction.b("", index)) ? new PdfLayerOutline(this.writer) : new PdfLayerOutline(this.writer.WriteObject(dictionary.izy(PdfNamedAction.b("", index))) as PdfArray2, this.writer);
    }
}
