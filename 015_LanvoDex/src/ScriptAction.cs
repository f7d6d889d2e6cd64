/*
 * Holds a script placed at a point in a drawing. The text passes through Sanitize on construction,
 * IsScript checks it for a fixed prefix, and Accept hands it to a visitor.
 */
using System.Drawing;
using System.Text.RegularExpressions;
using spr1914 = LanvoDex.Actions.PdfNamedAction;

internal partial class ScriptAction : IDrawable
{
    public ScriptAction(PointF origin, string script)
    {
        this.vvq = PointF.Empty;
        this.vvq = origin;
        this.vvp = Sanitize(script);
    }

    public PointF Origin
    {
        get => this.vvq;
        set => this.vvq = value;
    }

    public string Script => this.vvp;

    public bool IsScript => this.vvp.StartsWith(spr1914.__nc4f5908ab8037ea56bcb7b0a(spr1914.__n720ad782b27e817fb816f563));

    public override void Accept(ElementVisitor2 visitor)
    {
        visitor.__n6f4b6612125fb3a0daecd279(this);
    }

    internal static string Sanitize(string text)
    {
        // Both the pattern and the replacement come from spr1914 lookups, and a new Regex is built
        // on every call.
        return new Regex(spr1914.__nc4f5908ab8037ea56bcb7b0a(spr1914.__n82d086f12d1cf93d1c3012cf)).Replace(input: text, replacement: spr1914.__nc4f5908ab8037ea56bcb7b0a(spr1914.__n44b416a0d8e6cab247e96bc2));
    }
}
