/*
 * Keeps a dictionary describing a group of layers, a visibility policy and an export state in step
 * with three fields. Read fills the fields from an existing dictionary when the group is loaded,
 * and Serialize writes the fields back into the same dictionary. Serialize runs from OnBeginSave
 * and from the IAutomaticFieldCollection member, so the dictionary is rebuilt from the current
 * fields each time it is handed out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.Graphics.Layer;

class VisibilityGroup : IPdfVisibilityGroup, IAutomaticFieldCollection
{
    /// <summary>
    /// Every read through IPdfVisibilityGroup throws NotSupportedException; the policy is reachable
    /// only inside this class.
    /// </summary>
    PdfVisibility IPdfVisibilityGroup.Visibility
    {
        get
        {
            throw new NotSupportedException();
        }        
    }
    #region Fields
    /// <summary>
    /// Label dictionaries appended by ReadLayers; SerializeLayers indexes them by layer position.
    /// </summary>
    private List<PdfDictionary> m_labels = new List<PdfDictionary>();
    /// <summary>
    /// Only its Count is used here, to decide how many label entries SerializeLayers writes.
    /// </summary>
    private List<PdfLayer> m_Layers = new List<PdfLayer>();
    private PdfVisibilityPolicy m_visibilityPolicy;
    /// <summary>
    /// Every value read from the dictionary and every label written back passes through this table.
    /// </summary>
    private PdfCrossTable m_layerCollection;
    private PdfDictionary m_dictionary;
    private spr᷄ m_exportState;
    #endregion
    #region Constractors
    /// <summary>
    /// A new group starts with an empty dictionary and the AnyOn policy.
    /// </summary>
    internal VisibilityGroup(List<PdfLayer> layers, PdfCrossTable layerCollection)
    {
        m_layerCollection = layerCollection;
        m_dictionary = new PdfDictionary();
        this.m_visibilityPolicy = PdfVisibilityPolicy.AnyOn;
        this.m_Layers = layers;
        m_dictionary.ᜁ(OnBeginSave);
    }
    internal VisibilityGroup(PdfDictionary dictionary, List<PdfLayer> layers, PdfCrossTable layerCollection)
    {
        m_layerCollection = layerCollection;
        this.m_dictionary = dictionary;
        // Read runs before m_Layers takes the caller's list, so the Clear in ReadLayers empties
        // only the field's initial list and the caller's list is left untouched.
        Read();
        this.m_Layers = layers;

        m_dictionary.ᜁ(OnBeginSave);
    }
    #endregion
    #region Event Handlers

    /// <summary>
    /// Rebuilds the dictionary contents from the current fields whenever this handler is invoked.
    /// </summary>
    private void OnBeginSave(object sender, DocumentEventArgs args)
    {
        {
            Serialize();
        }
    }

    #endregion
    #region IAutomaticFieldCollection Members

    /// <summary>
    /// Serializes first so the returned dictionary matches the current fields.
    /// </summary>
    IStatusHolder IAutomaticFieldCollection.ᜀ()
    {
        {
            Serialize();
            return this.m_dictionary;
        }
    }

    #endregion
    #region Mehtods
    /// <summary>
    /// Each step builds its entry from one field.
    /// </summary>
    protected virtual void Serialize()
    {
        SerializeLayers(m_dictionary);
        SerializeVisibilityPolicy(m_dictionary);
        SerializeExportState(m_dictionary);
    }
    private void SerializeLayers(PdfDictionary dictionary)
    {
        PdfArray dicPdfArray;
        dictionary.ᜇ(PdfNamedAction.b("Layers", 14));
        // One layer gives a single value, two or more give an array, and zero layers gives no
        // value.
        switch (m_Layers.Count)
        {
            case 1:
                // m_labels must hold at least m_Layers.Count entries; with three layers,
                // m_labels[0] to m_labels[2] fill the array.
                dictionary.ᜀ(PdfNamedAction.b("Layers", 14), m_layerCollection.ᜃ(m_labels[0]));
                break;
            default:
                if (m_Layers.Count > 1)
                {
                    dicPdfArray = new PdfArray();
                    dictionary.ᜀ(PdfNamedAction.b("Layers", 14), dicPdfArray);
                    for (int i = 0; i < m_Layers.Count; i++)
                    {
                        dicPdfArray.ᜃ(m_layerCollection.ᜃ(m_labels[i]));
                    }
                }
                break;
        }
    }
    private void SerializeVisibilityPolicy(PdfDictionary dictionary)
    {
        dictionary.ᜇ(PdfNamedAction.b(PdfVisibilityGroup.P, 13));
        // PdfVisibilityPolicy.None, the value Read sets when the key is absent, matches no case,
        // so nothing is passed after the step above.
        switch (this.m_visibilityPolicy)
        {
            case PdfVisibilityPolicy.AnyOn:
                dictionary.ᜀ(PdfNamedAction.b(PdfVisibilityGroup.P, 13), new PdfName(PdfNamedAction.b(PdfVisibilityGroup.P, 13)));
                break;
            case PdfVisibilityPolicy.AllOn:
                dictionary.ᜀ(PdfNamedAction.b(PdfVisibilityGroup.P, 13), new PdfName(PdfNamedAction.b(PdfVisibilityGroup.P, 13)));
                break;
            case PdfVisibilityPolicy.AnyOff:
                dictionary.ᜀ(PdfNamedAction.b(PdfVisibilityGroup.P, 13), new PdfName(PdfNamedAction.b(PdfVisibilityGroup.P, 13)));
                break;
            case PdfVisibilityPolicy.AllOff:
                dictionary.ᜀ(PdfNamedAction.b(PdfVisibilityGroup.P, 13), new PdfName(PdfNamedAction.b(PdfVisibilityGroup.P, 13)));
                break;
        }
    }      
    private void SerializeExportState(PdfDictionary dictionary)
    {
        dictionary.ᜇ(PdfNamedAction.b(exs.ᜀ(), 17));
        // With no export state nothing is written; otherwise the export state serializes itself
        // through its own IAutomaticFieldCollection member.
        if (this.m_exportState != null)
        {
            dictionary.ᜀ(PdfNamedAction.b(exs.ᜀ(), 17), ((IAutomaticFieldCollection)this.m_exportState).ᜀ());
        }
    }
   
    protected virtual void Read()
    {
        ReadLayers(m_dictionary);
        ReadVisibilityPolicy(m_dictionary);
        ReadExportState(m_dictionary);
    }
    private void ReadLayers(PdfDictionary dict)
    {
        PdfArray pdfArray = null;
        IStatusHolder primitve = null;
        PdfDictionary item = null;
        m_Layers.Clear();
        // An absent key leaves m_labels as it was.
        if (!dict.ᜆ(PdfNamedAction.b(PdfVisibilityGroup.P, 13)))
        {
            return;
        }
        primitve = m_layerCollection.ᜄ(dict.ᜈ(PdfNamedAction.b(PdfVisibilityGroup.P, 13)));
        item = primitve as PdfDictionary;
        if (item != null)
        {
            m_labels.Add(item);
        }
        // A resolved value that is neither a dictionary nor an array adds no label.
        pdfArray = primitve as PdfArray;
        if (pdfArray != null)
        {
            for (int i = 0; i < pdfArray.ᜊ(); i++)
            {
                // An element that is not a dictionary is still added, as null, so label positions
                // match array positions.
                item = m_layerCollection.ᜄ(pdfArray.ᜂ(i)) as PdfDictionary;
                m_labels.Add(item);
            }
        }
    }
    private void ReadVisibilityPolicy(PdfDictionary dict)
    {
        PdfName name;
        // Stays None when the key is absent or when the name matches none of the four policy
        // names.
        this.m_visibilityPolicy = PdfVisibilityPolicy.None;
        if (dict.ᜆ(PdfNamedAction.b(PdfVisibilityGroup.P, 13)))
        {
            name = m_layerCollection.ᜄ(dict.ᜈ(PdfNamedAction.b(PdfVisibilityGroup.P, 13))) as PdfName;
            // A value that does not resolve to a PdfName leaves name null, and this comparison
            // then throws NullReferenceException.
            if (PdfNamedAction.b(PdfVisibilityGroup.AnyOn, 13) == name.ᜅ())
            {
                this.m_visibilityPolicy = PdfVisibilityPolicy.AnyOn;
            }
            if (PdfNamedAction.b(PdfVisibilityGroup.AllOn, 13) == name.ᜅ())
            {
                this.m_visibilityPolicy = PdfVisibilityPolicy.AllOn;
            }
            if (PdfNamedAction.b(PdfVisibilityGroup.AnyOff, 13) == name.ᜅ())
            {
                this.m_visibilityPolicy = PdfVisibilityPolicy.AnyOff;
            }
            if (PdfNamedAction.b(PdfVisibilityGroup.AllOff, 13) == name.ᜅ())
            {
                this.m_visibilityPolicy = PdfVisibilityPolicy.AllOff;
            }
        }
    }
    private void ReadExportState(PdfDictionary dict)
    {
        PdfArray isArray;
        this.m_exportState = null;
        if (dict.ᜆ(PdfNamedAction.b(exs.ᜀ(), 12)))
        {
            // A value that is not an array is passed on as null.
            isArray = m_layerCollection.ᜄ(dict.ᜈ(PdfNamedAction.b(exs.ᜀ(), 12))) as PdfArray;
            this.m_exportState = new spr᷄(isArray, m_layerCollection);
        }
    }
    #endregion
}
