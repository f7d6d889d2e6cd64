/*
 * Turns animation shorthand terms into one item per component. A state machine records which
 * component was read last, so each token type is accepted only in allowed positions. A misplaced
 * term raises CssParseException naming it, while token types the switch does not list are skipped.
 * Parsing ends at the first fill-mode item. CreateDefaultList supplies one default item per
 * component, and the parameterless override returns a blank instance built with the private
 * constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AnimationParser: ComponentPropertyBase
{
	private enum State
	{
		Undefined,
		Name,
		Duration,
		TimingFunction,
		Delay,
		IterationCount,
		Direction,
		FillMode
	}

	internal AnimationParser(CssTerm propertyTerm, IList<CssTerm> terms)
		: base(PropertyType.Animation, propertyTerm, terms)
	{
	}

	private AnimationParser()
	{
	}

	protected override AnimationItemList __n5feceb66ffc86f38d952786c(IList<CssTerm> terms, AnimationItemList items)
	{
		// An items list for which __n6b86b273ff34fce19d6b804e() returns zero is rejected before
		// any term is read.
		if (items.__n6b86b273ff34fce19d6b804e() == 0)
		{
			throw new CssParseException(ini());
		}
		State state = State.Undefined;
		bool hasDuration = false;
		foreach (CssTerm term in terms)
		{
			TokenType tokenType = term.wiq();
			switch (tokenType)
			{
			case TokenType.Ident:
			case TokenType.KeywordNone:
				// Only the first term may be a name, so none in that position is a name; a later
				// none becomes the fill mode, and any later identifier is an error.
				if (state == State.Undefined)
				{
					items.Add(new NameItem(ini(), new CssTerm[] { term }));
					state = State.Name;
				}
				else if (tokenType == TokenType.KeywordNone)
				{
					items.Add(new FillModeItem(ini(), new CssTerm[] { term }));
					state = State.FillMode;
				}
				else
				{
					throw new CssParseException(term);
				}
				break;
			case TokenType.ValueMs:
			case TokenType.ValueS:
				// The first time value is the duration; a second time right after it throws,
				// because Duration is not an accepted state here.
				if (state == State.Undefined || state == State.Name)
				{
					items.Add(new DurationItem(ini(), new CssTerm[] { term }));
					state = State.Duration;
					hasDuration = true;
				}
				else if (state == State.TimingFunction)
				{
					if (hasDuration)
					{
						items.Add(new DelayItem(ini(), new CssTerm[] { term }));
						state = State.Delay;
					}
					else
					{
						items.Add(new DurationItem(ini(), new CssTerm[] { term }));
						hasDuration = true;
					}
				}
				else
				{
					throw new CssParseException(term);
				}
				break;
			case TokenType.KeywordLinear:
			case TokenType.KeywordEase:
			case TokenType.KeywordEaseIn:
			case TokenType.KeywordEaseOut:
			case TokenType.KeywordEaseInOut:
			case TokenType.KeywordCubicBezier:
				if (state != State.Undefined && state != State.Name && state != State.Duration)
				{
					throw new CssParseException(term);
				}
				items.Add(new TimingFunctionItem(ini(), new CssTerm[] { term }));
				state = State.TimingFunction;
				break;
			case TokenType.Integer:
			case TokenType.KeywordInfinite:
				// An iteration count may follow any earlier component but not another count, a
				// direction or a fill mode.
				if (state != State.Undefined && state != State.Name && state != State.Duration && state != State.TimingFunction && state != State.Delay)
				{
					throw new CssParseException(term);
				}
				items.Add(new IterationCountItem(ini(), new CssTerm[] { term }));
				state = State.IterationCount;
				break;
			case TokenType.KeywordNormal:
			case TokenType.KeywordReverse:
			case TokenType.KeywordAlternate:
			case TokenType.KeywordAlternateReverse:
				if (state == State.Direction || state == State.FillMode)
				{
					throw new CssParseException(term);
				}
				items.Add(new DirectionItem(ini(), new CssTerm[] { term }));
				state = State.Direction;
				break;
			case TokenType.KeywordBoth:
			case TokenType.KeywordForwards:
			case TokenType.KeywordBackwards:
				if (state == State.FillMode)
				{
					throw new CssParseException(term);
				}
				items.Add(new FillModeItem(ini(), new CssTerm[] { term }));
				state = State.FillMode;
				break;
			}
			// Leaving the loop here means no term after the fill mode is examined.
			if (state == State.FillMode)
			{
				break;
			}
		}
		return items;
	}

	protected override AnimationItemList CreateDefaultList()
	{
		AnimationItemList list = new AnimationItemList();
		list.Add(NameItem.afqh());
		list.Add(FillModeItem.aiyy());
		list.Add(DurationItem.alsl());
		list.Add(DelayItem.aodk());
		list.Add(TimingFunctionItem.lao());
		list.Add(IterationCountItem.advx());
		list.Add(DirectionItem.upi());
		return list;
	}

	protected override CssValue<AnimationItemBase> __n5feceb66ffc86f38d952786c()
	{
		return new AnimationParser();
	}
}
