/*
 * Builds a style view over an owner, its source and a writer. The constructor first takes the
 * owner's local counter-reset and counter-increment declarations and replays each of their items
 * onto the writer. When an action table is given, it then stores the rule of the first entry whose
 * identifier matches the resolved animation name. The property getters forward to the owner
 * together with the cascade source that the constructor picked, and enumeration yields the owner's
 * properties.
 */
using LanvoDex.General.Paper.Css.Model;
using System;
using System.Collections;
using System.Collections.Generic;

internal abstract class CssStyleCollection : IEnumerable<ICssProperty>, ICssStyleSource
{
	private readonly CssStyleOwner owner;

	private readonly CssStyleSource source;

	private readonly CssStyleSource cascadeSource;

	private CssStyleWriter output;

	private CssRule2 matchedRule;

	internal CssStyleCollection(CssStyleOwner owner, ActionTable actions, CssStyleSource source, CssStyleWriter writer)
	{
		this.owner = owner;
		this.source = source;
		// cascadeSource stays null unless this check passes, and every owner lookup below receives
		// it.
		if (CssStyleSource.almd(source, null))
		{
			this.cascadeSource = source.allz();
		}
		this.output = writer;
		// Reset items run through zfb or zfd before any increment item runs through zff or zfe,
		// and each writer entry is added with zev first when zex reports it missing.
		CssDeclarationBlock counterReset = this.GetLocalPropertyOrDefault<CssCounterResetProperty>(PropertyType.CounterReset, CssCounterResetProperty.abkx()).jrv();
		if (!counterReset.sym())
		{
			foreach (CssDeclarationBlock.CssDeclarationItem current in counterReset.syn())
			{
				if (!writer.zex(current.apgl()))
				{
					writer.zev(current.apgl());
				}
				// apgn picks between passing the item's apgm value and the argument-free call.
				if (current.apgn())
				{
					writer.zey(current.apgl()).zfb(current.apgm());
				}
				else
				{
					writer.zey(current.apgl()).zfd();
				}
			}
		}
		CssDeclarationBlock counterIncrement = this.GetLocalPropertyOrDefault<CssCounterIncrementProperty>(PropertyType.CounterIncrement, CssCounterIncrementProperty.syj()).jrv();
		if (!counterIncrement.sym())
		{
			foreach (CssDeclarationBlock.CssDeclarationItem current3 in counterIncrement.syn())
			{
				if (!writer.zex(current3.apgl()))
				{
					writer.zev(current3.apgl());
				}
				if (current3.apgn())
				{
					writer.zey(current3.apgl()).zff(current3.apgm());
				}
				else
				{
					writer.zey(current3.apgl()).zfe();
				}
			}
		}
		// With no action table, or with a none animation name, matchedRule stays null.
		if (actions != null)
		{
			CssKeywordValue a = this.ResolvePropertyOrDefault<CssAnimationNameProperty>(PropertyType.AnimationName, CssAnimationNameProperty.ajnm()).jrv();
			if (!a.IsNone())
			{
				using (IEnumerator<IFontProvider> enumerator2 = actions.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						IFontProvider current2 = enumerator2.Current;
						// The comparison is ordinal and ignores case, and the break keeps the
						// first match, so "Fade" matches an identifier "fade".
						if (current2.__nd4735e3a265e16eee03f5971().Equals(a.Identifier(), StringComparison.OrdinalIgnoreCase))
						{
							this.matchedRule = current2.__n4e07408562bedb8b60ce05c1();
							break;
						}
					}
				}
			}
		}
	}

	internal CssStyleOwner Owner()
	{
		return this.owner;
	}

	public CssStyleWriter Output()
	{
		return this.output;
	}

	internal CssStyleSource Source()
	{
		return this.source;
	}

	internal CssRule2 MatchedRule()
	{
		return this.matchedRule;
	}

	public bool HasPropertyValue(PropertyType A_0)
	{
		return this.Owner().almi(A_0, this.cascadeSource);
	}

	internal T0 GetPropertyValue<T0>(PropertyType A_0) where T0 : CssPropertyBase
	{
		return this.Owner().almg<T0>(A_0, this.cascadeSource);
	}

	internal T0 GetLocalPropertyValue<T0>(PropertyType A_0) where T0 : CssPropertyBase
	{
		return this.Owner().almh<T0>(A_0, this.cascadeSource);
	}

	internal T0 ResolvePropertyOrDefault<T0>(PropertyType A_0, T0 A_1) where T0 : CssPropertyBase
	{
		T0 t = this.Owner().almg<T0>(A_0, this.cascadeSource);
		if (t == null)
		{
			return A_1;
		}
		// When the found value reports jrs and the source passes the almd check, the owner is
		// asked again without the cascade source.
		if (t.jrs() && CssStyleSource.almd(this.source, null))
		{
			return this.Owner().almg<T0>(A_0);
		}
		return t;
	}

	internal T0 GetLocalPropertyOrDefault<T0>(PropertyType A_0, T0 A_1) where T0 : CssPropertyBase
	{
		T0 t = this.Owner().almh<T0>(A_0, this.cascadeSource);
		if (t != null)
		{
			return t;
		}
		return A_1;
	}

	internal T0 GetCascadedValue<T0>(T0 A_0) where T0 : CssPropertyBase
	{
		// This lookup is by type alone, with no PropertyType.
		T0 t = this.Owner().almg<T0>(this.cascadeSource);
		if (t != null)
		{
			return t;
		}
		return A_0;
	}

	public IEnumerator<ICssProperty> GetEnumerator()
	{
		return this.Owner().GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}
}
