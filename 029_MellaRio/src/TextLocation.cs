/*
 * Plain holder for an offset, a label and some text.
 */
using MellaRio;

internal class TextLocation
{
    #region Fields
    internal int Offset;
    internal string Label;
    internal string Text;
    #endregion
}
