/*
 * A measure input whose text comes from GetText. ResolveTextToken passes that text to mvd.gab and
 * stores the result in mvg.
 */
using LanvoDex.Annotations;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.General.Find;
using LanvoDex.General.Render;
using LanvoDex.Graphics;
using LanvoDex.io;
using LanvoDex.Security;

internal class LabelTextToken : MeasureInput {
    public LabelTextToken(TextLayoutContext context, string text, TextTokenType tokenType) : base(context, text, tokenType) {
    }

    protected override string GetText() {
        return Pdf3DActivation.b("", 6);
    }

    protected override void ResolveTextToken() {
        mvg = mvd.gab(GetText());
    }
}
