internal class StringListWriter : System.Collections.Specialized.StringCollection
{
    #region Internal methods
    /*
     * Render whole array to output stream.
     * Output: output stream
     */
    internal void WriteStrings(PdfContentWriter2 output)
    {
        output.WriteRaw("x");
        for(int x = 0; x < Count; x++) {
            output.WriteRaw(this[x]);
            output.WriteRaw("x");
        }
        output.WriteRaw("x");
    }
    #endregion
}
