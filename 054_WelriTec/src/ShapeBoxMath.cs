using WelriTec.Fields.Caculation;

/// <summary>
/// Represents a border box math object
/// </summary>
internal class ShapeBoxMath : CaculationMath
{
    #region Methods
    /// <summary>
    /// Returns the operator type
    /// </summary>
    internal override MathObjectType Operator
    {
        get
        {
            return MathObjectType.BorderBox;
        }
    }

    /// <summary>
    /// Gets or Sets whether to hide the left border of the box.
    /// </summary>
    internal bool HideLeft
    {
        get
        {
            return (bool)boo(15050);
        }
        set
        {
            SetAttr(15050, value, value);
        }
    }

    /// <summary>
    /// This element determines whether to hide the right border of the box.
    /// </summary>
    internal bool HideRight
    {
        get
        {
            return (bool)boo(15060);
        }
        set
        {
            SetAttr(15060, value, value);
        }
    }

    /// <summary>
    /// Determines whether to hide the top border of the box.
    /// </summary>
    internal bool HideTop
    {
        get
        {
            return (bool)boo(15070);
        }
        set
        {
            SetAttr(15070, value, value);
        }
    }

    /// <summary>
    /// Defines whether to hide the bottom border of the box.
    /// </summary>
    internal bool HideBottom
    {
        get
        {
            return (bool)boo(15080);
        }
        set
        {
            SetAttr(15080, value, value);
        }
    }

    /// <summary>
    /// Defined whether to hide top left to bottom right diagonal line of a box
    /// </summary>
    internal bool HideTopLeftDiagnal
    {
        get
        {
            return (bool)boo(15090);
        }
        set
        {
            SetAttr(15090, value, value);
        }
    }

    /// <summary>
    /// Defined whether to hide top right to bottom left diagnol line of a box
    /// </summary>
    internal bool HideTopRightDiagnal
    {
        get
        {
            return (bool)boo(15100);
        }
        set
        {
            SetAttr(15100, value, value);
        }
    }

    /// <summary>
    /// Defines the whether to hide the strike out when the box is broken
    /// </summary>
    internal bool NoBreak
    {
        get
        {
            return (bool)boo(15120);
        }
        set
        {
            SetAttr(15120, value, value);
        }
    }

    /// <summary>
    /// Defines whether to align the equation out of the box at the left corner.
    /// </summary>
    internal bool OpenLeftHide
    {
        get
        {
            return (bool)boo(15110);
        }
        set
        {
            SetAttr(15110, value, value);
        }
    }
    #endregion
}
