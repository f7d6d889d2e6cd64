using LanvoDex.Actions;

/// <summary>
/// Represents the text flow of the cells contained in a table.
/// </summary>
internal class TextDirectionSetting : ElementBase
{
    /// <summary>
    /// The text flow [MS-OI29500] value for lr-tb-v [3] and tb-rl-v [4] match the values defined for a primary direction of left-right or right-left, 
    /// respectively. This is because for content that spans multiple lines, the primary direction always matches the cell content direction
    /// </summary>
    internal enum WtextDirectionValue
    {
        /// <summary>
        /// lr-tb
        /// </summary>
        [System.ComponentModel.Description("lr-tb")]
        LeftRightTopBottom,
        /// <summary>
        /// tb-rl
        /// </summary>
        [System.ComponentModel.Description("tb-rl")]
        TopBottomRightLeft,
        /// <summary>
        /// bt-lr
        /// </summary>
        [System.ComponentModel.Description("bt-lr")]
        BottomTopLeftRight,
        /// <summary>
        /// lr-tb-v 
        /// </summary>
        [System.ComponentModel.Description("lr-tb-v")]
        LeftRightTopBottomVertical,
        /// <summary>
        /// tb-rl-v
        /// </summary>
        [System.ComponentModel.Description("tb-rl-v")]
        TopBottomRightLeftVertical,
        /// <summary>
        /// null value
        /// </summary>
        [System.ComponentModel.Description("null value")]
        NullValue
    }

    WtextDirectionValue val;

    /// <summary>
    /// Gets or sets the text direction value.
    /// </summary>
    public WtextDirectionValue TextDirection
    {
        get
        {
            return val;
        }
        set
        {
            val = value;
        }
    }

    internal TextDirectionSetting(WtextDirectionValue value)
    {
        this.val = value;
    }

    /// <summary>
    /// Gets the sprms of this setting.
    /// </summary>
    /// <returns>Return an array holding one sprm with the text direction value.</returns>
    public SprmValue[] GetSprms()
    {
        return new SprmValue[] { new SprmValue(PdfNamedAction.DecodeString("", 2), this.val) };
    }

    /// <summary>
    /// Gets the attributes of this setting.
    /// </summary>
    /// <returns>Return an empty array object</returns>
    public SprmElement[] GetAttributes()
    {
        return new SprmElement[] { };
    }
}
