/*
 * Holds one line of text together with its height and its TextLineType.
 */
using Spire.Layouting.Blocks;
using Spire.Layouting.Layout;
using Spire.Layouting;
using Spire.Layouting.Shapes;

internal struct TextLine
{
    public string Text;
    public float Height;
    public Spire.Layouting.TextLineType LineType;
}
