/*
 * Parses the animation shorthand into a list of item objects, one for each recognised term, using
 * a small state machine. Each term's token type picks an item kind, and the current state decides
 * whether that kind is allowed yet. The states run name, duration, timing function, delay,
 * iteration count, direction and fill mode, and a term whose kind is not allowed in the current
 * state throws a CssParseException. CreateInitialItems supplies one default item of each of the
 * seven kinds.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class AnimationProperty : ListProperty
{
	internal AnimationProperty(CssTerm term, IList<CssTerm> terms)
		: base(PropertyType.Animation, term, terms)
	{
	}

	private AnimationProperty()
	{
	}

	protected override AnimationItemList ParseValues(IList<CssTerm> terms, AnimationItemList items)
	{
		// An empty item list is rejected up front, and the error reports the property's own term.
		if (items.GetCount() == 0)
		{
			throw new CssParseException(GetTerm());
		}
		State state = State.Undefined;
		// Tracks whether a duration was read, so that a time after the timing function becomes the
		// delay only when a duration came first.
		bool hasDuration = false;
		IEnumerator<CssTerm> enumerator = terms.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				CssTerm term = enumerator.Current;
				// Token types not listed in this switch add no item and leave the state unchanged.
				switch (term.GetTokenType())
				{
				case TokenType.Ident:
				case TokenType.KeywordNone:
					// Only the first term may be a name. A later none is taken as a fill mode, and
					// any other later identifier throws.
					if (State.Undefined == state)
					{
						items.Add(new AnimationNameItem(GetTerm(), new CssTerm[1]
						{
							term
						}));
						state = State.Name;
					}
					else if (term.GetTokenType() == TokenType.KeywordNone)
					{
						items.Add(new AnimationFillModeItem(GetTerm(), new CssTerm[1]
						{
							term
						}));
						state = State.FillMode;
					}
					else
					{
						throw new CssParseException(term);
					}
					break;
				case TokenType.ValueMs:
				case TokenType.ValueS:
					if (State.Undefined == state || State.Name == state)
					{
						items.Add(new AnimationDurationItem(GetTerm(), new CssTerm[1]
						{
							term
						}));
						state = State.Duration;
						hasDuration = true;
					}
					else if (State.TimingFunction == state && hasDuration)
					{
						items.Add(new AnimationDelayItem(GetTerm(), new CssTerm[1]
						{
							term
						}));
						state = State.Delay;
					}
					else if (State.TimingFunction == state)
					{
						items.Add(new AnimationDurationItem(GetTerm(), new CssTerm[1]
						{
							term
						}));
						hasDuration = true;
					}
					else
					{
						throw new CssParseException(term);
					}
					break;
				case TokenType.KeywordCubicBezier:
				case TokenType.KeywordEase:
				case TokenType.KeywordLinear:
				case TokenType.KeywordEaseIn:
				case TokenType.KeywordEaseOut:
				case TokenType.KeywordEaseInOut:
					if (State.Undefined == state || State.Name == state || State.Duration == state)
					{
						items.Add(new AnimationTimingItem(GetTerm(), new CssTerm[1]
						{
							term
						}));
						state = State.TimingFunction;
					}
					else
					{
						throw new CssParseException(term);
					}
					break;
				case TokenType.Integer:
				case TokenType.KeywordInfinite:
					// Iteration count, direction and fill mode are each allowed from any earlier
					// state. So "slide 2s ease 1s infinite alternate forwards" fills all seven
					// kinds in order.
					if (State.Undefined == state || State.Name == state || State.Duration == state || State.TimingFunction == state || State.Delay == state)
					{
						items.Add(new AnimationIterationItem(GetTerm(), new CssTerm[1]
						{
							term
						}));
						state = State.IterationCount;
					}
					else
					{
						throw new CssParseException(term);
					}
					break;
				case TokenType.KeywordNormal:
				case TokenType.KeywordReverse:
				case TokenType.KeywordAlternate:
				case TokenType.KeywordAlternateReverse:
					if (State.Undefined == state || State.Name == state || State.Duration == state || State.TimingFunction == state || State.Delay == state || State.IterationCount == state)
					{
						items.Add(new AnimationDirectionItem(GetTerm(), new CssTerm[1]
						{
							term
						}));
						state = State.Direction;
					}
					else
					{
						throw new CssParseException(term);
					}
					break;
				case TokenType.KeywordBoth:
				case TokenType.KeywordForwards:
				case TokenType.KeywordBackwards:
					if (State.Undefined == state || State.Name == state || State.Duration == state || State.TimingFunction == state || State.Delay == state || State.IterationCount == state || State.Direction == state)
					{
						items.Add(new AnimationFillModeItem(GetTerm(), new CssTerm[1]
						{
							term
						}));
						state = State.FillMode;
					}
					else
					{
						throw new CssParseException(term);
					}
					break;
				}
				// A fill mode ends the parse, and any terms after it are ignored without raising
				// an exception.
				if (State.FillMode == state)
				{
					break;
				}
			}
			return items;
		}
		finally
		{
			if (enumerator != null)
			{
				enumerator.Dispose();
			}
		}
	}

	protected override AnimationItemList CreateInitialItems()
	{
		return new AnimationItemList
		{
			AnimationNameItem.CreateDefault(),
			AnimationFillModeItem.CreateDefault(),
			AnimationDurationItem.CreateDefault(),
			AnimationDelayItem.CreateDefault(),
			AnimationTimingItem.CreateDefault(),
			AnimationIterationItem.CreateDefault(),
			AnimationDirectionItem.CreateDefault()
		};
	}

	protected override CssPropertyBase<AnimationValue> CreateInstance()
	{
		return new AnimationProperty();
	}
}
