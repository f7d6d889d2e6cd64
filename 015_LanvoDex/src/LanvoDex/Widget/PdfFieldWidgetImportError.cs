namespace LanvoDex.Widget {
    /// <summary>
    /// Represens an error occured during import of a form field into a 
    /// PDF document.
    /// </summary>
    public class PdfFieldWidgetImportError {
        /// <summary>
        /// Initializes a new instance of the PdfFieldWidgetImportError class.
        /// </summary>
        /// <param name="widget">The widget the error occured for.</param>
        /// <param name="exception">The exception the error consists of.</param>
        internal PdfFieldWidgetImportError(PdfFieldWidget widget, System.Exception exception) {
            this.widget = widget;
            this.exception = exception;
        }

        /// <summary>
        /// Gets exception an exception the error consists of.
        /// </summary>
        public System.Exception Exception {
            get {
                return exception;
            }
        }

        /// <summary>
        /// Gets the fiels widget the error occured for.
        /// </summary>
        public PdfFieldWidget FieldWidget {
            get {
                return widget;
            }
        }

        /// <summary>
        /// The widget the error occured for.
        /// </summary>
        private PdfFieldWidget widget;

        /// <summary>
        /// The exception the error consists of.
        /// </summary>
        private System.Exception exception;
    }
}
