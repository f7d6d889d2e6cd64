/// <summary>
/// Typed accessors for a math object whose ObjectType is Array, backed by numeric attribute keys.
/// Each getter casts what bou returns for its key. Each setter passes its key and value to SetAttr
/// along with a flag that is false only when the value is Center, false, Single or 0 respectively.
/// </summary>
internal class MathPropertyBag : DocumentFilter
{

    internal override WelriTec.Fields.Caculation.MathObjectType ObjectType()
    {
        return WelriTec.Fields.Caculation.MathObjectType.Array;
    }

    internal WelriTec.Fields.Caculation.MathBaseJustification BaseJustification()
    {
        return (WelriTec.Fields.Caculation.MathBaseJustification)this.bou(15230);
    }

    internal void BaseJustification(WelriTec.Fields.Caculation.MathBaseJustification value)
    {
        // The flag works like this: Center passes false, and any other justification passes true.
        this.SetAttr(15230, value, value != WelriTec.Fields.Caculation.MathBaseJustification.Center);
    }

    internal bool IsSuppressed()
    {
        // This unboxing cast throws if bou returns null or a value not boxed as bool.
        return (bool)this.bou(15240);
    }

    internal void IsSuppressed(bool value)
    {
        this.SetAttr(15240, value, value);
    }

    internal bool IsProtected()
    {
        return (bool)this.bou(15250);
    }

    internal void IsProtected(bool value)
    {
        this.SetAttr(15250, value, value);
    }

    internal WelriTec.Fields.Caculation.MathSpacingRule SpacingRule()
    {
        return (WelriTec.Fields.Caculation.MathSpacingRule)this.bou(15270);
    }

    internal void SpacingRule(WelriTec.Fields.Caculation.MathSpacingRule value)
    {
        this.SetAttr(15270, value, value != WelriTec.Fields.Caculation.MathSpacingRule.Single);
    }

    internal int Level()
    {
        return (int)this.bou(15260);
    }

    internal void Level(int value)
    {
        // Level(0) passes false as the flag, while Level(2) passes true.
        this.SetAttr(15260, value, value != 0);
    }
}
