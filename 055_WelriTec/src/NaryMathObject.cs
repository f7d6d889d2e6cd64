/*
 * An n-ary math object whose settings are stored as attributes under numeric keys through GetAttr
 * and SetAttr. CanContain accepts everything the base accepts, and also office-math elements whose
 * math object is a subscript or superscript part.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Caculation;

internal class NaryMathObject : MathObjectBase
{
    internal const char IntegralChar = '∫';

    internal override bool CanContain(DocumentObject documentObject)
    {
        if (base.CanContain(documentObject))
            return true;
        if (documentObject.DocumentObjectType != DocumentObjectType.OfficeMath)
            return false;
        // The cast is reached only after the OfficeMath type check above has passed.
        MathObjectType objectType = ((MathElement)(object)documentObject).MathObject.ObjectType;
        if (objectType == MathObjectType.SubscriptPart)
            return true;
        return objectType == MathObjectType.SuperscriptPart;
    }

    internal override MathObjectType ObjectType
    {
        get
        {
            return MathObjectType.NAry;
        }
    }

    internal char NaryChar
    {
        get
        {
            return (char)GetAttr(15045);
        }
        set
        {
            // The third argument is false only for the integral sign '∫' and true for any other
            // character.
            SetAttr(15045, value, value != IntegralChar);
        }
    }

    internal bool Grow
    {
        get
        {
            return (bool)GetAttr(15210);
        }
        set
        {
            // The boolean value is also passed as the third argument, so false passes false.
            SetAttr(15210, value, value);
        }
    }

    internal MathLimitLocation LimitLocation
    {
        get
        {
            return (MathLimitLocation)GetAttr(15510);
        }
        set
        {
            // The third argument is false only for Undefined.
            SetAttr(15510, value, value != MathLimitLocation.Undefined);
        }
    }

    internal bool HideSubscript
    {
        get
        {
            return (bool)GetAttr(15520);
        }
        set
        {
            SetAttr(15520, value, value);
        }
    }

    internal bool HideSuperscript
    {
        get
        {
            return (bool)GetAttr(15530);
        }
        set
        {
            SetAttr(15530, value, value);
        }
    }
}
