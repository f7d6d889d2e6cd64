/*
 * Expands the animation shorthand into separate name, duration, timing, delay, iteration,
 * direction and fill-mode declarations. ParseValues reads the value tokens once with a small state
 * machine: the last component it recognised decides which tokens may follow, and a token out of
 * place raises CssSyntaxException at that token. CreateDefaultDeclarations supplies the initial
 * value of each component, and CreateInstance returns a blank object of this type.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AnimationShorthand : ShorthandProperty
{
	internal AnimationShorthand(CssToken2 propertyNameToken, IList<CssToken2> values)
	   : base(PropertyType.Animation, propertyNameToken, values)
	{
	}

	private AnimationShorthand()
	{
	}

	protected override DeclarationList ParseValues(IList<CssToken2> values,
		DeclarationList declarations)
	{
		// Entries are appended to the list passed in, so that list must already hold entries; an
		// empty one is rejected with an error at the property name.
		if (declarations.GetCount() == 0)
		{
			throw new CssSyntaxException(this.GetPropertyNameToken());
		}

		// A separate hasDuration flag is kept because a time value after a timing function may be
		// either the duration or the delay.
		State state = State.Undefined;
		bool hasDuration = false;
		foreach (CssToken2 item in values)
		{
			TokenType valueType = item.GetTokenType();

			switch (valueType)
			{
				case TokenType.ValueS:
				case TokenType.ValueMs:

					// A first time value is the duration: "fade 2s" gives Name then Duration. A
					// second time right after the duration, as in "2s 1s", reaches the throw.
					if (State.Undefined == state || State.Name == state)
					{
						declarations.Add(new AnimationDurationDeclaration(this.GetPropertyNameToken(), new[] { item }));
						state = State.Duration;
						hasDuration = true;
					}
					else if (State.TimingFunction == state)
					{
						// In "fade 2s ease 1s" the 1s becomes the delay. In "ease 1s" it becomes
						// the duration and state stays TimingFunction, so a further time value is
						// then read as the delay.
						if (hasDuration)
						{
							declarations.Add(new AnimationDelayProperty(this.GetPropertyNameToken(), new[] { item }));
							state = State.Delay;
						}
						else
						{
							declarations.Add(new AnimationDurationDeclaration(this.GetPropertyNameToken(), new[] { item }));
							hasDuration = true;
						}
					}
					else
					{
						throw new CssSyntaxException(item);
					}

					break;

				case TokenType.KeywordNormal:
				case TokenType.KeywordReverse:
				case TokenType.KeywordAlternate:
				case TokenType.KeywordAlternateReverse:
					// A direction may follow anything except another direction or a fill mode.
					if (State.Direction != state && State.FillMode != state)
					{
						declarations.Add(new AnimationDirectionValue(this.GetPropertyNameToken(), new[] { item }));
						state = State.Direction;
					}
					else
					{
						throw new CssSyntaxException(item);
					}
					break;

				case TokenType.KeywordLinear:
				case TokenType.KeywordEase:
				case TokenType.KeywordEaseIn:
				case TokenType.KeywordEaseOut:
				case TokenType.KeywordEaseInOut:
				case TokenType.KeywordCubicBezier:
					// A timing function is accepted only before a delay, iteration count,
					// direction or fill mode has been seen.
					if (State.Undefined == state || State.Name == state || State.Duration == state)
					{
						declarations.Add(new AnimationTimingDeclaration(this.GetPropertyNameToken(), new[] { item }));
						state = State.TimingFunction;
					}
					else
					{
						throw new CssSyntaxException(item);
					}
					break;

				case TokenType.KeywordInfinite:
				case TokenType.Integer:
					// An iteration count can't repeat or come after a direction or a fill mode.
					if (State.IterationCount != state && State.Direction != state && State.FillMode != state)
					{
						declarations.Add(new AnimationIterationDeclaration(this.GetPropertyNameToken(), new[] { item }));
						state = State.IterationCount;
					}
					else
					{
						throw new CssSyntaxException(item);
					}
					break;

				case TokenType.KeywordBoth:
				case TokenType.KeywordForwards:
				case TokenType.KeywordBackwards:
					if (State.FillMode != state)
					{
						declarations.Add(new AnimationFillModeDeclaration(this.GetPropertyNameToken(), new[] { item }));
						state = State.FillMode;
					}
					else
					{
						throw new CssSyntaxException(item);
					}
					break;

				case TokenType.KeywordNone:
				case TokenType.Ident:
					// A none or an identifier is the name only as the first token. A later none
					// counts as the fill mode, and a later identifier is an error.
					if (State.Undefined == state)
					{
						declarations.Add(new AnimationNameDeclaration(this.GetPropertyNameToken(), new[] { item }));
						state = State.Name;
					}
					else if (valueType == TokenType.KeywordNone)
					{
						declarations.Add(new AnimationFillModeDeclaration(this.GetPropertyNameToken(), new[] { item }));
						state = State.FillMode;
					}
					else
					{
						throw new CssSyntaxException(item);
					}
					break;

				// Token types not listed here are skipped and leave state unchanged.
				default:
					break;
			}

			// A fill mode ends parsing: any tokens after it are ignored, and the list built so far
			// is returned.
			if (State.FillMode == state)
			{
				return declarations;
			}
		}

		return declarations;
	}

	protected override DeclarationList CreateDefaultDeclarations()
	{
		DeclarationList declarations = new DeclarationList();
		declarations.Add(AnimationNameDeclaration.CreateInitial());
		declarations.Add(AnimationFillModeDeclaration.CreateInitial());
		declarations.Add(AnimationDurationDeclaration.CreateInitial());
		declarations.Add(AnimationDelayProperty.CreateInitial());
		declarations.Add(AnimationTimingDeclaration.CreateInitial());
		declarations.Add(AnimationIterationDeclaration.CreateInitial());
		declarations.Add(AnimationDirectionValue.CreateDefault());
		return declarations;
	}

	protected override CssPropertyBase<CssPropertyItemBase> CreateInstance()
	{
		return new AnimationShorthand();
	}

	/// <summary>
	/// States are compared only for equality, so the order of members doesn't matter to the parser.
	/// </summary>
	private enum State
	{
		Undefined = 0,
		Name,
		Duration,
		TimingFunction,
		Delay,
		IterationCount,
		Direction,
		FillMode
	}
}
