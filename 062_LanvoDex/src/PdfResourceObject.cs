/*
 * A named entry from a PDF dictionary: on construction it reads a name-valued entry from the
 * dictionary into ResourceName, and the two parse methods compare that name to fixed strings. When
 * it matches, the dictionary is treated as a ContentStream, its bytes are taken after
 * WriteObjectTree runs, and they go to ContentParser2 or ContentStreamParser; otherwise null is
 * returned. ElementList is a plain enumerable wrapper over a list of ContentOperator values.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Exporting;

internal class PdfResourceObject
{
    private string name;

    private string resourceName;

    private PdfPageBase page;

    private PdfDictionary dictionary;

    internal string Key
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    internal PdfDictionary Dictionary
    {
        get
        {
            return dictionary;
        }
        set
        {
            dictionary = value;
        }
    }

    internal string ResourceName
    {
        get
        {
            return resourceName;
        }
        set
        {
            resourceName = value;
        }
    }

    public PdfResourceObject(PdfDictionary dictionary, string name)
    {
        this.dictionary = dictionary;
        this.name = name;
        // ResourceName is filled here, so both parse methods see it as soon as construction
        // finishes.
        Initialize();
    }

    public ElementList ParseElements(PdfPageResources resources, Stack<GraphicsState> gs)
    {
        if (ResourceName == PdfNamedAction.DecryptString("楖", 14))
        {
            ContentStream stream = dictionary as ContentStream;
            // WriteObjectTree is called before the buffer is read, and the buffer's bytes are
            // handed to the parser as an array.
            stream.WriteObjectTree();
            ContentParser2 parser = new ContentParser2(stream.GetBuffer().ToArray());
            return parser.ParseContent();
        }
        // Any other resource name, including none, gives null rather than an empty list.
        return null;
    }

    /// <summary>
    /// Same pattern as ParseElements, but it checks a different name and uses ContentStreamParser
    /// to return an OperationCollection.
    /// </summary>
    public OperationCollection ParseObject()
    {
        if (ResourceName == PdfNamedAction.DecryptString("献", 0))
        {
            ContentStream stream = dictionary as ContentStream;
            stream.WriteObjectTree();
            ContentStreamParser parser = new ContentStreamParser(stream.GetBuffer().ToArray());
            return parser.Parse();
        }
        return null;
    }

    private void Initialize()
    {
        // When the entry is absent, resourceName keeps its default of null.
        if (dictionary.ContainsKey(PdfNamedAction.DecryptString("", 9)))
        {
            resourceName = (dictionary.GetItem(PdfNamedAction.DecryptString("", 9)) as PdfName).GetValue();
        }
    }
}

/// <summary>
/// Keeps operators in the order they were added and exposes them only through a non-generic
/// enumerator.
/// </summary>
internal class ElementList : IEnumerable
{
    private List<ContentOperator> items;

    internal ElementList()
    {
        items = new List<ContentOperator>();
    }

    public void Add(ContentOperator item)
    {
        items.Add(item);
    }

    public IEnumerator GetEnumerator()
    {
        return items.GetEnumerator();
    }
}
