/*
 * A color value that holds two strings, of which only SecondaryText decides the resolved color. An
 * empty SecondaryText gives Argb.Empty, and any other text is passed to HexColor.ParseHex. Both
 * getters replace a stored null with an empty string, so they never return null. Clone copies both
 * strings and then the base fields through CopyFieldsTo.
 */
#pragma warning disable 1591 // ReSharper disable once CheckNamespace
internal class  NamedHexColor :  BaseColorValue 
{
    #region fields

    string primaryText;
    string secondaryText;

    #endregion

    #region "properties"

    public string PrimaryText
    {
        get
        {
            if (primaryText == null)
            {
                primaryText = string.Empty;
            }

            return primaryText;
        }
        set
        {
            primaryText = value;
        }
    }

    public string SecondaryText
    {
        get
        {
            if (secondaryText == null)
            {
                secondaryText = string.Empty;
            }

            return secondaryText;
        }
        set
        {
            secondaryText = value;
        }
    }

    #endregion

    #region "methods"

    /// <summary>
    /// The Length check is safe against null because the getter has already turned a null
    /// SecondaryText into an empty string, so that case also gives Argb.Empty.
    /// </summary>
    protected override Argb Resolve(RenderContext A_0)
    {

        if (this.SecondaryText.Length == 0)
        {
            return Argb.Empty;
        }

        return HexColor.ParseHex(SecondaryText);

    }

    public override ColorValue Clone()
    {

        NamedHexColor _xmpResourceReference = new NamedHexColor();

        _xmpResourceReference.PrimaryText = this.PrimaryText;
        _xmpResourceReference.SecondaryText = this.SecondaryText;

        CopyFieldsTo(_xmpResourceReference);

        return _xmpResourceReference;

    }

    #endregion

}
