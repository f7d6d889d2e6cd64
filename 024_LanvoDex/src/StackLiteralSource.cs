/*
 * StackLiteralSource classifies a literal token once, in the constructor. It stores either a bool
 * in oxg or a double in oxh and sets oxf to record which one. PushValues then pushes that stored
 * value on every call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal partial class StackLiteralSource : StackOperation, IStackOperation
{
    public StackLiteralSource(string A_0)
    {
        if (A_0 == LanvoDex.Annotations.Pdf3DRendermode.b("", 13))
        {
            this.oxf = true;
            this.oxg = this.ParseBool(A_0);
        }
        else if (A_0 == LanvoDex.Annotations.Pdf3DRendermode.b("", 13))
        {
            this.oxf = true;
            this.oxg = this.ParseBool(A_0);
        }
        else
        {
            // Any other token is read as a number. Non-numeric text throws FormatException from
            // double.Parse, and a null token reaches this branch and throws ArgumentNullException.
            this.oxh = this.ParseDouble(A_0);
        }
    }
    #region 方法

    public override void PushValues(Stack<object> A_0)
    {
        if (this.oxf)
        {
            A_0.Push(this.oxg);
        }
        else
        {
            A_0.Push(this.oxh);
        }
    }

    public int ParseInt(string A_0)
    {
        // Unlike ParseDouble, int.Parse here uses the current culture's number format.
        return int.Parse(A_0);
    }

    public double ParseDouble(string A_0)
    {
        // With the invariant culture, "." is always the decimal separator, so "1.5" parses as 1.5
        // whatever the machine's locale.
        return double.Parse(A_0, CultureInfo.InvariantCulture);
    }

    public bool ParseBool(string A_0)
    {
        if (A_0 != LanvoDex.Annotations.Pdf3DRendermode.b("", 16) && A_0 != LanvoDex.Annotations.Pdf3DRendermode.b("", 16))
        {
            // A token that matches neither accepted string is rejected rather than treated as
            // false.
            throw new InvalidCastException(LanvoDex.Annotations.Pdf3DRendermode.b("", 16));
        }
        if (A_0 == LanvoDex.Annotations.Pdf3DRendermode.b("", 16))
        {
            return true;
        }
        return false;
    }

    #endregion
}
