/// <summary>
/// Keeps a PDF dictionary in step with a list of layers, a visibility policy and an optional
/// visibility expression held by a StateController. The first constructor starts from an empty
/// dictionary with policy AnyOn. The second wraps an existing dictionary and fills the fields from
/// it through Reload. A change handler on the dictionary and every GetElement call run
/// UpdateDictionary. That writes layers, policy and expression in turn, each by removing its key
/// and setting it again from the fields. Both the reading and writing paths resolve and create
/// references through the shared PdfDocumentWriter.
/// </summary>
internal class LayerVisibilityGroup : LanvoDex.Graphics.Layer.IPdfVisibilityGroup, IActionCollection
{
    private PdfDocumentWriter writer;

    private PdfDictionary dictionary;

    private System.Collections.Generic.List<PdfDictionary> layerDictionaries = new System.Collections.Generic.List<PdfDictionary>();

    private LanvoDex.Graphics.Layer.PdfVisibilityPolicy policy;

    private StateController visibilityExpression;

    private System.Collections.Generic.List<LanvoDex.Graphics.Layer.PdfLayer> layers = new System.Collections.Generic.List<LanvoDex.Graphics.Layer.PdfLayer>();

    LanvoDex.Graphics.Layer.PdfVisibility LanvoDex.Graphics.Layer.IPdfVisibilityGroup.Visibility
    {
        get
        {
            // The Visibility value is not available through the interface; reading it always
            // throws.
            throw new System.NotSupportedException();
        }
    }

    internal LayerVisibilityGroup(System.Collections.Generic.List<LanvoDex.Graphics.Layer.PdfLayer> layers, PdfDocumentWriter writer)
    {
        this.writer = writer;
        this.dictionary = new PdfDictionary();
        this.policy = LanvoDex.Graphics.Layer.PdfVisibilityPolicy.AnyOn;
        this.layers = layers;
        this.dictionary.AddChangedHandler(new ChangeHandler(this.OnDictionaryChanged));
    }

    internal LayerVisibilityGroup(PdfDictionary dictionary, System.Collections.Generic.List<LanvoDex.Graphics.Layer.PdfLayer> layers, PdfDocumentWriter writer)
    {
        this.writer = writer;
        this.dictionary = dictionary;
        // Reload runs before layers is assigned. ReadLayers therefore clears the initializer's
        // empty list, and the caller's list assigned next is left as passed.
        this.Reload();
        this.layers = layers;
        this.dictionary.AddChangedHandler(new ChangeHandler(this.OnDictionaryChanged));
    }

    private void OnDictionaryChanged(object sender, ChangeEventArgs args)
    {
        this.UpdateDictionary();
    }

    [System.Runtime.CompilerServices.SpecialName]
    IVisibility IActionCollection.GetElement()
    {
        this.UpdateDictionary();
        return this.dictionary;
    }

    /// <summary>
    /// Field values flow out to the dictionary here; Reload is the reverse direction, using the
    /// same key order.
    /// </summary>
    protected virtual void UpdateDictionary()
    {
        this.WriteLayers(this.dictionary);
        this.WritePolicy(this.dictionary);
        this.WriteVisibilityExpression(this.dictionary);
    }

    private void WriteLayers(PdfDictionary target)
    {
        // Removing first means that with zero layers the key is left absent rather than holding a
        // stale value.
        target.Remove(LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 12));
        // The count comes from layers but the entries from layerDictionaries, so layerDictionaries
        // must hold at least as many entries as layers. A single layer is stored as one reference
        // rather than a one-element array.
        if (this.layers.Count == 1)
        {
            target.SetItem(LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 12), this.writer.GetOrCreateReference(this.layerDictionaries[0]));
            return;
        }
        if (this.layers.Count < 1)
        {
            return;
        }
        // The array is set on the dictionary first and filled afterwards, each entry being an
        // indirect reference obtained from the writer.
        PdfArray arrayObject = new PdfArray();
        target.SetItem(LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 12), arrayObject);
        for (int index = 0; index < this.layers.Count; index++)
        {
            arrayObject.Add(this.writer.GetOrCreateReference(this.layerDictionaries[index]));
        }
    }

    private void WritePolicy(PdfDictionary target)
    {
        target.Remove(LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 18));
        // One branch per policy value. Policy None, or any other value, leaves the key removed.
        if (LanvoDex.Graphics.Layer.PdfVisibilityPolicy.AnyOn == this.policy)
        {
            target.SetItem(LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 18), new PdfName(LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 18)));
        }
        else if (LanvoDex.Graphics.Layer.PdfVisibilityPolicy.AnyOff == this.policy)
        {
            target.SetItem(LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 18), new PdfName(LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 18)));
        }
        else if (LanvoDex.Graphics.Layer.PdfVisibilityPolicy.AllOn == this.policy)
        {
            target.SetItem(LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 18), new PdfName(LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 18)));
        }
        else if (LanvoDex.Graphics.Layer.PdfVisibilityPolicy.AllOff == this.policy)
        {
            target.SetItem(LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 18), new PdfName(LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 18)));
        }
    }

    private void WriteVisibilityExpression(PdfDictionary target)
    {
        target.Remove(LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 19));
        if (this.visibilityExpression != null)
        {
            // The expression is stored as the element its StateController returns, so that element
            // is rebuilt on every write.
            target.SetItem(LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 19), ((IActionCollection)this.visibilityExpression).GetElement());
        }
    }

    protected virtual void Reload()
    {
        this.ReadLayers(this.dictionary);
        this.ReadPolicy(this.dictionary);
        this.ReadVisibilityExpression(this.dictionary);
    }

    private void ReadLayers(PdfDictionary source)
    {
        // Only layers is cleared; layerDictionaries is not, so each call appends to what it
        // already holds.
        this.layers.Clear();
        if (source.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 4)))
        {
            IVisibility vx = this.writer.ResolveObject(source.GetItem(LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 4)));
            PdfDictionary dictionary = vx as PdfDictionary;
            // The entry may resolve to a single dictionary or to an array of them; any other
            // object adds nothing.
            if (dictionary != null)
            {
                this.layerDictionaries.Add(dictionary);
            }
            else
            {
                PdfArray arrayObject = vx as PdfArray;
                if (arrayObject != null)
                {
                    for (int index = 0; index < arrayObject.GetCount(); index++)
                    {
                        // An array element that does not resolve to a dictionary is added as null,
                        // so indices follow the array.
                        dictionary = this.writer.ResolveObject(arrayObject.GetItem(index)) as PdfDictionary;
                        this.layerDictionaries.Add(dictionary);
                    }
                }
            }
        }
    }

    private void ReadPolicy(PdfDictionary source)
    {
        // Defaults to None, which stays in place when the key is absent or its name matches none
        // of the four cases.
        this.policy = LanvoDex.Graphics.Layer.PdfVisibilityPolicy.None;
        if (source.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 4)))
        {
            PdfName vx1 = this.writer.ResolveObject(source.GetItem(LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 4))) as PdfName;
            // String == compares by value, so the resolved name's encoded text is matched against
            // each expected name in turn.
            if (LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 4) == vx1.GetEncodedValue())
            {
                this.policy = LanvoDex.Graphics.Layer.PdfVisibilityPolicy.AnyOn;
            }
            else if (LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 4) == vx1.GetEncodedValue())
            {
                this.policy = LanvoDex.Graphics.Layer.PdfVisibilityPolicy.AnyOff;
            }
            else if (LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 4) == vx1.GetEncodedValue())
            {
                this.policy = LanvoDex.Graphics.Layer.PdfVisibilityPolicy.AllOn;
            }
            else if (LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 4) == vx1.GetEncodedValue())
            {
                this.policy = LanvoDex.Graphics.Layer.PdfVisibilityPolicy.AllOff;
            }
        }
    }

    private void ReadVisibilityExpression(PdfDictionary source)
    {
        if (source.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 19)))
        {
            // The resolved value is passed to StateController as an array, or as null when it is
            // some other type; an absent key clears the expression.
            PdfArray vx = this.writer.ResolveObject(source.GetItem(LanvoDex.Actions.PdfNamedAction.b("٨஖ౣ๱ຬ༦ဴکめ면덨젪", 19))) as PdfArray;
            this.visibilityExpression = new StateController(vx, this.writer);
        }
        else
        {
            this.visibilityExpression = null;
        }
    }
}
