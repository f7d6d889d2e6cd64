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

    protected override void Build()
    {
        this.ascent = this.GetOwnerStyle().__n4b227777d4dd1fc61c6f884f().__n5feceb66ffc86f38d952786c(this);
    }
}
