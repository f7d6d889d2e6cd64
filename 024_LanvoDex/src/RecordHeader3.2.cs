internal partial class RecordHeader3 : RecordBase {
    internal int GetRevision() {
        return ajnr;
    }

    internal void SetRevision(int value) {
        ajnr = value;
    }

    /// <summary>
    /// Expects five values from BinaryHelper.hyh in the sequence 0, revision, 64, 0, 10. A wrong
    /// value in any fixed slot throws the same exception, and checking stops at the first mismatch.
    /// </summary>
    protected override void ReadFields(System.IO.BinaryReader reader) {
        int first = BinaryHelper.hyh(reader);
        if (first == 0) {
            // The revision is stored before the remaining checks, so a failed read still leaves it
            // changed.
            ajnr = BinaryHelper.hyh(reader);
            int second = BinaryHelper.hyh(reader);
            if (second == 64) {
                int third = BinaryHelper.hyh(reader);
                if (third == 0) {
                    int fourth = BinaryHelper.hyh(reader);
                    if (fourth != 10) {
                        throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("ɚ͜ОӠָٞڜঠ৬ੲ૬౹ಸ഼", 11));
                    }
                } else {
                    throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("ɚ͜ОӠָٞڜঠ৬ੲ૬౹ಸ഼", 11));
                }
            } else {
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("ɚ͜ОӠָٞڜঠ৬ੲ૬౹ಸ഼", 11));
            }
        } else {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("ɚ͜ОӠָٞڜঠ৬ੲ૬౹ಸ഼", 11));
        }
    }

    /// <summary>
    /// Writes the same five-value sequence that ReadFields checks, with only the revision varying,
    /// so its output passes those checks.
    /// </summary>
    protected override void WriteFields(System.IO.BinaryWriter writer) {
        BinaryHelper.hyf(writer, 0);
        BinaryHelper.hyf(writer, ajnr);
        BinaryHelper.hyf(writer, 64);
        BinaryHelper.hyf(writer, 0);
        BinaryHelper.hyf(writer, 10);
    }
}
