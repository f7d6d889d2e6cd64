// The interface of the public wrappers that hold their PDF object and let it be swapped (062 PdfColorSpaces
// implements it explicitly: IsEqual / GetInternals / SetInternals; PdfDeviceColorSpace sets its /DeviceXXX
// name through it). Held by no folder; written from its callers.
internal interface IPdfInternalsHolder
{
    bool IsEqual(IPdfInternalsHolder obj);

    PdfObject GetInternals();

    void SetInternals(PdfObject internals);
}
