internal partial class WpfPdfCanvas
{
    public class ResourceCache
    {
        private WpfPdfCanvas owner;

        /// <summary>
        /// Internal constructor; the canvas creates one lazily through its Cache property.
        /// </summary>
        internal ResourceCache(WpfPdfCanvas owner)
        {
            this.owner = owner;
        }

        public void Prepare(double value)
        {
        }
    }
}
