// FIB values under the names their callers use (WordBinaryDocument, ResourceTable, StringTable2, DocumentTableWriter, FontTableSerializer, CompoundDocumentFile, ChunkWriter, IndexTable): MS-DOC FibRgFcLcb97 pairs (FrameRecord.SlotN = pair N up to 86, Slot87-Slot91 = pairs 88-92; each worked out from the structure read there) and the FibRgLw97 ccp* text lengths (the fields GetSubDocumentOffset adds up).
internal partial class FileInformationBlock
{
    internal int OleObjectsOffset()
    {
        return Clx.Slot73.int_0;
    }

    internal void SetOleObjectsOffset(int value)
    {
        Clx.Slot73.int_0 = value;
    }

    internal int OleObjectsLength()
    {
        return Clx.Slot73.int_1;
    }

    internal void SetOleObjectsLength(int value)
    {
        Clx.Slot73.int_1 = value;
    }

    internal void SetOleObjectsIndexOffset(int value)
    {
        Clx.Slot74.int_0 = value;
    }

    internal void SetOleObjectsIndexLength(int value)
    {
        Clx.Slot74.int_1 = value;
    }

    internal void SetOleObjectsDataOffset(int value)
    {
        Clx.Slot90.int_0 = value;
    }

    internal int StyleSheetOffset()
    {
        return Clx.Slot1.int_0;
    }

    internal void SetStyleSheetOffset(int value)
    {
        Clx.Slot1.int_0 = value;
    }

    internal int StyleSheetLength()
    {
        return Clx.Slot1.int_1;
    }

    internal void SetStyleSheetLength(int value)
    {
        Clx.Slot1.int_1 = value;
    }

    internal void SetStyleSheetStart(int value)
    {
        Clx.Slot0.int_0 = value;
    }

    internal void SetStyleSheetSize(int value)
    {
        Clx.Slot0.int_1 = value;
    }

    internal int MainTextLength()
    {
        return FcStshfOrig;
    }

    internal int FootnoteTextLength()
    {
        return FcChpxBte;
    }

    internal int HeaderTextLength()
    {
        return FcPapxBte;
    }

    internal int AnnotationTextLength()
    {
        return FcPlcfpad;
    }

    internal int EndnoteTextLength()
    {
        return FcPlcfphe;
    }

    internal int TextBoxTextLength()
    {
        return FcSttbfglsy;
    }

    internal int HeaderTextBoxTextLength()
    {
        return FcPlcfglsy;
    }

    internal int ComplexTableOffset()
    {
        return Clx.Slot33.int_0;
    }

    internal void SetComplexTableOffset(int value)
    {
        Clx.Slot33.int_0 = value;
    }

    internal int ComplexTableLength()
    {
        return Clx.Slot33.int_1;
    }

    internal void SetComplexTableLength(int value)
    {
        Clx.Slot33.int_1 = value;
    }

    // PlcfSed (pair 6): the section table, 12-byte SEDs (SectorIndex).
    internal int CharPositionsOffset()
    {
        return Clx.Slot6.int_0;
    }

    internal void SetCharPositionsOffset(int value)
    {
        Clx.Slot6.int_0 = value;
    }

    internal int CharPositionsLength()
    {
        return Clx.Slot6.int_1;
    }

    internal void SetCharPositionsLength(int value)
    {
        Clx.Slot6.int_1 = value;
    }

    // PlcfHdd (pair 11): the header story positions (HeaderCursor reads entry 6 + 6 per section).
    internal int SectionTableOffset()
    {
        return Clx.Slot11.int_0;
    }

    internal void SetSectionTableOffset(int value)
    {
        Clx.Slot11.int_0 = value;
    }

    internal int SectionTableLength()
    {
        return Clx.Slot11.int_1;
    }

    internal void SetSectionTableLength(int value)
    {
        Clx.Slot11.int_1 = value;
    }

    // PlcfBteChpx (pair 12) and PlcfBtePapx (pair 13): the FKP page tables, CHPX pages counted through FootnotePlc.
    internal int FootnotePlcOffset()
    {
        return Clx.Slot12.int_0;
    }

    internal void SetFootnotePlcOffset(int value)
    {
        Clx.Slot12.int_0 = value;
    }

    internal int FootnotePlcLength()
    {
        return Clx.Slot12.int_1;
    }

    internal void SetFootnotePlcLength(int value)
    {
        Clx.Slot12.int_1 = value;
    }

    internal int EndnotePlcOffset()
    {
        return Clx.Slot13.int_0;
    }

    internal void SetEndnotePlcOffset(int value)
    {
        Clx.Slot13.int_0 = value;
    }

    internal int EndnotePlcLength()
    {
        return Clx.Slot13.int_1;
    }

    internal void SetEndnotePlcLength(int value)
    {
        Clx.Slot13.int_1 = value;
    }

    // SttbfFfn (pair 15): the font table.
    internal int FontTableOffset()
    {
        return Clx.Slot15.int_0;
    }

    internal void SetFontTableOffset(int value)
    {
        Clx.Slot15.int_0 = value;
    }

    internal int FontTableLength()
    {
        return Clx.Slot15.int_1;
    }

    internal void SetFontTableLength(int value)
    {
        Clx.Slot15.int_1 = value;
    }

    // PlcfFldMom (pair 16): the first of the field tables the field store reads.
    internal int OfficeArtOffset()
    {
        return Clx.Slot16.int_0;
    }

    // SttbfBkmk, PlcfBkf, PlcfBkl (pairs 21-23): the bookmark names (StringTable2) and their starts and ends (ListLevelTable), read by WordBinaryDocument.ReadListTable.
    internal int ListTableOffset()
    {
        return Clx.Slot21.int_0;
    }

    internal int ListTableLength()
    {
        return Clx.Slot21.int_1;
    }

    internal int ListLevelOffset()
    {
        return Clx.Slot22.int_0;
    }

    internal int ListLevelLength()
    {
        return Clx.Slot22.int_1;
    }

    internal int ListOverrideOffset()
    {
        return Clx.Slot23.int_0;
    }

    internal int ListOverrideLength()
    {
        return Clx.Slot23.int_1;
    }

    internal int GetStringTableOffset()
    {
        return Clx.Slot21.int_0;
    }

    internal void SetStringTableOffset(int value)
    {
        Clx.Slot21.int_0 = value;
    }

    internal void SetStringTableLength(int value)
    {
        Clx.Slot21.int_1 = value;
    }

    // Dop (pair 31): the document properties (footnote/endnote options, proofing state).
    internal int PropertyTableOffset()
    {
        return Clx.Slot31.int_0;
    }

    internal void SetPropertyTableOffset(int value)
    {
        Clx.Slot31.int_0 = value;
    }

    internal int PropertyTableLength()
    {
        return Clx.Slot31.int_1;
    }

    internal void SetPropertyTableLength(int value)
    {
        Clx.Slot31.int_1 = value;
    }

    // lcbStshfOrig (pair 0), the value SetStyleSheetSize writes.
    internal int StyleSheetSize()
    {
        return Clx.Slot0.int_1;
    }

    // PlcffndRef (pair 2), PlcfandRef (pair 4), PlcfendRef (pair 46): the reference tables that tell whether the notes and comments are there.
    internal int FootnotesOffset()
    {
        return Clx.Slot2.int_0;
    }

    internal int FootnotesLength()
    {
        return Clx.Slot2.int_1;
    }

    internal int CommentsOffset()
    {
        return Clx.Slot4.int_0;
    }

    internal int CommentsLength()
    {
        return Clx.Slot4.int_1;
    }

    internal int EndnotesOffset()
    {
        return Clx.Slot46.int_0;
    }

    internal int EndnotesLength()
    {
        return Clx.Slot46.int_1;
    }

    // GrpXstAtnOwners (pair 36), SttbfAtnBkmk (37), PlcfAtnBkf (42), PlcfAtnBkl (43): the comment authors and the comment ranges ResourceTable reads.
    internal int GetAuthorsOffset()
    {
        return Clx.Slot36.int_0;
    }

    internal void SetAuthorsOffset(int value)
    {
        Clx.Slot36.int_0 = value;
    }

    internal int GetAuthorsSize()
    {
        return Clx.Slot36.int_1;
    }

    internal void SetAuthorsSize(int value)
    {
        Clx.Slot36.int_1 = value;
    }

    internal int GetBookmarkNamesOffset()
    {
        return Clx.Slot37.int_0;
    }

    internal void SetBookmarkNamesOffset(int value)
    {
        Clx.Slot37.int_0 = value;
    }

    internal int GetBookmarkNamesSize()
    {
        return Clx.Slot37.int_1;
    }

    internal void SetBookmarkNamesSize(int value)
    {
        Clx.Slot37.int_1 = value;
    }

    internal int GetBookmarkStartsOffset()
    {
        return Clx.Slot42.int_0;
    }

    internal void SetBookmarkStartsOffset(int value)
    {
        Clx.Slot42.int_0 = value;
    }

    internal int GetBookmarkStartsSize()
    {
        return Clx.Slot42.int_1;
    }

    internal void SetBookmarkStartsSize(int value)
    {
        Clx.Slot42.int_1 = value;
    }

    internal int GetBookmarkEndsOffset()
    {
        return Clx.Slot43.int_0;
    }

    internal void SetBookmarkEndsOffset(int value)
    {
        Clx.Slot43.int_0 = value;
    }

    internal int GetBookmarkEndsSize()
    {
        return Clx.Slot43.int_1;
    }

    internal void SetBookmarkEndsSize(int value)
    {
        Clx.Slot43.int_1 = value;
    }

    internal int GetMainTextLength()
    {
        return FcStshfOrig;
    }

    // PlcfandRef (pair 4, 30-byte ATRDPre10s) and PlcfandTxt (pair 5, CPs only) as ResourceTable reads and writes the comments.
    internal int GetAnnotationReferencesOffset()
    {
        return Clx.Slot4.int_0;
    }

    internal void SetAnnotationReferencesOffset(int value)
    {
        Clx.Slot4.int_0 = value;
    }

    internal int GetAnnotationReferencesSize()
    {
        return Clx.Slot4.int_1;
    }

    internal void SetAnnotationReferencesSize(int value)
    {
        Clx.Slot4.int_1 = value;
    }

    internal int GetAnnotationTextTableOffset()
    {
        return Clx.Slot5.int_0;
    }

    internal void SetAnnotationTextTableOffset(int value)
    {
        Clx.Slot5.int_0 = value;
    }

    internal int GetAnnotationTextTableSize()
    {
        return Clx.Slot5.int_1;
    }

    internal void SetAnnotationTextTableSize(int value)
    {
        Clx.Slot5.int_1 = value;
    }

    // DggInfo (pair 50): the drawing group and drawings.
    internal void SetDrawingsOffset(int value)
    {
        Clx.Slot50.int_0 = value;
    }

    internal void SetDrawingsLength(int value)
    {
        Clx.Slot50.int_1 = value;
    }

    // The six tables DocumentTableWriter reads: PlcSpaMom/PlcSpaHdr (pairs 40/41, 26-byte SPAs), PlcftxbxTxt/PlcfHdrtxbxTxt (56/58), PlcfTxbxBkd/PlcfTxbxHdrBkd (75/76, 6-byte TBKDs).
    internal int MainShapesLength()
    {
        return Clx.Slot40.int_1;
    }

    internal int HeaderShapesLength()
    {
        return Clx.Slot41.int_1;
    }

    internal int TextBoxShapesLength()
    {
        return Clx.Slot56.int_1;
    }

    internal int AnnotationShapesLength()
    {
        return Clx.Slot58.int_1;
    }

    internal int BookmarkShapesLength()
    {
        return Clx.Slot75.int_1;
    }

    internal int FieldShapesLength()
    {
        return Clx.Slot76.int_1;
    }

    // lcbSttbListNames (pair 91), beside SetOleObjectsDataOffset: the list names WriteOleObjects writes.
    internal int OleTextLength()
    {
        return Clx.Slot90.int_1;
    }

    internal void SetOleTextLength(int value)
    {
        Clx.Slot90.int_1 = value;
    }

    // fcMac: the end of the text in the WordDocument stream, the last position of the FKP page tables.
    internal int TextEnd()
    {
        return FcMac;
    }

    // The encoding of the text pieces (Unicode unless a piece is compressed), set as pieces are resolved.
    private System.Text.Encoding textEncoding = System.Text.Encoding.Unicode;

    internal System.Text.Encoding TextEncoding()
    {
        return textEncoding;
    }

    internal void SetTextEncoding(System.Text.Encoding value)
    {
        textEncoding = value;
    }

    // DocumentTableWriter: read PlcSpaMom onh/osr, PlcSpaHdr oso/opr, PlcftxbxTxt ori/onw, PlcfHdrtxbxTxt osq/osf, PlcfTxbxBkd otp/opf, PlcfTxbxHdrBkd ose/osm;
    // written through ori/ooi, oqe/osh, onj/osp, osb/ome, otq/otr, omh/ota (each setter's length is taken against the getter the reader uses for that table).
    internal int onh()
    {
        return Clx.Slot40.int_0;
    }

    internal int osr()
    {
        return Clx.Slot40.int_1;
    }

    internal int oso()
    {
        return Clx.Slot41.int_0;
    }

    internal int opr()
    {
        return Clx.Slot41.int_1;
    }

    internal int ori()
    {
        return Clx.Slot56.int_0;
    }

    internal int onw()
    {
        return Clx.Slot56.int_1;
    }

    internal int osq()
    {
        return Clx.Slot58.int_0;
    }

    internal int osf()
    {
        return Clx.Slot58.int_1;
    }

    internal int otp()
    {
        return Clx.Slot75.int_0;
    }

    internal int opf()
    {
        return Clx.Slot75.int_1;
    }

    internal int ose()
    {
        return Clx.Slot76.int_0;
    }

    internal int osm()
    {
        return Clx.Slot76.int_1;
    }

    internal void ori(int value)
    {
        Clx.Slot40.int_0 = value;
    }

    internal void ooi(int value)
    {
        Clx.Slot40.int_1 = value;
    }

    internal void oqe(int value)
    {
        Clx.Slot41.int_0 = value;
    }

    internal void osh(int value)
    {
        Clx.Slot41.int_1 = value;
    }

    internal void onj(int value)
    {
        Clx.Slot56.int_0 = value;
    }

    internal void osp(int value)
    {
        Clx.Slot56.int_1 = value;
    }

    internal void osb(int value)
    {
        Clx.Slot58.int_0 = value;
    }

    internal void ome(int value)
    {
        Clx.Slot58.int_1 = value;
    }

    internal void otq(int value)
    {
        Clx.Slot75.int_0 = value;
    }

    internal void otr(int value)
    {
        Clx.Slot75.int_1 = value;
    }

    internal void omh(int value)
    {
        Clx.Slot76.int_0 = value;
    }

    internal void ota(int value)
    {
        Clx.Slot76.int_1 = value;
    }

    // SttbfFfn (pair 15) as FontTableSerializer reads and writes it.
    internal int oql()
    {
        return Clx.Slot15.int_0;
    }

    internal int oqg()
    {
        return Clx.Slot15.int_1;
    }

    internal void oql(int value)
    {
        Clx.Slot15.int_0 = value;
    }

    internal void oqm(int value)
    {
        Clx.Slot15.int_1 = value;
    }

    // SttbTtmbd (pair 61): the embedded TrueType fonts (entries point into the Data stream), as FontTableSerializer reads and writes them.
    internal int osx()
    {
        return Clx.Slot61.int_0;
    }

    internal int onj()
    {
        return Clx.Slot61.int_1;
    }

    internal void otk(int value)
    {
        Clx.Slot61.int_0 = value;
    }

    internal void otl(int value)
    {
        Clx.Slot61.int_1 = value;
    }

    // DggInfo (pair 50) as CompoundDocumentFile reads the drawings.
    internal int ory()
    {
        return Clx.Slot50.int_0;
    }

    internal int otd()
    {
        return Clx.Slot50.int_1;
    }

    // ccpText, ccpFtn, ccpHdd: the header stories start at ccpText + ccpFtn (HeaderCursor, IndexTable).
    internal int onr()
    {
        return FcStshfOrig;
    }

    internal int ont()
    {
        return FcChpxBte;
    }

    internal int onv()
    {
        return FcPapxBte;
    }

    internal bool ork()
    {
        return IsEncrypted;
    }

    // fWhichTblStm: whether the tables are in the 1Table stream (CompoundStorage.dva(useTable1)).
    internal bool oma()
    {
        return IsTableStreamOne;
    }

    // The text encoding and its bytes per character, as ChunkWriter writes the text.
    internal System.Text.Encoding omb()
    {
        return textEncoding;
    }

    internal int omd()
    {
        return textEncoding == System.Text.Encoding.Unicode ? 2 : 1;
    }
}
