/*
 * Builds a color from A_0 after adding a scaled value to A_0.ᜁ().
 */
using LanvoDex.General;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Security;
using LanvoDex.Graphics;
using LanvoDex.Texts;
using LanvoDex.Interactive.Annotations;

internal class sprᾁ : spr⃛
{
    public override ArgbColor Process(ArgbColor A_0)
    {
        // If ᜂ().ᜀ() is 0.5, then 127.5 goes to sprữ.ᜂ before the addition.
        return new ArgbColor(A_0.ᜁ() + sprữ.ᜂ(255.0 * ᜂ().ᜀ()), A_0);
    }

    protected override spr⃛ CreateInstance()
    {
        return new sprᾁ();
    }
}
