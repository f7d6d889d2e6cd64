/*
 * Expands the font shorthand into separate family, size, style, weight, variant and line-height
 * properties. A leading system-font keyword is resolved through System.Drawing.SystemFonts, and
 * that font's family, point size and italic or bold flags are copied out. Any other value goes to
 * the nested FontShorthandParser, which walks the tokens as a small state machine and then splits
 * the trailing tokens into a comma-separated family list. Parsed parts are appended to the list
 * passed in by the base class, and that same list is returned.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;
using System.Drawing;

/// <summary>
/// http://www.w3.org/TR/CSS2/fonts.html#font-shorthand
/// </summary>
/// <remarks>
/// 'font' = [ [ 'font-style' || 'font-variant' || 'font-weight' ]? 'font-size' [ / 'line-height' ]? 'font-family' ] 
/// | caption | icon | menu | message-box | small-caption | status-bar | inherit
/// </remarks>
class FontProperty : CssPropertyParser
{
    internal FontProperty( ComponentValue declarationName, IList<ComponentValue> values )
        : base( PropertyType.Font, declarationName, values )
    {
    }
    private FontProperty()
        : base()
    {
    }

    /// <summary>
    /// Throws on an empty value list; only the first token decides between the system-font path and
    /// the shorthand path.
    /// </summary>
    protected override ComponentValueList ParseValue( IList<ComponentValue> values, ComponentValueList properties )
    {
        if ( values.Count == 0 )
        {
            throw new InvalidValueException( this.DeclarationName );
        }
        ReferToSystemFont fontReference;
        Token fistToken = null;
        ComponentValue firstToken = values[0];
        // Keywords such as caption or status-bar select a platform font whose current settings
        // supply every sub-property.
        if ( new EnumParser<ReferToSystemFont>().TryParse( firstToken, out fontReference ) )
        {
            Font font = null;
            switch ( fontReference )
            {
                case ReferToSystemFont.Caption:
                    font = SystemFonts.CaptionFont;
                    break;
                case ReferToSystemFont.Icon:
                    font = SystemFonts.IconTitleFont;
                    break;
                case ReferToSystemFont.Menu:
                    font = SystemFonts.MenuFont;
                    break;
                case ReferToSystemFont.MessageBox:
                    font = SystemFonts.MessageBoxFont;
                    break;
                case ReferToSystemFont.SmallCaption:
                    font = SystemFonts.SmallCaptionFont;
                    break;
                case ReferToSystemFont.StatusBar:
                    {
                        font = SystemFonts.StatusFont;
                    } 
                    break;
                default:
                    break;
            }
            // The size comes from Font.Size and is recorded in points. Style and weight are added
            // only when the font has the italic or bold flag, so a regular system font yields just
            // family and size.
            properties.Add( new FontFamilyProperty( new FontFamilyList( new string[] { font.FontFamily.Name } ) ) );
            properties.Add( new FontSizeProperty( new FontSizeValue( firstToken, new CssNumber( font.Size, CssUnitType.Pt ) ) ) );
            if ( ( font.Style & System.Drawing.FontStyle.Italic ) == System.Drawing.FontStyle.Italic )
            {
                properties.Add( new FontStyleProperty( LanvoDex.General.Paper.Css.Model.FontStyle.Italic ) );
            }
            if ( ( font.Style & System.Drawing.FontStyle.Bold ) == System.Drawing.FontStyle.Bold )
            {
                properties.Add( new FontWeightProperty( new FontWeightValue( firstToken, FontWeight.Bold ) ) );
            }
            // The Font is disposed once its name, size and style have been copied into plain
            // values.
            font.Dispose();
        }
        else
        {
            // Each part produced by the shorthand parser is appended in the order it was
            // recognised.
            foreach ( BackgroundPart property in new FontShorthandParser( this.DeclarationName, values ).ParseSubValues() )
            {
                properties.Add( property );
            }
        }
        return properties;
    }

    /// <summary>
    /// Defaults for the shorthand cover family, size, style and weight, each taken from that
    /// property's Initial.
    /// </summary>
    protected override ComponentValueList CreateSubProperties()
    {
        ComponentValueList properties = new ComponentValueList();
        properties.Add( FontFamilyProperty.Initial );
        properties.Add( FontSizeProperty.Initial );
        properties.Add( FontStyleProperty.Initial );
        properties.Add( FontWeightProperty.Initial );
        return properties;
    }

    protected override PropertyBase<BackgroundValue> CreateInstance()
    {
        return new FontProperty();
    }

    /// <summary>
    /// Positions in the shorthand grammar; the parser uses them both as the current position and as
    /// a record of which optional parts were already seen.
    /// </summary>
    private enum State
    {
        None,
        Style,
        Variant,
        Weight,
        Size,
        Line,
        Family
    }

    /// <summary>
    /// Holds one shorthand value and turns it into property objects; FontProperty creates a new
    /// instance for each parse.
    /// </summary>
    private class FontShorthandParser
    {
        #region constructors
        public FontShorthandParser( ComponentValue declarationName, IList<ComponentValue> values )
        {
            this._declarationName = declarationName;
            this._expression = values;
        }
        #endregion
        #region methods
        /// <summary>
        /// Each token is tried in turn as style, variant, weight and then size, and each kind is
        /// accepted at most once. For example, 'normal normal bold 12pt' yields style normal,
        /// variant normal and weight bold before the size. After the size, or after a slash and its
        /// line height, every remaining token is collected as part of the family.
        /// </summary>
        public List<BackgroundPart> ParseSubValues()
        {
            // The seen-states list is reset at the start of every call.
            this._states = new List<State>();
            List<BackgroundPart> properties = new List<BackgroundPart>();
            State lastState = State.None;
            List<ComponentValue> fontFamilyTokens = new List<ComponentValue>();
            foreach ( ComponentValue token in this._expression )
            {
                FontStyleProperty style;
                FontVariantProperty variant;
                FontWeightProperty weight;
                FontSizeProperty size;
                // A slash switches to line-height mode wherever it appears, and the slash itself
                // produces no property.
                if ( token.Type == TokenType.OperatorDevide )
                {
                    lastState = State.Line;
                    continue;
                }
                else
                {
                    switch ( lastState )
                    {
                        case State.None:
                        case State.Style:
                        case State.Variant:
                        case State.Weight:
                            // An ambiguous keyword such as normal goes to the first part not yet
                            // taken, in the order style, variant, weight, size.
                            if ( !this.IsState( State.Style ) && this.TryParse( token, out style ) )
                            {
                                this._states.Add( State.Style );
                                properties.Add( style );
                                lastState = State.Style;
                                continue;
                            }
                            if ( !this.IsState( State.Variant ) && this.TryParse( token, out variant ) )
                            {
                                this._states.Add( State.Variant );
                                properties.Add( variant );
                                lastState = State.Variant;
                                continue;
                            }
                            if ( !this.IsState( State.Weight ) && this.TryParse( token, out weight ) )
                            {
                                this._states.Add( State.Weight );
                                properties.Add( weight );
                                lastState = State.Weight;
                                continue;
                            }
                            // A recognised size jumps straight to the Family state, so anything
                            // after it except a slash is treated as family text.
                            if ( !this.IsState( State.Size ) && this.TryParse( token, out size ) )
                            {
                                this._states.Add( State.Size );
                                properties.Add( size );
                                lastState = State.Family;
                                continue;
                            }
                            // A first token that fits none of the four prefix parts makes the
                            // whole value invalid.
                            if ( lastState == State.None )
                            {
                                throw new InvalidValueException( token );
                            }
                            break;
                        case State.Size:
                            break;
                        // The single token after the slash is handed to the LineHeightProperty
                        // constructor, and parsing then moves on to the family.
                        case State.Line:
                            {
                                LineHeightProperty lineHight = new LineHeightProperty( this._declarationName, new ComponentValue[] { token } );
                                properties.Add( lineHight );
                                lastState = State.Family;
                            }
                            break;
                        case State.Family:
                            fontFamilyTokens.Add( token );
                            break;
                        default:
                            break;
                    }
                }
            }
            // With no family tokens the result has no family property, and no error is raised.
            if ( fontFamilyTokens.Count == 0 )
            {
                return properties;
            }
            // In this second pass, commas separate family names, and any non-comma token after a
            // name is appended to that name's text. For example, Arial , serif gives the list
            // Arial and serif, while a leading, doubled or trailing comma throws
            // InvalidValueException.
            List<string> fontFamilyList = new List<string>();
            bool needFamilyName = true;
            foreach ( ComponentValue token in fontFamilyTokens )
            {
                if ( needFamilyName )
                {
                    if ( token.Type == TokenType.Comma )
                    {
                        throw new InvalidValueException( token );
                    }
                    fontFamilyList.Add( token.Text );
                    needFamilyName = false;
                }
                else if ( token.Type == TokenType.Comma )
                {
                    needFamilyName = true;
                }
                else
                {
                    // Joins the token's text onto the current name with no separator added.
                    fontFamilyList[fontFamilyList.Count - 1] = fontFamilyList[fontFamilyList.Count - 1] + token.Text;
                }
            }
            // Still needing a name at the end means the list ended with a comma.
            if ( needFamilyName )
            {
                throw new InvalidValueException( this._declarationName );
            }
            properties.Add( new FontFamilyProperty( this._declarationName, new FontFamilyList( fontFamilyList ) ) );
            return properties;
        }
        /// <summary>
        /// True when that part has already been accepted in this parse.
        /// </summary>
        private bool IsState( State state )
        {
            return this._states.Contains( state );
        }
        /// <summary>
        /// Each TryParse overload builds the sub-property from one token. An InvalidValueException
        /// is logged and turned into false, while any other exception propagates to the caller.
        /// </summary>
        private bool TryParse( ComponentValue value, out FontStyleProperty property )
        {
            try
            {
                property = new FontStyleProperty( this._declarationName, new ComponentValue[] { value } );
                return true;
            }
            catch ( InvalidValueException e )
            {
                CatchExceptionLogger.Log( e );
                property = null;
                return false;
            }
        }
        private bool TryParse( ComponentValue value, out FontVariantProperty property )
        {
            try
            {
                property = new FontVariantProperty( this._declarationName, new ComponentValue[] { value } );
                return true;
            }
            catch ( InvalidValueException e )
            {
                CatchExceptionLogger.Log( e );
                property = null;
                return false;
            }
        }
        private bool TryParse( ComponentValue value, out FontWeightProperty property )
        {
            try
            {
                property = new FontWeightProperty( this._declarationName, new ComponentValue[] { value } );
                return true;
            }
            catch ( InvalidValueException e )
            {
                CatchExceptionLogger.Log( e );
                property = null;
                return false;
            }
        }
        private bool TryParse( ComponentValue value, out FontSizeProperty property )
        {
            try
            {
                property = new FontSizeProperty( this._declarationName, new ComponentValue[] { value } );
                return true;
            }
            catch ( InvalidValueException e )
            {
                CatchExceptionLogger.Log( e );
                property = null;
                return false;
            }
        }
        #endregion

        #region fields
        private ComponentValue _declarationName;
        private IList<ComponentValue> _expression;
        /// <summary>
        /// Kinds of parts accepted so far; it is set by ParseSubValues and holds meaning only
        /// during that call.
        /// </summary>
        private List<State> _states;
        #endregion

    }

}
