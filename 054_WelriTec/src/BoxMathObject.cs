/*
 * Exposes a box math object's settings as typed getters and setters over a numeric-id attribute
 * store, each getter casting what GetAttr returns for its id. Setters pass the value plus a flag,
 * the value itself for booleans and value != null for the operand.
 */
using WelriTec.Fields.Caculation;

/// <summary>
/// Box math object.
/// </summary>
internal class BoxMathObject : ElementFilterBase
{

    public BoxMathObject() { }
    #region Properties
    internal override MathObjectType ObjectType()
    {
        return MathObjectType.Box;
    }

    internal bool GetIsHidden()
    {
        return (bool)GetAttr(15140);
    }

    internal void SetIsHidden(bool value)
    {
        SetAttr(15140, value, value);
    }

    internal MathOperand GetOperand()
    {
        return (MathOperand)GetAttr(15150);
    }

    internal void SetOperand(MathOperand value)
    {
        SetAttr(15150, value, value != null);
    }

    internal bool GetIsAlignmentFixed()
    {
        return (bool)GetAttr(15170);
    }

    internal void SetIsAlignmentFixed(bool value)
    {
        SetAttr(15170, value, value);
    }

    internal bool GetIsCentered()
    {
        return (bool)GetAttr(15160);
    }

    internal void SetIsCentered(bool value)
    {
        SetAttr(15160, value, value);
    }

    internal bool GetIsBreakAllowed()
    {
        return (bool)GetAttr(15130);
    }

    internal void SetIsBreakAllowed(bool value)
    {
        SetAttr(15130, value, value);
        // Turning breaks off also resets attribute 15140, which GetIsHidden reads, to false.
        if (value == false)
        {
            SetAttr(15140, false, false);
        }
    }


    #endregion
}
