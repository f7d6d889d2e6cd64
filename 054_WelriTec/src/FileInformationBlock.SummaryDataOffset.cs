// Written from its callers (WordBinaryDocument.ReadSummaryData/WriteSummaryData) and [MS-DOC]: the block the .doc writer
// is handed as the document's macro commands (DocExporter: writer.SetRawBytes(document.MacroCommands); WordDocumentWriter.SetRawBytes
// stores it as WordBinaryDocument.SummaryData) is the customization block Tcg (marker 0xFF, then PlfMcd/PlfAcd/PlfKme/TcgSttbf..., as
// DocumentTablesReader reads it), which stands at fcCmds/lcbCmds: pair 24 of FibRgFcLcb97 (FrameRecord.Slot24).
internal partial class FileInformationBlock
{
    // Cmds (pair 24): the customizations (Tcg), kept as read.
    internal int SummaryDataOffset()
    {
        return Clx.Slot24.int_0;
    }

    internal void SetSummaryDataOffset(int value)
    {
        Clx.Slot24.int_0 = value;
    }

    internal int SummaryDataLength()
    {
        return Clx.Slot24.int_1;
    }

    internal void SetSummaryDataLength(int value)
    {
        Clx.Slot24.int_1 = value;
    }
}
