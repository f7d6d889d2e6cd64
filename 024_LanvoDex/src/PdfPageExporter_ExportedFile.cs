internal partial class PdfPageExporter {
    /// <summary>
    /// Pairs an output path with page bytes; the constructor clones the array, and a null array
    /// stays null.
    /// </summary>
    protected class ExportedFile {
        internal byte[] data;
        internal string fileName = string.Empty;
        internal ExportedFile(string name, byte[] bytes) {
            fileName = name;
            data = (null != bytes ? bytes.Clone() as byte[] : null);
        }
    }
}
