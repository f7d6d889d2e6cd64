/*
 * Parses the tokens of an animation shorthand into separate component declarations (name,
 * duration, delay, timing function, iteration count, direction, fill mode) by walking them with a
 * state machine that accepts components only in a fixed order. It also supplies a default
 * component list and an empty instance built through the private constructor.
 */
using System.Collections.Generic;

internal partial class AnimationProperty : CssListProperty
{

	/// <summary>
	/// Tags the property as the Animation property type and passes the token and token list to the
	/// base class.
	/// </summary>
	internal 
	AnimationProperty(CssToken token, System.Collections.Generic.IList<CssToken> tokens)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.Animation, token, tokens) {
	}

	/// <summary>
	/// Used only by the factory method at the end of the class to create an empty instance.
	/// </summary>
	private AnimationProperty()
	{

    }

	protected override ComponentValueList __n6b86b273ff34fce19d6b804e(System.Collections.Generic.IList<CssToken> tokens, ComponentValueList values)
	{
		// Throws before any token is read when this call on the target list returns zero.
		if (values.__n4b227777d4dd1fc61c6f884f() == 0) {
			throw new CssParseException2(this.jez());
		}

		// Records the last component kind accepted; each case below accepts a token only while the
		// state is at or before its own position, so a later component followed by an earlier one
		// throws.
		State state = State.Undefined;
		bool hasDuration = false;

		using (var enumerator = tokens.GetEnumerator()) {

			while (enumerator.MoveNext()) {
				var token = enumerator.Current;

				switch (token.yrr()) {
				case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
					// The first identifier or none becomes the name; after that only none is
					// accepted, as a fill mode, and any other identifier throws.
					if (state == State.Undefined) {
						values.Add(new NameDeclaration(this.jez(), new CssToken[] { token }));
						state = State.Name;
					}
					else if (token.yrr() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone) {
						values.Add(new FillModeDeclaration(this.jez(), new CssToken[] { token }));
						state = State.FillMode;
					}
					else {
						throw new CssParseException2(token);
					}
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMs:
				case LanvoDex.General.Paper.Css.Parser.TokenType.ValueS:
					// A first time value is a duration and a second is a delay: for "2s 1s", 2s
					// arrives in Undefined and becomes the duration, then 1s arrives in Duration
					// with hasDuration set and becomes the delay.
					if (state == State.Undefined || State.Name == state) {
						values.Add(new DurationDeclaration(this.jez(), new CssToken[] { token }));
						state = State.Duration;
						hasDuration = true;
					}
					else if (State.Duration == state || State.TimingFunction == state) {
						if (hasDuration) {
							values.Add(new DelayDeclaration(this.jez(), new CssToken[] { token }));
							state = State.Delay;
						} else {
							values.Add(new DurationDeclaration(this.jez(), new CssToken[] { token }));
							hasDuration = true;
						}
					}
					else {
						throw new CssParseException2(token);
					}
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.Integer:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInfinite:
					if (state == State.Undefined || State.Name == state || State.Duration == state
						|| State.TimingFunction == state || State.Delay == state) {
						values.Add(new IterationCountDeclaration(this.jez(), new CssToken[] { token }));
						state = State.IterationCount;
					}
					else {
						throw new CssParseException2(token);
					}
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLinear:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEase:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseIn:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseOut:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseInOut:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCubicBezier:
					if (state == State.Undefined || State.Name == state || State.Duration == state) {
						values.Add(new TimingFunctionDeclaration(this.jez(), new CssToken[] { token }));
						state = State.TimingFunction;
					}
					else {
						throw new CssParseException2(token);
					}
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordReverse:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternate:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternateReverse:
					if (state == State.Undefined || State.Name == state || State.Duration == state
						|| State.TimingFunction == state || State.Delay == state || State.IterationCount == state) {
						values.Add(new DirectionDeclaration(this.jez(), new CssToken[] { token }));
						state = State.Direction;
					}
					else {
						throw new CssParseException2(token);
					}
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordForwards:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBackwards:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBoth:
					if (state == State.Undefined || State.Name == state || State.Duration == state
						|| State.TimingFunction == state || State.Delay == state || State.IterationCount == state
						|| State.Direction == state) {
						values.Add(new FillModeDeclaration(this.jez(), new CssToken[] { token }));
						state = State.FillMode;
					}
					else {
						throw new CssParseException2(token);
					}
					break;
				// Token types not listed above are skipped without changing the state.
				default:
					break;
				}

				// Once a fill mode is accepted the loop stops, so any remaining tokens are never
				// read.
				if (State.FillMode == state) {
					break;
				}
			}
		}

		return values;
	}

	/// <summary>
	/// Builds a fresh list of each component's default declaration, in this order: name, fill mode,
	/// duration, delay, timing function, iteration count, direction.
	/// </summary>
	protected override ComponentValueList __nd4735e3a265e16eee03f5971()
	{
		var list = new ComponentValueList();
		list.Add(NameDeclaration.ajcq());
		list.Add(FillModeDeclaration.anaj());
		list.Add(DurationDeclaration.aqie());
		list.Add(DelayDeclaration.aszt());
		list.Add(TimingFunctionDeclaration.lvh());
		list.Add(IterationCountDeclaration.ahiy());
		list.Add(DirectionDeclaration.wsm());
		return list;
	}

	/// <summary>
	/// Returns a new empty instance rather than a copy of this one.
	/// </summary>
	protected override CssPropertyBase2<CssValue3> __n6b86b273ff34fce19d6b804e()
	{
		return new AnimationProperty();
	}
}
