internal partial class WpfPdfCanvas
{
    public class ElementLink
    {
        /// <summary>
        /// Holds the canvas passed to the internal constructor.
        /// </summary>
        private WpfPdfCanvas owner;

        internal ElementLink(WpfPdfCanvas owner)
        {
            this.owner = owner;
        }
    }
}
