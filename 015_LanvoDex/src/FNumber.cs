/*
 * Turns a token into a constant that ConvertToStack pushes onto an evaluation stack. The
 * constructor compares the token with strings produced by PdfNamedAction.b. On a match it sets
 * Back and stores the bool returned by ToBool; otherwise it parses the token as a double.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

class FNumber : FPlotElement
{
    bool Back;
    bool stext;
    double mtext;

    public FNumber(string Name)
    {
        if (Name == PdfNamedAction.b("空犳繀昸眺眃眃昃䈃䐉", 2))
        {
            Back = true;
            stext = ToBool(Name);
            return;
        }
        else if (Name == PdfNamedAction.b("空犳繀昸眺眃眃昃䈃䐉", 2))
        {
            Back = true;
            stext = ToBool(Name);
            return;
        }

        // Parsing uses the invariant culture, so "3.5" gives 3.5 under any locale; a non-numeric
        // token makes double.Parse throw FormatException.
        mtext = ToDouble(Name);

    }

    public override void ConvertToStack(Stack<object> Resource)
    {
        // Back decides which field is pushed, and the other field keeps its default.
        if (!Back)
        {
            Resource.Push(mtext);
            return;
        }
        Resource.Push(stext);
    }

    public int ToInt(string val)
    {
        return int.Parse(val);
    }

    public double ToDouble(string val)
    {
        return double.Parse(val, System.Globalization.CultureInfo.InvariantCulture);
    }

    public bool ToBool(string val)
    {
        if (val == PdfNamedAction.b("空犳繀昸眺眃眃昃䈃䐀", 4))
        {
            return true;
        }
        if (val == PdfNamedAction.b("空犳繀昸眺眃眃昃䈃䐀", 4))
        {
            return false;
        }
        // Any string not matched above is rejected here.
        throw new InvalidCastException(PdfNamedAction.b("空犳繀昸眺眃眃昃䈃䐀", 4));
    }
}
