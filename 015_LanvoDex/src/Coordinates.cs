/*
 * Mutable value holding integer X and Y plus one byte of flags, each behind a plain get/set
 * property; being a struct, it is copied whenever assigned or passed.
 */
using System;

internal struct Coordinates
{
    #region FIELDS
    private int x;
    private int y;
    private byte acroFlags;
    #endregion

    #region PROPERTIES
    public int X
    {
        get
        {
            return x;
        }
        set
        {
            x = value;
        }
    }

    public int Y
    {
        get
        {
            return y;
        }
        set
        {
            y = value;
        }
    }

    public byte Flags
    {
        get
        {
            return acroFlags;
        }
        set
        {
            acroFlags = value;
        }
    }
    #endregion
}
