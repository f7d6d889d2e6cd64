/*
 * Holds a three-part version number. IsBaseRelease is true only for 0.0.0, and CompareTo orders by
 * Major alone, so 2.1.0 and 2.9.0 compare as equal.
 */
using System;

internal struct Revision : IComparable
{
    public int Major;

    public int Minor;

    public int Patch;

    public bool IsBaseRelease
    {
        get
        {
            if (Major != Minor)
            {
                return false;
            }
            if (Minor != Patch)
            {
                return false;
            }
            return Patch == 0;
        }
    }

    public int CompareTo(object A_0)
    {
        // Unboxing throws for a null argument or any argument that is not a Revision.
        Revision revision = (Revision)A_0;
        return Major - revision.Major;
    }
}
