/*
 * Returns the stored text unchanged and, during layout, sets ascent from the width that the owner
 * style's Index() measures for this token.
 */
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class TextRunToken : TextTokenBase
{
    public TextRunToken(ILabeledItem A_0, string A_1, TextTokenType A_2) : base(A_0, A_1, A_2)
    {}

    protected override string GetText()
    {
        return text;
    }

    protected override void Layout()
    {
        this.ascent = this.GetOwnerStyle().Index().MeasureWidth(this);
    }
}
