using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// A CSS style declaration for hyperlink targets.
/// </summary>
internal class TargetProperties : StyleBase
{
    #region Constructors

    /// <summary>
    /// Represents the CSS style declaration on the given context.
    /// </summary>
    internal TargetProperties(StyleContext context)
        : base(context)
    { }

    #endregion
    #region Members

    /// <summary>
    /// Gets the computed target name.
    /// </summary>
    public TargetNameValue TargetName
    {
        get { return GetCalculatedProperty<TargetNameProperty>(PropertyType.TargetName, TargetNameProperty.Initial).Header(); }
    }

    /// <summary>
    /// Gets the computed target-new value.
    /// </summary>
    public LanvoDex.General.Paper.Css.Model.TargetNew TargetNewMode
    {
        get { return GetCalculatedProperty<TargetNewProperty>(PropertyType.TargetNew, TargetNewProperty.CreateDefault()).Header().Value; }
    }

    /// <summary>
    /// Gets the computed target-position value.
    /// </summary>
    public LanvoDex.General.Paper.Css.Model.TargetPosition TargetPositionValue
    {
        get { return GetCalculatedProperty<TargetPositionProperty>(PropertyType.TargetPosition, TargetPositionProperty.Above).Header().Value; }
    }

    #endregion
}
