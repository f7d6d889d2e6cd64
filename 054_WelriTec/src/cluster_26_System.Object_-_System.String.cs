internal partial class RtfImporter : System.IDisposable
{
    /// <summary>
    /// False is 0, so a default or unassigned ThreeState reads as False rather than Unknown.
    /// </summary>
    internal enum ThreeState
    {
        True = 1,
        False = 0,
        Unknown = 2
    }

    internal partial class ContextFrame
    {
        internal int LineCount = 1;
        internal int LineSpacing = 1;

        [System.Runtime.CompilerServices.SpecialName]
        public float Width2()
        {
            // The getter and setter of Width2 both use topOffsetValue, so writing Width2 changes
            // that same value.
            return topOffsetValue;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Width2(float value)
        {
            topOffsetValue = value;
        }

        public ContextFrame()
        {
            // A new frame starts inline, with LineCount and LineSpacing at 1.
            this.WrappingStyle = WelriTec.Documents.TextWrappingStyle.Inline;
        }

    }

}
