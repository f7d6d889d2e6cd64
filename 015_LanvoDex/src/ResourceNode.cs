/*
 * Wraps a PDF resource dictionary with its name and subtype, and parses pattern or shading streams
 * into operators. The constructor reads the Subtype entry first, so ResourceType decides which
 * parse method returns a result; the other returns null. BuildResources walks the dictionary's
 * Resources entry, resolving indirect references, and wraps each nested entry in a new
 * ResourceNode, which yields a tree of nodes. OperatorList is a plain enumerable list of
 * ContentOperation items kept in insertion order.
 */
using LanvoDex;
using LanvoDex.Exporting;
using System;
using System.Collections;
using System.Collections.Generic;

internal class ResourceNode
{
    private string resourceName;
    private string resourceType;
    private PdfPageBase page;
    private PdfObjectDictionary dictionary;

    internal string ResourceName
    {
        get
        {
            return this.resourceName;
        }
        set { this.resourceName = value; }
    }

    internal PdfObjectDictionary Dictionary
    {
        get
        {
            return this.dictionary;
        }
        set
        {
            this.dictionary = value;
        }
    }

    internal string ResourceType
    {
        get
        {
            return this.resourceType;
        }
        set
        {
            this.resourceType = value;
        }
    }

    /// <summary>
    /// ReadSubtype runs here, so baseObj must not be null. Without a Subtype entry, ResourceType
    /// stays null and both parse methods return null.
    /// </summary>
    public ResourceNode(PdfObjectDictionary baseObj, string resourceName)
    {
        this.dictionary = baseObj;
        this.resourceName = resourceName;
        this.ReadSubtype();
    }

    /// <summary>
    /// Only a node whose Subtype is "Pattern" yields operators; the resources and graphicsStates
    /// arguments are not read. WriteReferencedObjects is called before the buffer is copied with
    /// ToArray.
    /// </summary>
    public OperatorList ParseContentOperators(PdfPageResources resources, Stack<System.Drawing.Drawing2D.GraphicsState> graphicsStates)
    {
        if (this.ResourceType == "Pattern")
        {
            PdfStream pattern = this.dictionary as PdfStream;
            pattern.WriteReferencedObjects();
            ContentStreamParser2 pathContent = new ContentStreamParser2(pattern.Buffer.ToArray());
            return pathContent.Parse();
        }
        return null;
    }

    /// <summary>
    /// Returns an empty collection when there is no dictionary or it has no Resources entry.
    /// </summary>
    internal PdfPageResources BuildResources()
    {
        PdfPageResources childResources = new PdfPageResources();
        if (this.dictionary == null || !this.dictionary.ContainsName("Resources"))
        {
            return childResources;
        }

        PdfObjectDictionary rObj;
        // The Resources value may be an indirect reference, which is resolved first. A value of
        // any other type leaves rObj null, and the catch below turns that into an empty result.
        if (this.dictionary.GetValue("Resources") is IndirectObjectEntry)
        {
            rObj = (this.dictionary.GetValue("Resources") as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
        }
        else
        {
            rObj = this.dictionary.GetValue("Resources") as PdfObjectDictionary;
        }

        // Any exception stops the loop, and the nodes added before the failure are still returned.
        try
        {
            foreach (KeyValuePair<PdfName, IEnabledState> category in rObj.GetEntries())
            {
                // Only entries of rObj whose own key is "Resources" are expanded; every other key
                // is skipped.
                if (category.Key.Encoded != "Resources")
                {
                    continue;
                }

                IEnabledState categoryValue = category.Value;
                PdfObjectDictionary categoryObj;
                if (categoryValue is IndirectObjectEntry)
                {
                    categoryObj = (categoryValue as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                }
                else
                {
                    categoryObj = categoryValue as PdfObjectDictionary;
                }

                foreach (KeyValuePair<PdfName, IEnabledState> data in categoryObj.GetEntries())
                {
                    IEnabledState value = data.Value;
                    if (value is IndirectObjectEntry)
                    {
                        value = (value as IndirectObjectEntry).GetOrCreateObject();
                    }
                    // Each nested entry becomes a child node named by its key, so key "P0" gives a
                    // node named "P0" stored under "P0".
                    childResources.Add(data.Key.Encoded, new ResourceNode(value as PdfObjectDictionary, data.Key.Encoded));
                }
            }
        }
        catch (Exception)
        { }

        return childResources;
    }

    /// <summary>
    /// Only "Shading" subtypes are parsed. The hard cast throws InvalidCastException if the
    /// dictionary is not a PdfStream, unlike the as-cast in ParseContentOperators.
    /// </summary>
    public OperatorCollection ParsePatternObject()
    {
        if (this.ResourceType == "Shading")
        {
            PdfStream shading = (PdfStream)this.dictionary;
            shading.WriteReferencedObjects();
            ContentStreamParser shadingContent = new ContentStreamParser(shading.Buffer.ToArray());
            return shadingContent.Parse();
        }
        return null;
    }

    /// <summary>
    /// Subtype is read as a PdfName, and its encoded text becomes ResourceType.
    /// </summary>
    private void ReadSubtype()
    {
        if (this.dictionary.ContainsName("Subtype"))
        {
            this.resourceType = (this.dictionary.GetValue("Subtype") as PdfName).Encoded;
        }
    }
}

internal class OperatorList : IEnumerable
{
    private List<ContentOperation> operations;

    internal OperatorList()
    {
        this.operations = new List<ContentOperation>();
    }

    public void Add(ContentOperation path)
    {
        this.operations.Add(path);
    }

    /// <summary>
    /// Yields operations in the order Add received them. Because the enumerator is the List's own,
    /// calling Add during enumeration makes it throw.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return this.operations.GetEnumerator();
    }
}
