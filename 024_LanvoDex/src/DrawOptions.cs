/*
 * Holds three drawing settings: an offset, an enabled flag and a weight that starts at 75. It
 * offers a copy constructor, equality over all three values, and pairs of getter and setter
 * methods in place of properties.
 */
using System;
using LanvoDex.Actions;

internal class DrawOptions
{
    #region 字段

    private int offset;
    private bool enabled;
    private int weight = 75;
    #endregion

    #region 构造函数
    public DrawOptions()
    {
    }

    /// <summary>
    /// Copies all three fields from the source; a null source throws before any field is read.
    /// </summary>
    internal DrawOptions(DrawOptions A_0)
    {
        if (A_0 == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        this.weight = A_0.weight;
        this.offset = A_0.offset;
        this.enabled = A_0.enabled;
    }
    #endregion

    #region 方法


    /// <summary>
    /// Returns true only for another DrawOptions whose offset, weight and enabled flag all match;
    /// null or any other type gives false.
    /// </summary>
    public override bool Equals(object A_0)
    {
        DrawOptions options = A_0 as DrawOptions;
        if (options == null)
        {
            return false;
        }
        if (this.offset != options.offset)
        {
            return false;
        }
        if (this.weight != options.weight)
        {
            return false;
        }
        return this.enabled == options.enabled;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    #endregion

    #region 属性

    public int Weight()
    {
        return this.weight;
    }

    public void Weight(int A_0)
    {
        this.weight = A_0;
    }

    public int Offset()
    {
        return this.offset;
    }

    public void Offset(int A_0)
    {
        this.offset = A_0;
    }

    public bool Enabled()
    {
        return this.enabled;
    }

    public void Enabled(bool A_0)
    {
        this.enabled = A_0;
    }

    #endregion
}
