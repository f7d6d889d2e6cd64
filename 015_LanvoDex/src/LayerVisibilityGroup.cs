/*
 * Keeps a group of PDF layers, a visibility policy and an optional handler in step with a backing
 * PdfObjectDictionary. One constructor starts from an empty dictionary with the AnyOn policy. The
 * other fills the fields from an existing dictionary through Reload, then stores the caller's
 * layer list. After either constructor, the dictionary's changing handler calls Save, and
 * IProvider2.Content also calls Save before handing the dictionary out, so the three entries are
 * rewritten from the fields each time. Each write step removes its key before setting it again.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.Graphics.Layer;

internal class LayerVisibilityGroup : IPdfVisibilityGroup, IProvider2
{
    private PdfFileWriter writer;
    private PdfObjectDictionary dictionary;
    /// <summary>
    /// WriteLayers pairs entry i of this list with layers[i], so it must hold at least as many
    /// items as layers whenever Save runs.
    /// </summary>
    private List<PdfObjectDictionary> layerDictionaries = new List<PdfObjectDictionary>();
    private PdfVisibilityPolicy policy;
    private SpecialPageHandler handler;
    private List<PdfLayer> layers = new List<PdfLayer>();
    /// <summary>
    /// Always throws NotSupportedException; callers must not read visibility through the interface.
    /// </summary>
    PdfVisibility IPdfVisibilityGroup.Visibility
    {
        get
        {
            throw new NotSupportedException();
        }
    }
    internal LayerVisibilityGroup(List<PdfLayer> layers, PdfFileWriter writer)
    {
        this.writer = writer;
        dictionary = new PdfObjectDictionary();
        policy = PdfVisibilityPolicy.AnyOn;
        this.layers = layers;
        dictionary.AddChanging(new ChangeHandler(OnDictionaryChanged));
    }
    internal LayerVisibilityGroup(PdfObjectDictionary dictionary, List<PdfLayer> layers, PdfFileWriter writer)
    {
        this.writer = writer;
        this.dictionary = dictionary;
        // Reload runs before the caller's list is stored, so ReadLayers clears the initial field
        // list rather than the caller's list, which then replaces it, while layerDictionaries
        // keeps what was read.
        Reload();
        this.layers = layers;
        // From here on, each change the dictionary reports reruns Save.
        this.dictionary.AddChanging(new ChangeHandler(OnDictionaryChanged));
    }
    private void OnDictionaryChanged(object sender, PayloadEventArgs args)
    {
        Save();
    }
    /// <summary>
    /// Rewrites all entries from the current fields before returning the dictionary.
    /// </summary>
    IEnabledState IProvider2.Content()
    {
        Save();
        return dictionary;
    }
    protected virtual void Save()
    {
        WriteLayers(dictionary);
        WritePolicy(dictionary);
        WriteHandler(dictionary);
    }
    private void WriteLayers(PdfObjectDictionary target)
    {
        // Removing the key first means that with zero layers the entry is left absent.
        int keyIndex = 4;
        target.RemoveName(PdfNamedAction.b("", keyIndex));
        // A single layer is stored as one reference rather than an array, and the next check then
        // returns.
        if (layers.Count == 1)
        {
            target.SetProperty(PdfNamedAction.b("", keyIndex), writer.GetReference(layerDictionaries[0]));
        }
        if (layers.Count <= 1)
        {
            return;
        }
        // For example, with three layers the entry becomes an array holding the references for
        // layerDictionaries[0] through [2], in that order.
        PdfArray2 array = new PdfArray2();
        target.SetProperty(PdfNamedAction.b("", keyIndex), array);
        for (int i = 0; i < layers.Count; i++)
        {
            array.Add(writer.GetReference(layerDictionaries[i]));
        }
    }
    private void WritePolicy(PdfObjectDictionary target)
    {
        int keyIndex = 8;
        // Cleared first, so a policy outside the four checked values, such as None, leaves the
        // entry absent.
        target.RemoveName(PdfNamedAction.b("", keyIndex));
        if (policy == PdfVisibilityPolicy.AnyOn)
        {
            target.SetProperty(PdfNamedAction.b("", keyIndex), new PdfName(PdfNamedAction.b("", keyIndex)));
        }
        if (policy == PdfVisibilityPolicy.AllOn)
        {
            target.SetProperty(PdfNamedAction.b("", keyIndex), new PdfName(PdfNamedAction.b("", keyIndex)));
        }
        if (policy == PdfVisibilityPolicy.AnyOff)
        {
            target.SetProperty(PdfNamedAction.b("", keyIndex), new PdfName(PdfNamedAction.b("", keyIndex)));
        }
        if (policy == PdfVisibilityPolicy.AllOff)
        {
            target.SetProperty(PdfNamedAction.b("", keyIndex), new PdfName(PdfNamedAction.b("", keyIndex)));
        }
    }
    private void WriteHandler(PdfObjectDictionary target)
    {
        int keyIndex = 19;
        // Cleared first, so a null handler leaves no entry; otherwise the handler's own content is
        // nested under the key.
        target.RemoveName(PdfNamedAction.b("", keyIndex));
        if (handler != null)
        {
            target.SetProperty(PdfNamedAction.b("", keyIndex), ((IProvider2)handler).Content());
        }
    }
    /// <summary>
    /// Counterpart of Save that sets the layer data, policy and handler from the dictionary;
    /// virtual, like Save.
    /// </summary>
    protected virtual void Reload()
    {
        ReadLayers(dictionary);
        ReadPolicy(dictionary);
        ReadHandler(dictionary);
    }
    private void ReadLayers(PdfObjectDictionary source)
    {
        int keyIndex = 10;
        // Only layers is cleared, so layerDictionaries keeps any earlier items and new ones are
        // appended after them.
        layers.Clear();
        if (!source.ContainsName(PdfNamedAction.b("", keyIndex)))
        {
            return;
        }
        // The entry goes through writer.WriteObject and is then classified: a dictionary counts as
        // one layer, an array as a list of layers, and any other type adds nothing.
        IEnabledState entry = writer.WriteObject(source.GetEntry(PdfNamedAction.b("", keyIndex)));
        PdfObjectDictionary layerDictionary = entry as PdfObjectDictionary;
        if (layerDictionary != null)
        {
            layerDictionaries.Add(layerDictionary);
        }
        PdfArray2 array = entry as PdfArray2;
        if (array == null)
        {
            return;
        }
        for (int i = 0; i < array.ItemCount(); i++)
        {
            // An item that is not a dictionary adds null here, which keeps positions aligned with
            // the array.
            layerDictionary = writer.WriteObject(array.GetItem(i)) as PdfObjectDictionary;
            layerDictionaries.Add(layerDictionary);
        }
    }
    private void ReadPolicy(PdfObjectDictionary source)
    {
        int keyIndex = 16;
        // None stays when the key is absent or no name matches.
        policy = PdfVisibilityPolicy.None;
        if (!source.ContainsName(PdfNamedAction.b("", keyIndex)))
        {
            return;
        }
        // The checks below are not exclusive; when several compare equal, the last matching one
        // sets the policy.
        PdfName name = writer.WriteObject(source.GetEntry(PdfNamedAction.b("", keyIndex))) as PdfName;
        if (PdfNamedAction.b("", keyIndex) == name.Encoded())
        {
            policy = PdfVisibilityPolicy.AnyOn;
        }
        if (PdfNamedAction.b("", keyIndex) == name.Encoded())
        {
            policy = PdfVisibilityPolicy.AllOn;
        }
        if (PdfNamedAction.b("", keyIndex) == name.Encoded())
        {
            policy = PdfVisibilityPolicy.AnyOff;
        }
        if (PdfNamedAction.b("", keyIndex) == name.Encoded())
        {
            policy = PdfVisibilityPolicy.AllOff;
        }
    }
    private void ReadHandler(PdfObjectDictionary source)
    {
        int keyIndex = 6;
        // Reset first, so the handler stays null when the key is missing; when present, the entry
        // is read as an array and wrapped in a SpecialPageHandler.
        handler = null;
        if (source.ContainsName(PdfNamedAction.b("", keyIndex)))
        {
            PdfArray2 array = writer.WriteObject(source.GetEntry(PdfNamedAction.b("", keyIndex))) as PdfArray2;
            handler = new SpecialPageHandler(array, writer);
        }
    }
}
