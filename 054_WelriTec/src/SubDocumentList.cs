/*
 * Keeps seven sub-document parts, one per type value 0 through 6, and a stack whose top part
 * receives all appended text, attributes and properties at that part's own current position.
 * AddSubDocument pushes the part for a type and ClearSubDocuments pops it, so writes go to
 * whichever part was pushed most recently. Rebuild walks the parts in list order: it passes the
 * combined length to each part, assigns each a start position, and fills four maps in which each
 * part's entries are offset by the character count of the parts before it.
 */
using WelriTec.Documents.Converters.BinaryDoc;

internal class SubDocumentList : SynchronizedListHost
{
    /// <summary>
    /// Holds parts that already belong to this list; CurrentPart peeks at its top and never pops.
    /// </summary>
    private ObjectStack partStack;
    private TextRunMap textRunMap;
    private StoryMap storyMap;
    private ShapeMap shapeMap;
    private HeaderMap headerMap;

    internal SubDocumentList()
    {
        this.partStack = new ObjectStack();
        this.textRunMap = new TextRunMap();
        this.storyMap = new StoryMap();
        this.shapeMap = new ShapeMap();
        this.headerMap = new HeaderMap();
        // Adds parts in ascending type order, so a part's list index equals its type's numeric
        // value, which GetPart relies on.
        for (int i = 0; i <= 6; i++)
        {
            this.Add(new SubDocumentPart((SubDocumentType)i));
        }
    }

    /// <summary>
    /// Pushes the existing part for the type, not a new one, so entering the same type twice
    /// continues writing into the same part.
    /// </summary>
    internal void AddSubDocument(SubDocumentType subDocumentType)
    {
        this.partStack.Push(this.GetPart(subDocumentType));
    }

    /// <summary>
    /// Pops the top part so the previously pushed part becomes current again; each call should pair
    /// with an earlier AddSubDocument.
    /// </summary>
    internal void ClearSubDocuments()
    {
        this.partStack.Pop();
    }

    /// <summary>
    /// Every step reads the parts' current text lengths, so text appended after a Rebuild is not
    /// reflected in positions or maps until Rebuild runs again.
    /// </summary>
    internal void Rebuild(int startPosition)
    {
        this.AssignTotalLength();
        this.AssignPositions(startPosition);
        this.FillTextRunMap();
        this.FillStoryMap();
        this.FillShapeMap();
        this.FillHeaderMap();
    }

    private void AssignTotalLength()
    {
        int num = this.TotalLength();
        foreach (SubDocumentPart part in this)
        {
            part.ᜀ(num);
        }
    }

    /// <summary>
    /// Positions advance by twice each part's character count: starting at 100 with parts of 5, 0
    /// and 3 characters gives starts 100, 110, 110.
    /// </summary>
    private void AssignPositions(int startPosition)
    {
        int num = startPosition;
        foreach (SubDocumentPart part in this)
        {
            part.ᜀ().ᜁ(num);
            part.ᜆ().ᜁ(num);
            num += part.ᜌ().Length << 1;
        }
    }

    /// <summary>
    /// Offsets here are plain character counts, not doubled: parts of 3, 0 and 4 characters get
    /// offsets 0, 3 and 3.
    /// </summary>
    private void FillTextRunMap()
    {
        int num = 0;
        foreach (SubDocumentPart part in this)
        {
            this.textRunMap.ᜀ(part.ᜁ(), num);
            num += part.ᜌ().Length;
        }
    }

    private void FillStoryMap()
    {
        int num = 0;
        foreach (SubDocumentPart part in this)
        {
            this.storyMap.ᜀ(part.ᜂ(), num);
            num += part.ᜌ().Length;
        }
        // After the loop the total length of all parts is passed once more, following the last
        // part's entries; the shape and header maps do the same.
        this.storyMap.ᜂ(this.TotalLength());
    }

    private void FillShapeMap()
    {
        int num = 0;
        foreach (SubDocumentPart part in this)
        {
            this.shapeMap.ᜀ(part.ᜊ(), num);
            num += part.ᜌ().Length;
        }
        this.shapeMap.ᜀ(this.TotalLength());
    }

    private void FillHeaderMap()
    {
        int num = 0;
        foreach (SubDocumentPart part in this)
        {
            this.headerMap.ᜀ(part.ᜉ(), num);
            num += part.ᜌ().Length;
        }
        this.headerMap.ᜀ(this.TotalLength());
    }

    /// <summary>
    /// This and the following writers act on the part at the top of the stack, so AddSubDocument
    /// must have been called before any of them.
    /// </summary>
    internal void AppendText(string s)
    {
        this.CurrentPart().ᜌ().Append(s);
    }

    internal void ApplyAttribute(int start, int length, TextAttribute attribute)
    {
        this.CurrentPart().ᜆ().ᜁ(start, length, attribute);
    }

    internal void AddCharacterProperty(CharacterProperty property)
    {
        ((ObjectStore)this.CurrentPart().ᜄ()).ᜀ(this.CurrentPosition(), property);
    }

    internal void AddTextAt(string text, int value)
    {
        this.CurrentPart().ᜁ().ᜀ(this.CurrentPosition(), text, value);
    }

    internal void AddText(string text)
    {
        this.CurrentPart().ᜁ().ᜀ(this.CurrentPosition(), text);
    }

    internal void AddStyle(CustomXmlPart customXmlPart)
    {
        this.CurrentPart().ᜊ().ᜀ(this.CurrentPosition(), customXmlPart);
    }

    internal void RemoveStyle(CustomXmlPart customXmlPart)
    {
        this.CurrentPart().ᜊ().ᜁ(this.CurrentPosition(), customXmlPart);
    }

    internal void AddProperty(SubDocumentParagraph paragraph)
    {
        this.CurrentPart().ᜉ().ᜀ(this.CurrentPosition(), paragraph);
    }

    internal void AddStyleSheet(ComplexOption option)
    {
        ((ObjectStore)this.CurrentPart().ᜀ()).ᜀ(this.CurrentPosition(), option);
    }

    internal void ClearAll()
    {
        this.CurrentPart().ᜅ();
    }

    internal void Reset()
    {
        this.CurrentPart().ᜃ();
    }

    internal int CurrentPosition()
    {
        return this.CurrentPart().ᜈ();
    }

    /// <summary>
    /// Recomputed on every call by summing all parts, so a single Rebuild computes it several
    /// times.
    /// </summary>
    internal int TotalLength()
    {
        int num = 0;
        foreach (SubDocumentPart part in this)
        {
            num += part.ᜌ().Length;
        }
        return num;
    }

    /// <summary>
    /// The type's numeric value is used as a list index; "as" yields null if the item there is not
    /// a SubDocumentPart.
    /// </summary>
    internal SubDocumentPart GetPart(SubDocumentType subDocumentType)
    {
        return base.ᜀ((int)subDocumentType) as SubDocumentPart;
    }

    internal SubDocumentType SubDocumentKind()
    {
        return this.CurrentPart().ᜇ();
    }

    internal int PartSize()
    {
        return this.CurrentPart().ᜋ();
    }

    internal TextRunMap GetTextRunMap()
    {
        return this.textRunMap;
    }

    internal StoryMap GetStoryMap()
    {
        return this.storyMap;
    }

    internal ShapeMap GetShapeMap()
    {
        return this.shapeMap;
    }

    internal HeaderMap GetHeaderMap()
    {
        return this.headerMap;
    }

    private SubDocumentPart CurrentPart()
    {
        return this.partStack.Peek() as SubDocumentPart;
    }
}
