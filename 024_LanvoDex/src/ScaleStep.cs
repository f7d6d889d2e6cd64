/*
 * Turns each input color into a new ArgbColor, built from A_0.aaor() times ilu().aifq() passed
 * through MathHelper.aiyp.
 */
using System.Drawing.Imaging;

internal class ScaleStep:ColorFilter
{
    public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor A_0)
    {
        return new ArgbColor(MathHelper.aiyp(A_0.aaor()*ilu().aifq()),A_0);
    }
    protected override ColorFilter __n4e07408562bedb8b60ce05c1()
    {
        // ScaleStep declares no fields, so this new instance carries no state of its own.
        return new ScaleStep();
    }
}
