using System;

/// <summary>
/// A chunk of document text, with its owner, range and neighbouring chunks.
/// </summary>
[CLSCompliant(false)]
internal interface IWordChunk
{
#if WELRITEC_IWORDCHUNK_ISEMPTY_UNUSED // called by nothing built; its implementer DocumentChunkReader holds no such test and no twin says what it tests
    bool IsEmpty();
#endif
    IParentNode Owner();
    WelriTec.Core.WordChunkType ChunkType();
    string Text();
    void SetText(string text);
    BookmarkRef Range();
    /// <summary>
    /// Returns the properties of the adjacent chunks, not the chunks themselves.
    /// </summary>
    ParagraphProperties2 PreviousChunk();
    ParagraphProperties2 NextChunk();
    ChunkBlock[] Children();
    WelriTec.Core.WordChunkType Kind();
    ComponentBase Component();
}
