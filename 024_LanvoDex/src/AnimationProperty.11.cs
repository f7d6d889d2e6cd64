/*
 * Parses the values of an animation shorthand into typed entries appended to a caller-supplied
 * list. A state machine records the kind of the last value accepted, so each kind may only follow
 * the kinds allowed before it, and a value out of order raises a parse exception. Without the
 * shorthand, a default list with one default entry per kind is built instead.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AnimationProperty : ListPropertyHandler {
	private enum State {
		Undefined,
		Name,
		Duration,
		TimingFunction,
		Delay,
		IterationCount,
		Direction,
		FillMode
	}

	internal AnimationProperty(ComponentValue token, IList<ComponentValue> values) : base(PropertyType.Animation, token, values) { }

	private AnimationProperty() { }

	protected override AnimationList ParseAnimations(IList<ComponentValue> values, AnimationList animations) {
		// The list must already hold at least one entry; an empty list is rejected with the
		// property's own token.
		if (animations.GetCount() == 0) {
			throw new CssParseException(GetToken());
		}
		State state = State.Undefined;
		// Records whether a time value has become the duration, since a timing function can come
		// first and leave the state at TimingFunction without one.
		bool hasDuration = false;
		foreach (ComponentValue value in values) {
			TokenType type = value.GetTokenType();
			// Token types without a case here are skipped and leave the state unchanged.
			switch (type) {
			case TokenType.Ident:
			case TokenType.KeywordNone: {
				// The first identifier or none becomes the name; after that only none is accepted,
				// as the fill mode, so 'slide none' gives a name and a fill mode while 'slide
				// fade' throws.
				if (state == State.Undefined) {
					animations.Add(new AnimationNameValue(GetToken(), new ComponentValue[] { value }));
					state = State.Name;
				}
				else if (value.GetTokenType() == TokenType.KeywordNone) {
					animations.Add(new AnimationFillModeValue(GetToken(), new ComponentValue[] { value }));
					state = State.FillMode;
				}
				else {
					throw new CssParseException(value);
				}
				break;
			}
			case TokenType.ValueMs:
			case TokenType.ValueS: {
				// The first time value is the duration. A second time value counts as the delay,
				// with or without a timing function between them; any other position throws.
				switch (state) {
				case State.Undefined:
				case State.Name: {
					animations.Add(new AnimationDurationProperty(GetToken(), new ComponentValue[] { value }));
					state = State.Duration;
					hasDuration = true;
					break;
				}
				case State.Duration:
				case State.TimingFunction: {
					if (hasDuration) {
						animations.Add(new AnimationDelayValue(GetToken(), new ComponentValue[] { value }));
						state = State.Delay;
					} else {
						animations.Add(new AnimationDurationProperty(GetToken(), new ComponentValue[] { value }));
						hasDuration = true;
					}
					break;
				}
				default: {
					throw new CssParseException(value);
				}
				}
				break;
			}
			case TokenType.KeywordLinear:
			case TokenType.KeywordEase:
			case TokenType.KeywordEaseIn:
			case TokenType.KeywordEaseOut:
			case TokenType.KeywordEaseInOut:
			case TokenType.KeywordCubicBezier: {
				switch (state) {
				case State.Undefined:
				case State.Name:
				case State.Duration: {
					animations.Add(new AnimationTimingFunctionValue(GetToken(), new ComponentValue[] { value }));
					state = State.TimingFunction;
					break;
				}
				default: {
					throw new CssParseException(value);
				}
				}
				break;
			}
			case TokenType.Integer:
			case TokenType.KeywordInfinite: {
				switch (state) {
				case State.Undefined:
				case State.Name:
				case State.Duration:
				case State.TimingFunction:
				case State.Delay: {
					animations.Add(new AnimationIterationCountValue(GetToken(), new ComponentValue[] { value }));
					state = State.IterationCount;
					break;
				}
				default: {
					throw new CssParseException(value);
				}
				}
				break;
			}
			case TokenType.KeywordNormal:
			case TokenType.KeywordReverse:
			case TokenType.KeywordAlternate:
			case TokenType.KeywordAlternateReverse: {
				switch (state) {
				case State.Undefined:
				case State.Name:
				case State.Duration:
				case State.TimingFunction:
				case State.Delay:
				case State.IterationCount: {
					animations.Add(new AnimationDirectionValue(GetToken(), new ComponentValue[] { value }));
					state = State.Direction;
					break;
				}
				default: {
					throw new CssParseException(value);
				}
				}
				break;
			}
			case TokenType.KeywordBoth:
			case TokenType.KeywordForwards:
			case TokenType.KeywordBackwards: {
				switch (state) {
				case State.Undefined:
				case State.Name:
				case State.Duration:
				case State.TimingFunction:
				case State.Delay:
				case State.IterationCount:
				case State.Direction: {
					animations.Add(new AnimationFillModeValue(GetToken(), new ComponentValue[] { value }));
					state = State.FillMode;
					break;
				}
				default: {
					throw new CssParseException(value);
				}
				}
				break;
			}
			}
			// Once a fill mode is accepted, parsing stops and later values are ignored; 'slide 2s
			// ease-in 1s 3 alternate forwards' adds one entry per value and returns after
			// forwards.
			if (state == State.FillMode) {
				return animations;
			}
		}
		return animations;
	}

	/// <summary>
	/// Builds one default entry for each of the seven kinds, in a fixed order that differs from the
	/// parse order.
	/// </summary>
	protected override AnimationList CreateDefaultAnimations() {
		AnimationList animations = new AnimationList();
		animations.Add(AnimationNameValue.CreateDefault());
		animations.Add(AnimationFillModeValue.CreateDefault());
		animations.Add(AnimationDurationProperty.CreateDefault());
		animations.Add(AnimationDelayValue.CreateDefault());
		animations.Add(AnimationTimingFunctionValue.CreateDefault());
		animations.Add(AnimationIterationCountValue.CreateDefault());
		animations.Add(AnimationDirectionValue.CreateDefault());
		return animations;
	}

	/// <summary>
	/// Returns an empty instance built by the parameterless constructor.
	/// </summary>
	protected override PropertyBase<AnimationValue> CreateInstance() {
		return new AnimationProperty();
	}
}
