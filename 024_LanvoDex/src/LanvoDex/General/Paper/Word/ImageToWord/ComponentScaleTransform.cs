namespace LanvoDex.General.Paper.Word.ImageToWord
{
    internal class ComponentScaleTransform : da
    {
        public override va ᜀ(va value)
        {
            // Only the third component is scaled by the factor and then passed through adb.ᜂ. The
            // other components are copied unchanged.
            return new va(value.ᜁ(), value.ᜃ(), adb.ᜂ(value.ᜆ() * this.ᜂ().ᜀ()), value.ᜄ());
        }

        protected override da ᜀ()
        {
            return new ComponentScaleTransform();
        }
    }
}
