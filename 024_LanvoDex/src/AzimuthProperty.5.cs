/*
 * Parses the CSS azimuth property from its tokens into an AzimuthValue, turning either an explicit
 * deg, rad or grad angle or a named position keyword into an angle in degrees. Keywords map to
 * fixed angles, and the leftwards and rightwards keywords return prebuilt values at once. A behind
 * keyword mirrors the resulting angle front to back before the value is built. ParseValue
 * overrides the generic base's parsing hook, while CreateEmpty and CreateInitial supply a blank
 * instance and a default value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

#region azimuth
internal class AzimuthProperty: CssPropertyGeneric<AzimuthValue>
{
	internal AzimuthProperty(CssTerm _position, IList<CssTerm> _tokens): base(PropertyType.Azimuth, _position, _tokens)
	{
	}

	private AzimuthProperty() : base()
	{
	}

	internal AzimuthProperty(AzimuthValue _value): base(PropertyType.Azimuth, _value)
	{
	}

	/// <summary>
	/// Walks the tokens in order. The important marker is skipped and behind only sets a flag. Any
	/// other token type raises CssParseException, as does an angle or keyword that its resolver
	/// rejects.
	/// </summary>
	internal override AzimuthValue ParseValue(IList<CssTerm> _tokens)
	{
		CssLength __anglevalue = null;
		// Set by a behind token met anywhere during the walk, and applied only after the loop
		// ends.
		var __btonbehind = false;
		CssTerm __keyword = null;

		Azimuth __azimuthkeyword;

		foreach (CssTerm __token in _tokens)
		{
			var __type = __token.yqj();

			switch (__type)
			{
				case TokenType.ValueDeg:
				case TokenType.ValueRad:
				case TokenType.ValueGrad:
					CssLength __option;
					if (!new AngleParser().__n5feceb66ffc86f38d952786c(__token, out __option))
					{
						throw new CssParseException(__token);
					}
					
					__anglevalue = __option;

					// An explicit angle returns at once, so tokens after it are not examined and a
					// behind flag seen earlier is not applied.
					return new AzimuthValue(__token, __anglevalue);

				case TokenType.Important:
					break;

                case TokenType.KeywordBehind:
				    __btonbehind = true;
					continue;

				case TokenType.Keyword:
					Azimuth __svalueoption;
					if (!new SystemFontResolver<Azimuth>().__n5feceb66ffc86f38d952786c(__token, out __svalueoption))
					{
						throw new CssParseException(__token);
					}

					// The keyword token is kept so that the built value carries it alongside the
					// angle it maps to.
					__keyword = __token;
                    __azimuthkeyword = __svalueoption;

					switch (__azimuthkeyword)
					{
                        case Azimuth.FarRight:

                            #region __farright
                            __anglevalue = new CssLength
                                (60f, CssUnitType.Deg);
							#endregion

							break;

                        case Azimuth.RightSide:

                            #region __rightside
                            __anglevalue = new CssLength
                                (90f, CssUnitType.Deg);
							#endregion

							break;

                        case Azimuth.Right:

                            #region __right1
                            __anglevalue = new CssLength
                                (40f, CssUnitType.Deg);
							#endregion

							break;

                        case Azimuth.CenterRight:
                            #region __rightdown
                            __anglevalue = new CssLength
                                (20f, CssUnitType.Deg);
							#endregion

							break;

                        case Azimuth.Center:
                            #region __forward
                            __anglevalue = new CssLength
                                (0, CssUnitType.Deg);
							#endregion

							break;

                        case Azimuth.CenterLeft:
                            #region __leftdown
                            __anglevalue = new CssLength
                                (340f, CssUnitType.Deg);
							#endregion

							break;

                        case Azimuth.Left:
                            #region __left1
                            __anglevalue = new CssLength
                                (320f, CssUnitType.Deg);
							#endregion

							break;

                        case Azimuth.LeftSide:

                            #region __leftside
                            __anglevalue = new CssLength
                                (270f, CssUnitType.Deg);
							#endregion

							break;

                        case Azimuth.FarLeft:

                            #region __farleft
                            __anglevalue = new CssLength
                                (300f, CssUnitType.Deg);
							#endregion

							break;

                        case Azimuth.Leftwards:

                            // These two keywords return before the behind handling, so a behind
                            // flag seen earlier has no effect on them.
                            return AzimuthValue.ooz();

                        case Azimuth.Rightwards:

                            return AzimuthValue.opa();
					}
					break;

				default:
					throw new CssParseException(__token);
			}
        }

        if (__btonbehind)
        {
            // Behind on its own is treated as center, 0 degrees, so it ends up as 180.
            if (__anglevalue == null)
            {
                __anglevalue = new CssLength(0, CssUnitType.Deg);
            }

            // Mirrors the angle across the left-right axis. For example, right (40) gives 180 - 40
            // = 140, exactly 180 gives 0, and left (320) gives 540 - 320 = 220. Because the angle
            // here only comes from a keyword or the default, results stay within 0 to 360.
            if (__anglevalue.joj() <= 180.0f)
            {
                __anglevalue = new CssLength(180.0f - __anglevalue.joj(), CssUnitType.Deg);
            }
            else if (__anglevalue.joj() > 180.0f)
            {
                __anglevalue = new CssLength(540.0f - __anglevalue.joj(), CssUnitType.Deg);
            }
        }

        return new AzimuthValue(__keyword, __anglevalue, __btonbehind);
	}

	/// <summary>
	/// Supplies the base with a blank instance through the private parameterless constructor.
	/// </summary>
	protected override CssPropertyGeneric<AzimuthValue> CreateEmpty()
	{
		return new AzimuthProperty();
	}

	/// <summary>
	/// Builds the property from the default value returned by AzimuthValue.ooy().
	/// </summary>
	public static AzimuthProperty CreateInitial()
	{
		return new AzimuthProperty(AzimuthValue.ooy());
	}
}
#endregion
