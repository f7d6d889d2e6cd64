/*
 * Holds the display settings of a picture: colour mode, description, crop on each side, border
 * colour, width and spacing, lock flags, visibility and several scale values. Every field has a
 * plain getter and setter. Only the two ...Value getters derive anything, and each turns one
 * specific value into 0.
 */
using WelriTec.Documents;
using System;
using System.Drawing;

[CLSCompliant(false)]
internal class PictureSettings : ElementBase
{
    /// <summary>
    /// The crop, border, colour-mode and lock fields have no initializer, so they start at 0, the
    /// default Color or false, and description starts as null.
    /// </summary>
    private PictureColor colorMode;
    private string description;
    private float cropLeft;
    private float cropTop;
    private float cropRight;
    private float cropBottom;
    private Color borderColor;
    private float borderWidth;
    private float borderSpacing;
    private bool isAspectLocked;
    private bool isLocked;
    /// <summary>
    /// The scale defaults are scalePercent 50, fixedScale 0x10000 (65536), and scaleX and scaleY 9.
    /// A new instance is visible.
    /// </summary>
    private float scalePercent = 50f;
    private int fixedScale = 0x10000;
    private float scaleX = 9f;
    private float scaleY = 9f;
    private bool isVisible = true;

    internal PictureSettings()
    {
    }

    internal bool GetIsVisible()
    {
        return this.isVisible;
    }

    internal void SetIsVisible(bool value)
    {
        this.isVisible = value;
    }

    internal float GetScalePercent()
    {
        return this.scalePercent;
    }

    internal void SetScalePercent(float value)
    {
        this.scalePercent = value;
    }

    /// <summary>
    /// Returns 0 when scalePercent is exactly 50, its default, so an unchanged setting reads as
    /// zero, while 75 reads back as 75. The comparison is exact, so 50.0001 is returned unchanged.
    /// </summary>
    internal float GetScalePercentValue()
    {
        if (this.scalePercent == 50f)
        {
            return 0f;
        }
        return this.scalePercent;
    }

    internal int GetFixedScale()
    {
        return this.fixedScale;
    }

    internal void SetFixedScale(int value)
    {
        this.fixedScale = value;
    }

    /// <summary>
    /// Compares against 50 rather than the 0x10000 default, so an untouched instance returns
    /// 65536f. Only a value set to exactly 50 reads back as 0.
    /// </summary>
    internal float GetFixedScaleValue()
    {
        if (this.fixedScale != 50)
        {
            return (float) this.fixedScale;
        }
        return 0f;
    }

    internal PictureColor GetColorMode()
    {
        return this.colorMode;
    }

    internal void SetColorMode(PictureColor value)
    {
        this.colorMode = value;
    }

    internal string GetDescription()
    {
        return this.description;
    }

    internal void SetDescription(string value)
    {
        this.description = value;
    }

    internal float GetCropLeft()
    {
        return this.cropLeft;
    }

    internal void SetCropLeft(float value)
    {
        this.cropLeft = value;
    }

    internal float GetCropTop()
    {
        return this.cropTop;
    }

    internal void SetCropTop(float value)
    {
        this.cropTop = value;
    }

    internal float GetCropRight()
    {
        return this.cropRight;
    }

    internal void SetCropRight(float value)
    {
        this.cropRight = value;
    }

    internal float GetCropBottom()
    {
        return this.cropBottom;
    }

    internal void SetCropBottom(float value)
    {
        this.cropBottom = value;
    }

    /// <summary>
    /// scaleX and scaleY are stored independently, and nothing here keeps them in step, even when
    /// isAspectLocked is true.
    /// </summary>
    public float GetScaleX()
    {
        return this.scaleX;
    }

    public void SetScaleX(float value)
    {
        this.scaleX = value;
    }

    public float GetBorderWidth()
    {
        return this.borderWidth;
    }

    public void SetBorderWidth(float value)
    {
        this.borderWidth = value;
    }

    public float GetScaleY()
    {
        return this.scaleY;
    }

    public void SetScaleY(float value)
    {
        this.scaleY = value;
    }

    public float GetBorderSpacing()
    {
        return this.borderSpacing;
    }

    public void SetBorderSpacing(float value)
    {
        this.borderSpacing = value;
    }

    internal Color GetBorderColor()
    {
        return this.borderColor;
    }

    internal void SetBorderColor(Color value)
    {
        this.borderColor = value;
    }

    internal bool GetIsLocked()
    {
        return this.isLocked;
    }

    internal void SetIsLocked(bool value)
    {
        this.isLocked = value;
    }

    internal bool GetIsAspectLocked()
    {
        return this.isAspectLocked;
    }

    internal void SetIsAspectLocked(bool value)
    {
        this.isAspectLocked = value;
    }
}
