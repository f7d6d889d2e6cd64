/*
 * Iterates text boxes in headers with a dedicated reader. Initialize creates a HeaderTextBoxReader
 * and then runs the base setup. GetCurrentChunk takes shape properties from CurrentTextBox and
 * falls back to the document context's when that yields null.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class HeaderTextBoxChunkIterator : ChunkIteratorBase
{
    /// <summary>
    /// Kept so GetCurrentChunk can fall back to the context's shape properties.
    /// </summary>
    private DocumentContext documentContext;
    private HeaderFooterSubdocument currentTextBox;

    public HeaderTextBoxChunkIterator(DocumentContext context)
        : base(context)
    {
        jsg = WordSubdocument.HeaderTextBox;
        documentContext = context;
    }

    public HeaderFooterSubdocument CurrentTextBox
    {
        get { return currentTextBox; }
        set { currentTextBox = value; }
    }

    protected override void Initialize()
    {
        jsf = new HeaderTextBoxReader(jsa.qvd());
        base.__n5feceb66ffc86f38d952786c();
    }

    public override WelriTec.Core.WordChunkType GetChunkType()
    {
        return base.__n4fc82b26aecb47d2868c4efb();
    }

    public override ShapeProperties2 GetCurrentChunk()
    {
        // CurrentTextBox must be set before this call, or this dereference fails on null.
        ShapeProperties2 chunk = currentTextBox.__n19581e27de7ced00ff1ce50b();
        if (chunk == null)
        {
            chunk = documentContext.__n19581e27de7ced00ff1ce50b();
        }
        return chunk;
    }
}
