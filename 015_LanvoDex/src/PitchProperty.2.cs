    /// <summary>
    /// Parses a pitch from the first token a ValueReader yields. It stores the result as a
    /// PitchValue that keeps that token together with either a Pitch keyword value or a frequency
    /// length.
    /// </summary>
    internal class PitchProperty : PropertyBase<PitchValue>
    {
        internal PitchProperty(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Pitch, nameToken, valueTokens)
        {
        }

        private PitchProperty()
        {
        }

        internal PitchProperty(PitchValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Pitch, value)
        {
        }

        internal override PitchValue ParseItems(System.Collections.Generic.IList<CssToken> tokens)
        {
            ValueReader reader = new ValueReader(GetOwner(), tokens);
            LanvoDex.General.Paper.Css.Parser.TokenType type = reader.FirstValue.Type;
            // Five keywords go through StructReader<Pitch>, and every other token is tried as a
            // length, so the branch depends only on the token type.
            switch (type)
            {
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordXLow:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLow:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHigh:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordXHigh:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMedium:
                    StructReader<LanvoDex.General.Paper.Css.Model.Pitch> pitchReader = new StructReader<LanvoDex.General.Paper.Css.Model.Pitch>();
                    LanvoDex.General.Paper.Css.Model.Pitch pitch;
                    // If the keyword read fails, control breaks out of the switch to the throw
                    // below instead of returning.
                    if (pitchReader.__n5feceb66ffc86f38d952786c(reader.FirstValue, out pitch))
                    {
                        return new PitchValue(reader.FirstValue, pitch);
                    }
                    break;
                default:
                    CssLength2 frequency;
                    CssLengthParser lengthParser = new CssLengthParser();
                    if (lengthParser.__n5feceb66ffc86f38d952786c(reader.FirstValue, out frequency))
                    {
                        // Only Hz and kHz are accepted. A token that parses as a length with any
                        // other unit, or that does not parse at all, falls through to the throw.
                        if (frequency.Unit() == LanvoDex.General.Paper.Css.Model.CssUnitType.Hz
                            || frequency.Unit() == LanvoDex.General.Paper.Css.Model.CssUnitType.Khz)
                        {
                            return new PitchValue(reader.FirstValue, frequency);
                        }
                    }
                    break;
            }
            // Reached only when no branch returned, and the error names the first value token.
            throw new CssUnexpectedTokenException(reader.FirstValue);
        }

        protected override PropertyBase<PitchValue> CreateBlank()
        {
            return new PitchProperty();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static PitchProperty CreateDefault()
        {
            // The default pitch is PitchValue.nph().
            return new PitchProperty(PitchValue.nph());
        }
    }
