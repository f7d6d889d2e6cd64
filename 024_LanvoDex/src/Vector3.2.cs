/*
 * Holds three float components in the fields fos, fot and fou, exposed as X, Y and Z and zero by
 * default, and Accept hands the whole object to one method of the given spr614.
 */
using System;

partial class Vector3 : spr1666
{
    public Vector3()
    {
        X = 0f;
        Y = 0f;
        Z = 0f;
    }
    public Vector3(Single A_0, Single A_1, Single A_2)
    {
        X = A_0;
        Y = A_1;
        Z = A_2;
    }
    /// <summary>
    /// Each property reads and writes its field directly with no checks, so any float value is kept
    /// as given.
    /// </summary>
    public float X
    {
        get
        {
            return this.fos;
        }
        set
        {
            this.fos = value;
        }
    }
    public float Y
    {
        get
        {
            return this.fot;
        }
        set
        {
            this.fot = value;
        }
    }
    public float Z
    {
        get
        {
            return this.fou;
        }
        set
        {
            this.fou = value;
        }
    }
    public override void Accept(spr614 A_0)
    {
        A_0.__n5feceb66ffc86f38d952786c(this);
    }
}
