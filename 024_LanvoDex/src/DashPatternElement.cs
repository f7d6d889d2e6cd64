using System;
using System.Collections;
using System.Drawing.Drawing2D;

/// <summary>
/// Specify dash style.
/// </summary>
internal partial class DashPatternElement : PdfElementBase
{
    #region Constructors & Destructor
    public DashPatternElement()
    {
    }
    #endregion
    #region Properties

    /// <summary>
    /// Gets or sets an array, with each element holding a short measurement.
    /// </summary>
    public System.Collections.ArrayList Dashes
    {
        get
        {
            if (dashes == null)
                dashes = new System.Collections.ArrayList();
            return dashes;
        }
        set
        {
            dashes = value;
        }
    }


    #endregion;

    #region Methods
    public override void ApplyTo(DrawingPen pen)
    {
        float[] pattern = new float[Dashes.Count * 2];
        for (int i = 0; i < Dashes.Count; i++)
        {
            DashEntry entry = (DashEntry)Dashes[i];
            pattern[i * 2] = (float)entry.Dash().Value();
            pattern[i * 2 + 1] = (float)entry.Space().Value();
        }
        //Specifies that the elements of an array define a dashed pattern.
        pen.SetDashStyle(System.Drawing.Drawing2D.DashStyle.Custom);
        pen.SetDashPattern(pattern);
    }
    public override PdfElementBase Clone()
    {
        DashPatternElement copy = new DashPatternElement();
        copy.Dashes = new ArrayList(Dashes.Count);
        for (int i = 0; i < Dashes.Count; i++)
        {
            copy.Dashes.Add(((DashEntry)Dashes[i]).Clone());
        }
        return copy;
    }

    #endregion
}
