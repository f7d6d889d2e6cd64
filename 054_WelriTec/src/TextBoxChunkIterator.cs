/*
 * Iterates main text box chunks. It sets the TextBox subdocument type and creates a TextBoxReader
 * before base setup.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class TextBoxChunkIterator : ChunkIteratorBase
{
    public TextBoxChunkIterator(DocumentContext context)
        : base(context)
    {
        jsg = WordSubdocument.TextBox;
    }

    protected override void __n5feceb66ffc86f38d952786c()
    {
        jsf = new TextBoxReader(jsa.qvd());
        base.__n5feceb66ffc86f38d952786c();
    }
}
