// Written from its callers: the INCLUDEPICTURE writer DocxPackageWriter.LoadImageFromSource WriteField3 turns off writing the
// picture's image part once a field's switches ask for it, as its twin DocumentExporter.20 WriteIncludePicture does with
// EnableTracking (DocumentExporter.2 sets it true). The field block of the built renderings (.2.3, .64, .65) lacks it.
internal partial class DocxPackageWriter
{
	private bool autoFlush = true;
}
