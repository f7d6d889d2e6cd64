/*
 * Holds a list of sprṈ segments and turns them into a custom dash pattern on a sprỞ. Clone gives
 * the copy its own list.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;

internal class CustomDashPattern : ClonableNode
{
    ArrayList segments;
    public ArrayList Values
    {
        get
        {
            // The list is created on first read, so the getter returns an empty list even after
            // Values has been set to null.
            if (segments==null)
            {
                segments=new ArrayList();
            }
            return segments;
        }
        set
        {
            segments = value;
        }
    }

    public override void Apply(sprỞ field)
    {
        // Each segment gives two floats, Start then End, so two segments yield an array of four
        // and an empty list yields an empty array; every entry must be a sprṈ or the cast throws.
        float[] array=new float[Values.Count*2];
        for (int i=0;i<Values.Count;i++)
        {
            var value=(sprṈ)Values[i];
            array[i*2]=(float)value.Start.ᜀ();
            array[i*2+1]=(float)value.End.ᜀ();
        }
        field.ᜀ(DashStyle.Custom);
        field.ᜁ(array);
    }

    public override ClonableNode Clone()
    {
        var pattern = new CustomDashPattern();
        pattern.Values = new ArrayList(Values.Count);
        for (int i = 0; i < Values.Count; i++)
        {
            // Each entry goes through its own Clone rather than being added as is.
            pattern.Values.Add(((sprṈ)Values[i]).Clone());
        }

        return pattern;
    }
}
