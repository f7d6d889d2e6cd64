/*
 * Holds one line of text with its spacing value and line type.
 */
using Spire.Layouting;

internal struct TextLineEntry
{
    public string Text;
    public float Spacing;
    public TextLineType LineType;
}
