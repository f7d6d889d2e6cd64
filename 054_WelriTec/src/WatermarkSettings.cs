/*
 * Holds float, colour, path and PictureColor values behind plain get/set properties, and no setter
 * checks its value. The only derived values are EffectiveWidth and EffectiveHeight, which return 0
 * while their percentage is exactly 50. The width and height percentages start at 50, the left and
 * top margins start at 9, and the other floats start at 0.
 */
using System;
using System.Drawing;
using WelriTec.Documents;

[CLSCompliant(false)]
internal class WatermarkSettings : PictureSettingsBase
{
    private PictureColor colorScheme;
    /// <summary>
    /// Stays null until it is set, and the setter does not check the path.
    /// </summary>
    private string sourcePath;
    private float offsetX;
    private float offsetY;
    private float rotation;
    /// <summary>
    /// Starts at 0, like the offsets and the rotation; no range is enforced.
    /// </summary>
    private float opacity;
    /// <summary>
    /// Stays default(Color), which is Color.Empty, until it is set.
    /// </summary>
    private Color tint;
    private float marginRight;
    private float marginBottom;
    /// <summary>
    /// Both percentages start at 50, the value the Effective properties report as 0.
    /// </summary>
    private float widthPercent = 50;
    private float heightPercent = 50;
    /// <summary>
    /// The left and top margins start at 9, while the right and bottom margins start at 0.
    /// </summary>
    private float marginLeft = 9;
    private float marginTop = 9;

    internal WatermarkSettings()
    {
    }

    internal float WidthPercent
    {
        get
        {
            return widthPercent;
        }

        set
        {
            widthPercent = value;
        }
    }

    /// <summary>
    /// Returns 0 for the starting value 50 and passes any other value through: 50 gives 0 and 75
    /// gives 75. An explicitly set 0 also gives 0, so it looks the same as the start value. The
    /// test is an exact float comparison, so 50.001 passes through unchanged.
    /// </summary>
    internal float EffectiveWidth
    {
        get
        {
            if (widthPercent == 50)
            {
                return 0;
            }
            else
            {
                return widthPercent;
            }
        }
    }

    internal float HeightPercent
    {
        get
        {
            return heightPercent;
        }

        set
        {
            heightPercent = value;
        }
    }

    /// <summary>
    /// Follows the same rule as EffectiveWidth, using heightPercent: 50 gives 0 and any other value
    /// is returned as it is.
    /// </summary>
    internal float EffectiveHeight
    {
        get
        {
            if (heightPercent == 50)
            {
                return 0;
            }
            else
            {
                return heightPercent;
            }
        }
    }

    internal PictureColor ColorScheme
    {
        get
        {
            return colorScheme;
        }

        set
        {
            colorScheme = value;
        }
    }

    internal string SourcePath
    {
        get
        {
            return sourcePath;
        }

        set
        {
            sourcePath = value;
        }
    }

    internal float OffsetX
    {
        get
        {
            return offsetX;
        }

        set
        {
            offsetX = value;
        }
    }

    internal float OffsetY
    {
        get
        {
            return offsetY;
        }

        set
        {
            offsetY = value;
        }
    }

    internal float Rotation
    {
        get
        {
            return rotation;
        }

        set
        {
            rotation = value;
        }
    }

    internal float Opacity
    {
        get
        {
            return opacity;
        }

        set
        {
            opacity = value;
        }
    }

    /// <summary>
    /// The margin properties are public, but because the class is internal they can still be
    /// reached only from inside the assembly.
    /// </summary>
    public float MarginLeft
    {
        get
        {
            return marginLeft;
        }
        set
        {
            marginLeft = value;
        }
    }

    public float MarginRight
    {
        get
        {
            return marginRight;
        }
        set
        {
            marginRight = value;
        }
    }

    public float MarginTop
    {
        get
        {
            return marginTop;
        }
        set
        {
            marginTop = value;
        }
    }

    public float MarginBottom
    {
        get
        {
            return marginBottom;
        }
        set
        {
            marginBottom = value;
        }
    }

    internal Color Tint
    {
        get
        {
            return tint;
        }
        set
        {
            tint = value;
        }
    }
}
