using System;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents the PdfFieldWidgetImportError class.
    /// </summary>
    public class PdfFieldWidgetImportError
    {
        private PdfFieldWidget _widget;
        private Exception _exception;

        internal PdfFieldWidgetImportError(PdfFieldWidget widget, Exception exception)
        {
            _widget = widget;
            _exception = exception;
        }

        /// <summary>
        /// Gets the exception.
        /// </summary>
        public Exception Exception
        {
            get { return _exception; }
        }

        /// <summary>
        /// Gets the field widget instance.
        /// </summary>
        public PdfFieldWidget FieldWidget
        {
            get { return _widget; }
        }
    }
}
