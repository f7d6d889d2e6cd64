/*
 * Splits the value nodes of an animation shorthand into longhand sub-properties: name, duration,
 * timing function, delay, iteration count, direction and fill mode. Parse runs a forward-only
 * state machine. Each token kind is accepted only while the state has not yet passed that token's
 * slot, and accepting it moves the state forward, so the order of slots is enforced. Each accepted
 * node becomes a single-node sub-property that is appended to the caller's collection, which is
 * then returned. CreateDefaultSubProperties supplies one default per longhand, and CreateInstance
 * gives the base class a blank object built with the private constructor.
 */
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal partial class AnimationProperty : CssShorthandProperty
{
	internal AnimationProperty (CssNode nameNode, System.Collections.Generic.IList<CssNode> valueNodes) : base (LanvoDex.General.Paper.Css.Model.PropertyType.Animation, nameNode, valueNodes)
	{
	}

	private AnimationProperty() : base ()
	{
	}
	/// <summary>
	/// The collection passed in must already hold at least one property, or a CssParseException is
	/// raised on the shorthand's name node before any value node is read.
	/// </summary>
	protected override CssPropertyCollection Parse (System.Collections.Generic.IList<CssNode> nodes, CssPropertyCollection properties)
	{
		if (properties.GetCount () == 0)
		{
			throw new CssParseException (this.GetNameNode ());
		}

		// Undefined means no slot has been filled yet. Every later state lists the slots still
		// open, so going back to an earlier slot throws.
		AnimationProperty.State state = AnimationProperty.State.Undefined;
		foreach (CssNode node in nodes)
		{
			LanvoDex.General.Paper.Css.Parser.TokenType tokenType = node.GetTokenType ();
			switch (tokenType)
			{
				case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
					// Only the first identifier or `none` becomes the name. After that, `none` is
					// taken as a fill mode and any other identifier throws. For example, `slide
					// none` gives name `slide`, then fill mode `none`, and parsing ends.
					if (state == AnimationProperty.State.Undefined)
					{
						properties.Add (new AnimationNameProperty (this.GetNameNode (), new CssNode[]
						{
							node
						}));
						state = AnimationProperty.State.Name;
					}
					else if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
					{
						properties.Add (new AnimationFillModeProperty (this.GetNameNode (), new CssNode[]
						{
							node
						}));
						state = AnimationProperty.State.FillMode;
					}
					else
					{
						throw new CssParseException (node);
					}
					break;

				case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMs:
				case LanvoDex.General.Paper.Css.Parser.TokenType.ValueS:
					// The first time value is the duration, and a time after the duration or a
					// timing function is the delay.
					if (state == AnimationProperty.State.Undefined || state == AnimationProperty.State.Name)
					{
						properties.Add (new AnimationDurationProperty (this.GetNameNode (), new CssNode[]
						{
							node
						}));
						state = AnimationProperty.State.Duration;
					}
					else if (state == AnimationProperty.State.Duration || state == AnimationProperty.State.TimingFunction)
					{
						properties.Add (new AnimationDelayProperty (this.GetNameNode (), new CssNode[]
						{
							node
						}));
						state = AnimationProperty.State.Delay;
					}
					else
					{
						throw new CssParseException (node);
					}
					break;

				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLinear:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEase:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseIn:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseOut:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseInOut:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCubicBezier:
					// A timing function must come before the delay. `1s 2s ease` throws because
					// the state is already Delay when `ease` arrives.
					if (state == AnimationProperty.State.Undefined
						|| state == AnimationProperty.State.Name
						|| state == AnimationProperty.State.Duration)
					{
						properties.Add (new AnimationTimingFunctionProperty (this.GetNameNode (), new CssNode[]
						{
							node
						}));
						state = AnimationProperty.State.TimingFunction;
					}
					else
					{
						throw new CssParseException (node);
					}
					break;

				case LanvoDex.General.Paper.Css.Parser.TokenType.Integer:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInfinite:
					// An iteration count is accepted anywhere before direction and fill mode. A
					// second count throws, because IterationCount is not in its own list.
					if (state == AnimationProperty.State.Undefined
						|| state == AnimationProperty.State.Name
						|| state == AnimationProperty.State.Duration
						|| state == AnimationProperty.State.TimingFunction
						|| state == AnimationProperty.State.Delay)
					{
						properties.Add (new AnimationIterationCountProperty (this.GetNameNode (), new CssNode[]
						{
							node
						}));
						state = AnimationProperty.State.IterationCount;
					}
					else
					{
						throw new CssParseException (node);
					}
					break;

				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordReverse:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternate:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternateReverse:
					if (state == AnimationProperty.State.Undefined
						|| state == AnimationProperty.State.Name
						|| state == AnimationProperty.State.Duration
						|| state == AnimationProperty.State.TimingFunction
						|| state == AnimationProperty.State.Delay
						|| state == AnimationProperty.State.IterationCount)
					{
						properties.Add (new AnimationDirectionProperty (this.GetNameNode (), new CssNode[]
						{
							node
						}));
						state = AnimationProperty.State.Direction;
					}
					else
					{
						throw new CssParseException (node);
					}
					break;

				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBoth:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordForwards:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBackwards:
					if (state == AnimationProperty.State.Undefined
						|| state == AnimationProperty.State.Name
						|| state == AnimationProperty.State.Duration
						|| state == AnimationProperty.State.TimingFunction
						|| state == AnimationProperty.State.Delay
						|| state == AnimationProperty.State.IterationCount
						|| state == AnimationProperty.State.Direction)
					{
						properties.Add (new AnimationFillModeProperty (this.GetNameNode (), new CssNode[]
						{
							node
						}));
						state = AnimationProperty.State.FillMode;
					}
					else
					{
						throw new CssParseException (node);
					}
					break;
			}

			// Once a fill mode is recorded, nothing more can follow it, so the method returns
			// without examining the remaining nodes. Token types missing from the switch leave the
			// state unchanged and are skipped.
			if (state == AnimationProperty.State.FillMode)
			{
				return properties;
			}
		}
		// An empty node list reaches here at once and returns the collection unchanged.
		return properties;
	}
	protected override CssPropertyCollection CreateDefaultSubProperties ()
	{
		// Builds a fresh collection with seven entries, one default per longhand. It does not
		// depend on any parsed state.
		CssPropertyCollection properties = new CssPropertyCollection ();
		properties.Add (AnimationNameProperty.CreateDefault ());
		properties.Add (AnimationFillModeProperty.CreateDefault ());
		properties.Add (AnimationDurationProperty.CreateDefault ());
		properties.Add (AnimationDelayProperty.CreateDefault ());
		properties.Add (AnimationTimingFunctionProperty.CreateDefault ());
		properties.Add (AnimationIterationCountProperty.CreateDefault ());
		properties.Add (AnimationDirectionProperty.CreateDefault ());
		return properties;
	}
	protected override CssProperty<CssPropertyValue> CreateInstance ()
	{
		return new AnimationProperty ();
	}
}
