/*
 * Parses the CSS elevation property into a ParseResult. Angle tokens in deg, rad or grad are read
 * as angles. Any other token must name an Elevation keyword: level, below and above map to fixed
 * degree values, while lower and higher return results built by ParseResult's own methods.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

	internal class ElevationProperty : PropertyBase<ParseResult>
	{
		internal ElevationProperty(CssTerm prop, IList<CssTerm> properties)
			: base(LanvoDex.General.Paper.Css.Model.PropertyType.Elevation, prop, properties)
		{
		}

		ElevationProperty()
		{
		}

		internal ElevationProperty(ParseResult length)
			: base(LanvoDex.General.Paper.Css.Model.PropertyType.Elevation, length)
		{
		}

		/// <summary>
		/// Reads the first term of A_0 through a ComponentValueReader. A token that is neither a
		/// parsable angle nor a known keyword throws CssParseException.
		/// </summary>
		internal override ParseResult ParseElevation(IList<CssTerm> A_0)
		{
			ComponentValueReader tokenizer = new ComponentValueReader(izz(), A_0);
			CssLength length = null;
			var tokenType = tokenizer.adee().ykk();
			
			switch (tokenType)
			{
				case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDeg:
				case LanvoDex.General.Paper.Css.Parser.TokenType.ValueRad:
				case LanvoDex.General.Paper.Css.Parser.TokenType.ValueGrad:
					// If AngleParser fails on an angle-typed token, the exception below is thrown
					// and the keyword branch is never tried.
					if (new AngleParser().__n5feceb66ffc86f38d952786c(tokenizer.adee(), out length))
						return new ParseResult(tokenizer.adee(), length);
					
					throw new CssParseException(tokenizer.adee());
				
				default:
					LanvoDex.General.Paper.Css.Model.Elevation elevation;
					
					if (!new EnumParser<LanvoDex.General.Paper.Css.Model.Elevation>().__n5feceb66ffc86f38d952786c(tokenizer.adee(), out elevation))
						throw new CssParseException(tokenizer.adee());
					
					switch (elevation)
					{
						// Keywords become degree angles: level is 0 deg, below is -90 deg and
						// above is 90 deg.
						case LanvoDex.General.Paper.Css.Model.Elevation.Level:
							length = new CssLength(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
							break;
						case LanvoDex.General.Paper.Css.Model.Elevation.Below:
							length = new CssLength(-90f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
							break;
						case LanvoDex.General.Paper.Css.Model.Elevation.Above:
							length = new CssLength(90f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
							break;
						// Lower and higher return at once, without an angle, so they skip the
						// shared result at the end.
						case LanvoDex.General.Paper.Css.Model.Elevation.Lower:
							return ParseResult.uow();
						case LanvoDex.General.Paper.Css.Model.Elevation.Higher:
							return ParseResult.uox();
					}
					// If elevation matched none of the cases above, length is still null here.
					return new ParseResult(tokenizer.adee(), length);
			}
		}
		
		/// <summary>
		/// Supplies a fresh instance built through the parameterless constructor.
		/// </summary>
		protected override PropertyBase<ParseResult> CreateParser() => new ElevationProperty();
		public static ElevationProperty Create() => new ElevationProperty(ParseResult.uov());
	}
