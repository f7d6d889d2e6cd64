/*
 * Holds a name and an integer revision, built either by parsing one space-separated string or from
 * separate values.
 */
using System;
using LanvoDex.Actions;

internal class VersionEntry
{
    private string name;
    private int revision;

    public VersionEntry(string A_0)
    {
        // "lib 4" gives Name "lib" and Revision 4, while a doubled space yields an empty token and
        // fails the count check.
        string[] tokens = A_0.Split(new char[] { ' ' });
        if (tokens.Length != 2)
        {
            throw new ArgumentException(string.Format(PdfNamedAction.b("䀹伻您儽䈿允仃包切䀉䄋䈍", 11), A_0));
        }
        Name = tokens[0];
        Revision = int.Parse(tokens[1]);
    }

    public VersionEntry(string A_0, int A_1)
    {
        Name = A_0;
        // Name is assigned first because MajorPart derives from it, so a zero first part is
        // rejected.
        if (MajorPart == 0)
        {
            throw new ArgumentException(PdfNamedAction.b("䄹伻您儽䈿允仃包切䀉匋刍䈏兑匓", 0x8));
        }
        Revision = A_1;
    }

    public string Name
    {
        get { return name; }
        private set { name = value; }
    }

    public int Revision
    {
        get { return revision; }
        private set { revision = value; }
    }

    public bool HasMultipleParts
    {
        get { return (this.Parts.Length > 1); }
    }

    public int MajorPart
    {
        get { return this.Parts[0]; }
    }

    public int[] Parts
    {
        // Not cached, so each read of MajorPart or HasMultipleParts recomputes it.
        get { return VersionParser.__n6b86b273ff34fce19d6b804e(this.Name); }
    }
}
