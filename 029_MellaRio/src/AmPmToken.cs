/*
 * Writes one of two strings given to the constructor, depending on whether the time falls before
 * or after noon.
 */
using System;
using System.Text;

internal partial class AmPmToken : AffixedFormulaPart
{
    internal AmPmToken(ColorTagParser A_0, string A_1, string A_2, string A_3, string A_4)
        : base(A_0, A_1, A_2)
    {
        ewx = A_3;
        ewy = A_4;
    }

    protected override void __n5feceb66ffc86f38d952786c(ParseSettings A_0, DateTime A_1, double A_2, StringBuilder A_3)
    {
        // Hour 11 appends ewx, hour 12 appends ewy.
        if (A_1.Hour < 12)
            A_3.Append(ewx);
        else
            A_3.Append(ewy);
    }
}
