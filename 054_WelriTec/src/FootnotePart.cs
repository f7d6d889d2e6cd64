// The subdocument part CompoundDocumentFile.OpenSubdocument hands out (.doc import): the footnote, endnote, annotation,
// text-box and header text-box readers and the header/footer part; the file reader casts it to DocumentChunkReader.
internal interface FootnotePart
{
}
