/*
 * Pairs an automatic field with a position and horizontal and vertical scale factors. The field
 * can never be set to null, either through a constructor or through the AutoField setter. Position
 * and scales accept any value. With the two-argument constructor, both scales stay at 1.0.
 */
using LanvoDex.AutomaticFields;
using LanvoDex;
using LanvoDex.Actions;
using System;
using System.Drawing;

internal class AutoFieldLayout
{
    private PdfAutomaticField autoField;

    private PointF position = PointF.Empty;

    private float scaleX = 1.0f;

    private float scaleY = 1.0f;

    public AutoFieldLayout(PdfAutomaticField field, PointF location)
    {
        if (field == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }

        autoField = field;

        position = location;
    }

    public AutoFieldLayout(PdfAutomaticField field, PointF location,
        float horizontalScale, float verticalScale)
    {
        if (field == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }

        autoField = field;

        position = location;

        scaleX = horizontalScale;

        scaleY = verticalScale;
    }

    /// <summary>
    /// The copy shares the same PdfAutomaticField object with other rather than a copy of it, so
    /// changes made to the field through one layout show in both.
    /// </summary>
    public AutoFieldLayout(AutoFieldLayout other)
    {
        if (other == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }

        autoField = other.AutoField;

        position = other.Position;

        scaleX = other.ScaleX;

        scaleY = other.ScaleY;
    }

    public PointF Position
    {
        get
        {
            return position;
        }
        set
        {
            position = value;
        }
    }

    public PdfAutomaticField AutoField
    {
        get
        {
            return autoField;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", 4));
            }

            autoField = value;
        }
    }

    /// <summary>
    /// There is no range check, so zero or negative scales are stored as given.
    /// </summary>
    public float ScaleX
    {
        get
        {
            return scaleX;
        }
        set
        {
            scaleX = value;
        }
    }

    public float ScaleY
    {
        get
        {
            return scaleY;
        }
        set
        {
            scaleY = value;
        }
    }
}
