// FIB values under the names WordBinaryDocument calls: MS-DOC FibRgFcLcb97 pairs (FrameRecord.SlotN = pair N up to 86: StshfOrig 0, Stshf 1, Clx 33, PlfLst 73, PlfLfo 74; fcSttbListNames = Slot90) and the FibRgLw97 ccp* text lengths (the fields GetSubDocumentOffset adds up).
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
}
