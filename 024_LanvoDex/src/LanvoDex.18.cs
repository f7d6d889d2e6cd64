internal class OffsetEffect : ColorFilter
{
    public override spr⃐ Apply(spr⃐ color)
    {
        sprឿ components = new sprឿ(color);
        // Writes back the current value plus ᜂ().ᜀ(), so this shifts the input rather than
        // replacing it.
        components.ᜁ(components.ᜀ() + ᜂ().ᜀ());
        return new spr⃐(color.ᜁ(), components.ᜁ());
    }

    protected override ColorFilter Clone()
    {
        return new OffsetEffect();
    }
}

internal class AssignEffect : ColorFilter
{
    public override spr⃐ Apply(spr⃐ color)
    {
        sprឿ components = new sprឿ(color);
        // Unlike the offset, the result ignores the input's value and takes ᜂ().ᜀ() directly.
        components.ᜁ(ᜂ().ᜀ());
        return new spr⃐(color.ᜁ(), components.ᜁ());
    }

    protected override ColorFilter Clone()
    {
        return new AssignEffect();
    }
}

internal class ScaleEffect : ColorFilter
{
    public override spr⃐ Apply(spr⃐ color)
    {
        // Keeps ᜁ, ᜆ and ᜄ from the input; for example, ᜂ().ᜀ() of 0.5 passes 127.5 to sprỨ.ᜂ.
        return new spr⃐(color.ᜁ(), sprỨ.ᜂ(255d * ᜂ().ᜀ()), color.ᜆ(), color.ᜄ());
    }

    protected override ColorFilter Clone()
    {
        return new ScaleEffect();
    }
}
