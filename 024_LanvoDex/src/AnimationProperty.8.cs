/*
 * Parses the terms of an animation shorthand into a list of typed items, with a small state
 * machine that fixes the order in which parts may appear. Each term's token type picks the item
 * kind: name, duration, timing function, delay, iteration count, direction or fill mode. The
 * current state decides whether that kind is still allowed, and an out-of-order term throws
 * CssParseException. DefaultItems supplies one item of each kind when no value is given.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class AnimationProperty : MultiValueProperty
{
	internal AnimationProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.Animation, term, terms)
    {
	}

	private AnimationProperty()
	{
	}
	
	protected override AnimationItemList __n5feceb66ffc86f38d952786c(IList<CssTerm> terms, AnimationItemList items)
	{
		// Refuses to parse when items.__n6b86b273ff34fce19d6b804e() returns 0.
		if (items.__n6b86b273ff34fce19d6b804e() == 0)
			throw new CssParseException(imv());
		// The state records the last kind accepted. Each case only admits states that come before
		// its own kind, so parts cannot go back in order.
		State state = State.Undefined;
		// Kept apart from the state because a timing function can come before any time value. For
		// example, "ease 2s 1s" gives timing, then duration (the state stays TimingFunction), then
		// delay.
		bool hasDuration = false;
		foreach (CssTerm term in terms)
		{
			TokenType type = term.wjk();
			CssTerm[] values = new CssTerm[] { term };
			switch (type)
			{
				case TokenType.Ident:
				case TokenType.KeywordNone:
					// Only the first identifier or none becomes the name. A later none becomes a
					// fill mode, and any later identifier is rejected.
					if (state == State.Undefined)
					{
						items.Add(new AnimationNameItem(imv(), values));
						state = State.Name;
					}
					else if (type == TokenType.KeywordNone)
					{
						items.Add(new AnimationFillModeItem(imv(), values));
						state = State.FillMode;
					}
					else
						throw new CssParseException(term);
					break;
				case TokenType.ValueMs:
				case TokenType.ValueS:
					// The first time value is the duration. A second time value becomes the delay,
					// and a time value after a delay throws.
					if (state == State.Undefined || state == State.Name)
					{
						items.Add(new AnimationDurationItem(imv(), values));
						state = State.Duration;
						hasDuration = true;
					}
					else if (state == State.Duration || state == State.TimingFunction)
					{
						if (hasDuration)
						{
							items.Add(new AnimationDelayItem(imv(), values));
							state = State.Delay;
						}
						else
						{
							items.Add(new AnimationDurationItem(imv(), values));
							hasDuration = true;
						}
					}
					else
						throw new CssParseException(term);
					break;
				case TokenType.KeywordLinear:
				case TokenType.KeywordEase:
				case TokenType.KeywordEaseIn:
				case TokenType.KeywordEaseOut:
				case TokenType.KeywordEaseInOut:
				case TokenType.KeywordCubicBezier:
					if (state == State.Undefined || state == State.Name || state == State.Duration)
					{
						items.Add(new AnimationTimingItem(imv(), values));
						state = State.TimingFunction;
					}
					else
						throw new CssParseException(term);
					break;
				case TokenType.Integer:
				case TokenType.KeywordInfinite:
					if (state == State.Undefined || state == State.Name || state == State.Duration
						|| state == State.TimingFunction || state == State.Delay)
					{
						items.Add(new AnimationIterationItem(imv(), values));
						state = State.IterationCount;
					}
					else
						throw new CssParseException(term);
					break;
				case TokenType.KeywordNormal:
				case TokenType.KeywordReverse:
				case TokenType.KeywordAlternate:
				case TokenType.KeywordAlternateReverse:
					if (state == State.Undefined || state == State.Name || state == State.Duration
						|| state == State.TimingFunction || state == State.Delay || state == State.IterationCount)
					{
						items.Add(new AnimationDirectionItem(imv(), values));
						state = State.Direction;
					}
					else
						throw new CssParseException(term);
					break;
				case TokenType.KeywordBoth:
				case TokenType.KeywordForwards:
				case TokenType.KeywordBackwards:
					if (state == State.Undefined || state == State.Name || state == State.Duration
						|| state == State.TimingFunction || state == State.Delay || state == State.IterationCount
						|| state == State.Direction)
					{
						items.Add(new AnimationFillModeItem(imv(), values));
						state = State.FillMode;
					}
					else
						throw new CssParseException(term);
					break;
			}
			// The loop stops once a fill mode is read, so later terms are dropped. Token types
			// with no case are skipped without changing the state.
			if (state == State.FillMode)
				break;
		}
		return items;
	}

	/// <summary>
	/// Adds seven default items in a fixed order: name, fill mode, duration, delay, timing,
	/// iteration and direction.
	/// </summary>
	protected override AnimationItemList DefaultItems()
	{
		AnimationItemList list = new AnimationItemList();
		list.Add(AnimationNameItem.afrc());
		list.Add(AnimationFillModeItem.aizt());
		list.Add(AnimationDurationItem.alua());
		list.Add(AnimationDelayItem.aofc());
		list.Add(AnimationTimingItem.lag());
		list.Add(AnimationIterationItem.adwu());
		list.Add(AnimationDirectionItem.upq());
		return list;
	}

    protected override CssPropertyBase<AnimationValue> __n5feceb66ffc86f38d952786c()
    {
        return new AnimationProperty();
    }
}
