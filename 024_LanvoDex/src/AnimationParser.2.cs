/*
 * Splits the component values of an animation shorthand into separate declarations for name,
 * duration, timing function, delay, iteration count, direction and fill mode. A state value
 * records which part was added last, and each token type is accepted only after certain states, so
 * parts must come in a fixed order. DefaultDeclarations supplies the initial value of every part,
 * and CreateEmpty returns a blank instance built with the private constructor.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class AnimationParser : CssListProperty {
	internal AnimationParser(ComponentValue2 value, IList<ComponentValue2> prefix)
		: base(PropertyType.Animation, value, prefix) { }

	private AnimationParser() {
		
	}
	/// <summary>
	/// The caller must pass a non-empty result list; if it is empty on entry, a TokenException is
	/// thrown for the whole value.
	/// </summary>
	protected override ComponentList ParseDeclarations(IList<ComponentValue2> values, ComponentList result) {
		if (result.GetCount() == 0) {
			throw new TokenException(GetValue());
		}
		State state = State.Undefined;
		// This records whether a duration has been seen, so that a later time value can be read as
		// the delay.
		bool hasDuration = false;
		foreach (ComponentValue2 token in values) {
			TokenType type = token.GetTokenType();
			switch (type) {
				case TokenType.KeywordReverse:
				case TokenType.KeywordAlternate:
				case TokenType.KeywordAlternateReverse:
				case TokenType.KeywordNormal:
					{
						// A direction is accepted after any earlier part, but a second direction
						// keyword throws.
						if (state == State.Undefined || state == State.Name || state == State.Duration
							|| state == State.TimingFunction || state == State.Delay || state == State.IterationCount) {
							result.Add(new DirectionDeclaration(GetValue(), new ComponentValue2[] { token }));
							state = State.Direction;
						} else {
							throw new TokenException(token);
						}
						break;
					}
				case TokenType.KeywordLinear:
				case TokenType.KeywordEase:
				case TokenType.KeywordEaseIn:
				case TokenType.KeywordEaseOut:
				case TokenType.KeywordEaseInOut:
				case TokenType.KeywordCubicBezier:
					{
						// A timing function is accepted only before any delay, iteration count or
						// direction.
						if (state == State.Undefined || state == State.Name || state == State.Duration) {
							result.Add(new TimingFunctionDeclaration(GetValue(), new ComponentValue2[] { token }));
							state = State.TimingFunction;
						} else {
							throw new TokenException(token);
						}
						break;
					}
				case TokenType.KeywordForwards:
				case TokenType.KeywordBackwards:
				case TokenType.KeywordBoth:
					{
						if (state == State.Undefined || state == State.Name || state == State.Duration
							|| state == State.TimingFunction || state == State.Delay || state == State.IterationCount
							|| state == State.Direction) {
							result.Add(new FillModeDeclaration(GetValue(), new ComponentValue2[] { token }));
							state = State.FillMode;
						} else {
							throw new TokenException(token);
						}
						break;
					}
				case TokenType.Integer:
				case TokenType.KeywordInfinite:
					{
						// An iteration count must come before any direction.
						if (state == State.Undefined || state == State.Name || state == State.Duration
							|| state == State.TimingFunction || state == State.Delay) {
							result.Add(new IterationCountDeclaration(GetValue(), new ComponentValue2[] { token }));
							state = State.IterationCount;
						} else {
							throw new TokenException(token);
						}
						break;
					}
				case TokenType.KeywordNone:
					{
						// When none is the first token it names the animation; anywhere later it
						// is read as the fill mode.
						if (state == State.Undefined) {
							result.Add(new NameDeclaration(GetValue(), new ComponentValue2[] { token }));
							state = State.Name;
						} else {
							result.Add(new FillModeDeclaration(GetValue(), new ComponentValue2[] { token }));
							state = State.FillMode;
						}
						break;
					}
				case TokenType.ValueMs:
				case TokenType.ValueS:
					{
						// The first time value is the duration. A second one is accepted only
						// right after a timing function. For "2s ease 1s" the result is duration
						// 2s, then ease, then delay 1s. For "ease 2s 1s", 2s becomes the duration
						// and the state stays at TimingFunction, so 1s becomes the delay. For "2s
						// 1s", the second value throws.
						if (state == State.Undefined || state == State.Name) {
							result.Add(new AnimationDurationProperty(GetValue(), new ComponentValue2[] { token }));
							state = State.Duration;
							hasDuration = true;
						} else if (state == State.TimingFunction) {
							if (hasDuration) {
								result.Add(new DelayDeclaration(GetValue(), new ComponentValue2[] { token }));
								state = State.Delay;
							} else {
								result.Add(new AnimationDurationProperty(GetValue(), new ComponentValue2[] { token }));
								hasDuration = true;
							}
						} else {
							throw new TokenException(token);
						}

						break;
					}
				case TokenType.Ident:
					{
						// A plain identifier is accepted only as the first token, where it becomes
						// the name.
						if (state == State.Undefined) {
							result.Add(new NameDeclaration(GetValue(), new ComponentValue2[] { token }));
							state = State.Name;
						} else {
							throw new TokenException(token);
						}

						break;
					}
				// Token types not listed above are skipped and leave the state unchanged.
				default:
					break;
			}
			// A fill mode ends parsing, so any tokens after it are never examined.
			if (state == State.FillMode) {
				break;
			}
		}
		return result;
	}

	protected override ComponentList DefaultDeclarations() {
		return new ComponentList() { NameDeclaration.Initial(), FillModeDeclaration.Initial(),
			AnimationDurationProperty.Initial(), DelayDeclaration.Initial(), TimingFunctionDeclaration.Initial(), IterationCountDeclaration.Initial(), DirectionDeclaration.Initial() };
	}

    /// <summary>
    /// Returns a blank instance through the private parameterless constructor.
    /// </summary>
    protected override PropertyBase<BackgroundValue2> CreateEmpty()
    {
        return new AnimationParser();
    }
}
