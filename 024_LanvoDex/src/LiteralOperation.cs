/*
 * Parses one literal token and pushes it onto the operand stack. The constructor checks the text
 * against two encoded strings; a match is stored as a boolean through ParseBool, and any other
 * text is parsed as a double.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Collections;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Utilities;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Exporting.XPS.Exceptions;
using System.Globalization;

partial class LiteralOperation : Operation2, IStackOperator
{

    public LiteralOperation(string text)
    {
        // Only text that matches one of these strings sets ebk, so ebl is pushed only for that
        // case.
        if (text == Pdf3DActivation.b("", 0x10) || text == Pdf3DActivation.b("", 0x10))
        {
            ebk = true;
            ebl = ParseBool(text);
        }
        else
        {
            // Text that is not numeric makes double.Parse throw a FormatException.
            ebm = ParseDouble(text);
        }
    }

    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        if (ebk)
        {
            stack.Push(ebl);
        }
        // This push runs in every case, whether or not ebl was pushed first.
        stack.Push(ebm);
    }

    public int ParseInt(string text)
    {
        return int.Parse(text);
    }

    public double ParseDouble(string text)
    {
        // The invariant culture makes "1.5" parse the same way whatever the machine's locale is.
        return double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
    }

    public bool ParseBool(string text)
    {
        if (text == Pdf3DActivation.b("", 0x11))
        {
            return true;
        }
        if (text == Pdf3DActivation.b("", 0x11))
        {
            return false;
        }
        // Any text that matches neither string ends here.
        throw new InvalidCastException(Pdf3DActivation.b("", 0x11));
    }
}
