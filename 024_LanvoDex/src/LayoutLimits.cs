/*
 * Holds layout limits whose setters check an inclusive range and silently keep the previous value
 * when the input falls outside it, so a rejected value raises no error. IsEnabled is stored as
 * given, and HasAngle records whether Angle was ever assigned.
 */
using System.Runtime.CompilerServices;
internal class LayoutLimits
{
    private int maxWidth = 100;
    private int maxHeight = 100;
    private int threshold = 30;
    private int rotation = 15;
    private int angle = 20;
    private bool hasAngle;
    private bool isEnabled;

    internal int MaxWidth
    {
        get
        {
            return maxWidth;
        }
        set
        {
            // Both bounds are accepted; setting 10 leaves the width at its current value, 100 on a
            // new instance.
            if (value < 20 || value > 2000)
            {
                return;
            }
            maxWidth = value;
        }
    }

    internal int MaxHeight
    {
        get
        {
            return maxHeight;
        }
        set
        {
            if (value < 5 || value > 500)
            {
                return;
            }
            maxHeight = value;
        }
    }

    internal int Threshold
    {
        get
        {
            return threshold;
        }
        set
        {
            // A value of 0 or 100 is stored; 101 leaves the threshold at 30 on a new instance.
            if (value < 0 || value > 100)
            {
                return;
            }
            threshold = value;
        }
    }

    internal bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
        set
        {
            isEnabled = value;
        }
    }

    internal int Rotation
    {
        get
        {
            return rotation;
        }
        set
        {
            // Negative values down to -90 are allowed; setting 120 keeps the previous rotation, 15
            // by default.
            if (value < -90 || value > 90)
            {
                return;
            }
            rotation = value;
        }
    }

    internal int Angle
    {
        get
        {
            return angle;
        }
        set
        {
            // This is set before the range check, so HasAngle becomes true even when a value such
            // as 400 is rejected and angle stays at 20.
            hasAngle = true;
            if (value < 0 || value > 360)
            {
                return;
            }
            angle = value;
        }
    }

    internal bool HasAngle
    {
        get
        {
            return hasAngle;
        }
    }
}
