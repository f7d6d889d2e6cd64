/*
 * Exposes a shape's fill settings as typed getters and setters over a PropertyStore, each tied to
 * one integer key. GetValue and SetValue are the only paths to the store, and each getter casts
 * the stored object back to its type, so a key must hold the type its getter expects. Fractional
 * values such as opacity, focus and the blend bounds pass through sprỹ conversions on the way in
 * and out, and several pairs of accessors are aliases that share one key.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core.DataStreamParser;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.CompilerServices;

internal class ShapeFillProperties
{
    /// <summary>
    /// Supplied by the constructor and never replaced; every accessor reads and writes through it.
    /// </summary>
    private readonly PropertyStore store;

    internal ShapeFillProperties(PropertyStore store)
    {
        this.store = store;
    }

    internal void SetPicture(byte[] A_0)
    {
        // Storing the bytes and then switching the fill type to Picture keeps the two settings in
        // step within one call.
        this.SetValue(0x100f, A_0);
        this.SetFillType(FillType.Picture);
    }

    /// <summary>
    /// A enumeration  about fiil shape the type of color<br>
    /// 填充形状的类型，是纯色背景还是位图背景</br>
    /// </summary>
    [SpecialName]
    internal FillType GetFillType()
    {
        return (FillType)this.GetValue(0x180);
    }

    [SpecialName]
    internal void SetFillType(FillType A_0)
    {
        this.SetValue(0x180, A_0);
    }

    [SpecialName]
    internal bool IsFilled()
    {
        // Any stored value other than Default counts as filled, though SetFilled only writes
        // FixedAspect or Default.
        return ((FillDimensionType)this.GetValue(0x195) != FillDimensionType.Default);
    }

    [SpecialName]
    internal void SetFilled(bool A_0)
    {
        this.SetValue(0x195, A_0 ? FillDimensionType.FixedAspect : FillDimensionType.Default);
    }

    /// <summary>
    /// A color object, the color of the fill shape<br>
    /// 填充形状的前景色</br>>
    /// </summary>
    [SpecialName]
    public Color GetForeColor()
    {
        // Shares key 0x181 with GetFillColor, so fore color and fill color are the same setting.
        return this.GetFillColor();
    }

    [SpecialName]
    public void SetForeColor(Color A_0)
    {
        this.SetFillColor(A_0);
    }

    [SpecialName]
    internal Color GetFillColor()
    {
        return (Color)this.GetValue(0x181);
    }

    [SpecialName]
    internal void SetFillColor(Color A_0)
    {
        this.SetValue(0x181, A_0);
    }

    /// <summary>
    /// A color object, the color of fill shape backgrou<br>
    /// 填充形状的背景色</br>
    /// </summary>
    [SpecialName]
    internal Color GetBackColor()
    {
        // Same alias pattern: back color and secondary color both live under key 0x183.
        return this.GetSecondaryColor();
    }

    [SpecialName]
    internal void SetBackColor(Color A_0)
    {
        this.SetSecondaryColor(A_0);
    }

    [SpecialName]
    internal Color GetSecondaryColor()
    {
        return (Color)this.GetValue(0x183);
    }

    [SpecialName]
    internal void SetSecondaryColor(Color A_0)
    {
        this.SetValue(0x183, A_0);
    }

    /// <summary>
    /// Double type, fill shape transparency percentage<br>
    /// 填充形状透明度的百分比</br>
    /// </summary>
    [SpecialName]
    public double GetOpacity()
    {
        return sprỹ.ᜀ((int)this.GetValue(0x182));
    }

    [SpecialName]
    public void SetOpacity(double A_0)
    {
        this.SetFraction(A_0, 0x182);
    }

    [SpecialName]
    internal double GetFocus()
    {
        // Same conversion as the other fractional getters, with an extra cast to double.
        return ((double)sprỹ.ᜀ((int)this.GetValue(0x184)));
    }

    [SpecialName]
    internal void SetFocus(double A_0)
    {
        this.SetFraction(A_0, 0x184);
    }

    private void SetFraction(double A_0, int A_1)
    {
        // Both ends are inclusive: 0.0 and 1.0 are stored, while -0.1 or 1.01 throws before the
        // store is touched.
        if (A_0 < 0.0)
        {
            throw new ArgumentOutOfRangeException(ColumnCollection.b("", 1));
        }
        if (A_0 > 1.0)
        {
            throw new ArgumentOutOfRangeException(ColumnCollection.b("", 1));
        }
        // The key is the second argument, so SetOpacity passes 0x182 and SetFocus 0x184 after the
        // value.
        this.SetValue(A_1, sprỹ.ᜄ(A_0));
    }

    [SpecialName]
    internal int GetAngle()
    {
        return (int)this.GetValue(0x18c);
    }

    [SpecialName]
    internal void SetAngle(int A_0)
    {
        // Accepts -100 through 100 inclusive and stores the integer unchanged; 101 throws.
        if (A_0 < -100)
        {
            throw new ArgumentOutOfRangeException(ColumnCollection.b("", 5));
        }
        if (A_0 > 100)
        {
            throw new ArgumentOutOfRangeException(ColumnCollection.b("", 5));
        }
        this.SetValue(0x18c, A_0);
    }

    [SpecialName]
    internal double GetBlendStart()
    {
        return sprỹ.ᜀ((int)this.GetValue(0x18d));
    }

    [SpecialName]
    internal void SetBlendStart(double A_0)
    {
        // Repeats the 0 to 1 check of SetFraction inline, with a different message argument,
        // before converting.
        if (A_0 < 0.0)
        {
            throw new ArgumentOutOfRangeException(ColumnCollection.b("", 14));
        }
        if (A_0 > 1.0)
        {
            throw new ArgumentOutOfRangeException(ColumnCollection.b("", 14));
        }
        this.SetValue(0x18d, sprỹ.ᜄ(A_0));
    }

    [SpecialName]
    internal double GetBlendEnd()
    {
        return sprỹ.ᜀ((int)this.GetValue(0x18e));
    }

    [SpecialName]
    internal void SetBlendEnd(double A_0)
    {
        if (A_0 < 0.0)
        {
            throw new ArgumentOutOfRangeException(ColumnCollection.b("", 14));
        }
        if (A_0 > 1.0)
        {
            throw new ArgumentOutOfRangeException(ColumnCollection.b("", 14));
        }
        this.SetValue(0x18e, sprỹ.ᜄ(A_0));
    }

    [SpecialName]
    internal LineFormat GetLineFormat()
    {
        return (LineFormat)this.GetValue(0x103c);
    }

    [SpecialName]
    internal void SetLineFormat(LineFormat A_0)
    {
        this.SetValue(0x103c, A_0);
    }

    [SpecialName]
    internal ShapeTransform GetTransform()
    {
        return (ShapeTransform)this.GetValue(0x103e);
    }

    [SpecialName]
    internal void SetTransform(ShapeTransform A_0)
    {
        this.SetValue(0x103e, A_0);
    }

    [SpecialName]
    internal bool GetLineEnabled()
    {
        return (bool)this.GetValue(0x103d);
    }

    [SpecialName]
    internal void SetLineEnabled(bool A_0)
    {
        this.SetValue(0x103d, A_0);
    }

    /// <summary>
    /// Only a getter exists here for key 0x197, so handles are read but not written through this
    /// class.
    /// </summary>
    [SpecialName]
    internal Handle[] GetHandles()
    {
        return (Handle[])this.GetValue(0x197);
    }

    [SpecialName]
    internal double GetBlur()
    {
        return sprỹ.ᜀ((int)this.GetValue(0x18b));
    }

    [SpecialName]
    internal void SetBlur(double A_0)
    {
        // Unlike the other fractional setters, no range check is applied before conversion.
        this.SetValue(0x18b, sprỹ.ᜄ(A_0));
    }

    [SpecialName]
    public bool GetVisible()
    {
        return (bool)this.GetValue(0x1bb);
    }

    [SpecialName]
    public void SetVisible(bool A_0)
    {
        this.SetValue(0x1bb, A_0);
    }

    /// <summary>
    /// A byte[] type, image data padding fills the shape<br>
    /// 用图片数据填充的填充形状</br>
    /// </summary>
    [SpecialName]
    public byte[] GetPicture()
    {
        return (byte[])this.GetValue(0x100f);
    }

    private object GetValue(int A_0)
    {
        // Forwards the key to the store's ᜂ method; every getter in this class goes through here.
        return this.store.ᜂ(A_0);
    }

    private void SetValue(int A_0, object A_1)
    {
        this.store.ᜀ(A_0, A_1);
    }
}
