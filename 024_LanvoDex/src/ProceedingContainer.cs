/// <summary>
/// Two colour filters that each map one spr⃖ value to a new one: HueRotation offsets a value read
/// through sprៅ by Shift scaled by 1/360, and Tint adds a scaled amount to one component while
/// passing the other three through unchanged.
/// </summary>
internal class HueRotation : ColorEffect
{
    private Angle shift;

    public Angle Shift
    {
        get
        {
            return shift;
        }
        set
        {
            shift = value;
        }
    }

    public override spr⃖ Apply(spr⃖ A_0)
    {
        sprៅ a = new sprៅ(A_0);
        // Shift.ᜂ() is divided by 360 before being added, so a reading of 90 raises a.ᜂ() by 0.25.
        a.ᜂ(a.ᜂ() + Shift.ᜂ() / 360d);
        return new spr⃖(A_0.ᜁ(), a.ᜁ());
    }

    public override Copyable Clone()
    {
        HueRotation a = new HueRotation();
        // The copy carries the same Shift, so it applies the same rotation.
        a.Shift = Shift;
        return a;
    }

    public HueRotation()
    {
        shift = new Angle();
    }
}
internal class Tint : ColorFilter
{
    public override spr⃖ Apply(spr⃖ A_0)
    {
        // Only the third argument changes: 255 times ᜂ().ᜀ() goes through sprỮ.ᜂ and is added, so
        // 0.5 gives 127.5 before conversion.
        return new spr⃖(A_0.ᜁ(), A_0.ᜃ(), A_0.ᜆ() + sprỮ.ᜂ(255d * ᜂ().ᜀ()), A_0.ᜄ());
    }

    protected override ColorFilter Duplicate()
    {
        return new Tint();
    }

    public Tint()
    {
    }
}
