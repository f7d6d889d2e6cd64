/*
 * Holds five per-shape values: hidden, locked and group flags, a layout value and a z-order, each
 * behind a getter and setter pair. The setters store values as given, with no checks or side
 * effects. A new instance starts with false, zero and the layout type's default.
 */
using WelriTec.Fields.Shape;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using WelriTec.Fields;
using System.Xml.Xsl;

// ReSharper disable CheckNamespace
internal class ShapeState
{
    private bool isHidden;

    private bool isLocked;

    /// <summary>
    /// Keeps its type's default until setLayout is called.
    /// </summary>
    private WelriTec.CombineBrackets layout;

    private bool isGroup;

    /// <summary>
    /// Any int is accepted, including negative values, and nothing here keeps z-orders distinct
    /// across shapes.
    /// </summary>
    private int zOrder;

    [System.Runtime.CompilerServices.SpecialName]
    internal bool getIsHidden()
    {
        return this.isHidden;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void setIsHidden(bool value)
    {
        this.isHidden = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool getIsLocked()
    {
        return this.isLocked;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void setIsLocked(bool value)
    {
        this.isLocked = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal WelriTec.CombineBrackets getLayout()
    {
        return this.layout;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void setLayout(WelriTec.CombineBrackets value)
    {
        this.layout = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool getIsGroup()
    {
        return this.isGroup;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void setIsGroup(bool value)
    {
        this.isGroup = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int getZOrder()
    {
        return this.zOrder;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void setZOrder(int value)
    {
        this.zOrder = value;
    }
}
