/*
 * Produces a new sprḑ from each input by building a pv from it and shifting it by the stored
 * angle; ᜄ returns a new filter set to the same angle.
 */
using LanvoDex.Graphics.Interface;

internal class HueRotateColorFilter : spr᧘
{
    private sprὬ angle;

    public sprὬ GetAngle()
    {
        return angle;
    }

    public void SetAngle(sprὬ A_0)
    {
        angle = A_0;
    }

    public override sprḑ ᜀ(sprḑ A_0)
    {
        pv hsl = new pv(A_0);
        // The angle's ᜂ() is divided by 360 before being added, so an angle of 90 adds 0.25 to the
        // pv's ᜂ().
        hsl.ᜂ(hsl.ᜂ() + GetAngle().ᜂ() / 360d);
        return new sprḑ(A_0.ᜁ(), hsl.ᜁ());
    }

    public override sprᨫ ᜄ()
    {

        HueRotateColorFilter clone = new HueRotateColorFilter();
        clone.SetAngle(GetAngle());
        return clone;
    }


    public HueRotateColorFilter()
    {
        angle = new sprὬ();
    }

}
