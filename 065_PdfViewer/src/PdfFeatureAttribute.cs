using System;

/// <summary>
/// Carries a name, an enabled flag and an order for the assembly.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly)]
[System.Runtime.InteropServices.ComVisible(false)]
public sealed class PdfFeatureAttribute : Attribute
{
    #region Fields

    private string name;
    private bool isEnabled;
    private int order;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the PdfFeatureAttribute class.
    /// </summary>
    /// <param name="name">Name value.</param>
    /// <param name="order">Order value.</param>
    /// <param name="isEnabled">Enabled flag.</param>
    public PdfFeatureAttribute(string name, int order, bool isEnabled)
    {
        this.name = name;
        this.order = order;
        this.isEnabled = isEnabled;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the name.
    /// </summary>
    public string Name
    {
        get
        {
            return name;
        }
    }

    /// <summary>
    /// Gets the enabled flag.
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
    }

    /// <summary>
    /// Gets the order.
    /// </summary>
    public int Order
    {
        get
        {
            return order;
        }
    }

    #endregion
}
