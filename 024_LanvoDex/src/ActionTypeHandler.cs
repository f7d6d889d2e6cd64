/// <summary>
/// Specializes PdfResources by supplying a StreamActionReader for a given stream and an action name
/// obtained through PdfNamedAction.DecodeString.
/// </summary>
internal class ActionTypeHandler : PdfResources {
    /// <summary>
    /// Each call builds a new reader around the stream it is given.
    /// </summary>
    protected override ActionReaderBase CreateReader(System.IO.Stream A_0) {
        return new StreamActionReader(A_0);
    }

    protected override string ActionName() {
        int key = 4;
        return LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
    }
}
