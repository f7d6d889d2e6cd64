namespace Spire.PdfViewer.Forms
{
    internal class ValueHolder
    {
        private object value;

        /// <summary>
        /// The argument is not stored, so Value always returns null.
        /// </summary>
        public ValueHolder(object value)
        {
        }

        public object Value
        {
            get
            {
                return this.value;
            }
        }
    }
}
