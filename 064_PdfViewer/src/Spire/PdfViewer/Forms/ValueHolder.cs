namespace Spire.PdfViewer.Forms
{
    internal class ValueHolder
    {
        private object value;

        /// <summary>
        /// Stores the argument, which Value returns.
        /// </summary>
        public ValueHolder(object value)
        {
            this.value = value;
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
