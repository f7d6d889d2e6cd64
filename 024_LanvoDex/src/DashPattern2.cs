/*
 * Builds a custom pen dash array from DashPoint entries and can deep-copy itself. GetDashPoints
 * creates the list on first use, so reads through it never see null, while SetDashPoints keeps the
 * given list reference as it is.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;

internal class DashPattern2 : StrokeBase
{
    private ArrayList dashPoints;

    public DashPattern2()
    {
    }

    public ArrayList GetDashPoints()
    {
        if (null == dashPoints)
            dashPoints = new ArrayList();

        return dashPoints;
    }

    public void SetDashPoints(ArrayList value)
    {
        dashPoints = value;
    }

    #region StrokeBase members

    public override void ApplyDashPattern(Pen2 pen)
    {
        // Each entry fills two slots, 2i from aacp and 2i+1 from aacq, so 3 points give 6 floats
        // and an empty list gives an empty array.
        float[] dashArray = new float[GetDashPoints().Count * 2];
        for (int i = 0; i < GetDashPoints().Count; i++)
        {
            DashPoint dash = (DashPoint)GetDashPoints()[i];
            dashArray[i * 2] = (float)dash.aacp().aifq();
            dashArray[i * 2 + 1] = (float)dash.aacq().aifq();
        }

        pen.ygu(DashStyle.Custom);
        pen.ygx(dashArray);
    }

    public override StrokeBase Clone()
    {
        DashPattern2 shape = new DashPattern2();
        shape.SetDashPoints(new ArrayList(GetDashPoints().Count));

        for (int i = 0; i < GetDashPoints().Count; i++)
        {
            // Each copied entry comes from aacr(); an entry that is not a DashPoint throws
            // InvalidCastException.
            shape.GetDashPoints().Add(((DashPoint)GetDashPoints()[i]).aacr());
        }

        return shape;
    }

    #endregion
}
