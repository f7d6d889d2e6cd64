/*
 * Holds a gradient shade type and four integer fill bounds as plain get/set pairs with no
 * validation or side effects. Nothing here relates the bounds to each other, so a caller can store
 * any left, top, right and bottom values, and all four start at zero until set.
 */
using WelriTec.Core.DataStreamParser;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;
using System.Runtime.CompilerServices;

internal class GradientFill
{
    /// <summary>
    /// Starts at the enum's default value until SetShadeType is called.
    /// </summary>
    private GradientShadeType shadeType;
    private int fillLeft;
    private int fillTop;
    private int fillRight;
    private int fillBottom;

    internal GradientFill()
    {
    }

    [SpecialName]
    internal GradientShadeType GetShadeType()
    {
        return this.shadeType;
    }

    [SpecialName]
    internal void SetShadeType(GradientShadeType value)
    {
        this.shadeType = value;
    }

    [SpecialName]
    internal int GetFillLeft()
    {
        return this.fillLeft;
    }

    [SpecialName]
    internal void SetFillLeft(int value)
    {
        this.fillLeft = value;
    }

    [SpecialName]
    internal int GetFillTop()
    {
        return this.fillTop;
    }

    [SpecialName]
    internal void SetFillTop(int value)
    {
        this.fillTop = value;
    }

    [SpecialName]
    internal int GetFillRight()
    {
        return this.fillRight;
    }

    [SpecialName]
    internal void SetFillRight(int value)
    {
        this.fillRight = value;
    }

    [SpecialName]
    internal int GetFillBottom()
    {
        return this.fillBottom;
    }

    [SpecialName]
    internal void SetFillBottom(int value)
    {
        this.fillBottom = value;
    }
}
