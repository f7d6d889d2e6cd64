/*
 * Reads the text-box subdocument as chunks: the constructor selects WordSubdocument.TextBox, and
 * Initialize installs a TextBoxReader before base initialization.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class TextBoxChunkReader : ChunkBase
{
    public TextBoxChunkReader(DocumentWriter writer) : base(writer)
    {
        Subdocument = WordSubdocument.TextBox;
    }

    protected override void Initialize()
    {
        Positions = new TextBoxReader(Document.jnd());
        base.Initialize();
    }
}
