using WelriTec;
using WelriTec.Documents;
using System;

internal class StyleProperties
{
	private readonly StyleIdentifier identifier;

	private bool quickStyle;

	private bool semiHidden;

	private bool unhideWhenUsed;

	private int priority;

	private bool isDefault;

	internal StyleProperties Clone()
	{
		return (StyleProperties)MemberwiseClone();
	}

	internal bool IsSameAs(StyleProperties other)
	{
		return other.quickStyle == quickStyle
			&& other.semiHidden == semiHidden
			&& other.unhideWhenUsed == unhideWhenUsed
			&& other.priority == priority
			&& other.isDefault == isDefault;
	}

	/// <summary>
	/// The built-in style to which this structure refers
	/// </summary>
	internal StyleIdentifier Identifier
	{
		get
		{
			return identifier;
		}
	}

	internal bool QuickStyle
	{
		get
		{
			return quickStyle;
		}
		set
		{
			quickStyle = value;
		}
	}

	internal bool SemiHidden
	{
		get
		{
			return semiHidden;
		}
		set
		{
			semiHidden = value;
		}
	}

	internal bool UnhideWhenUsed
	{
		get
		{
			return unhideWhenUsed;
		}
		set
		{
			unhideWhenUsed = value;
		}
	}

	internal int Priority
	{
		get
		{
			return priority;
		}
		set
		{
			priority = value;
		}
	}

	internal bool IsDefault
	{
		get
		{
			return isDefault;
		}
		set
		{
			isDefault = value;
		}
	}

#if WELRITEC_STYLEPROPERTIES_CTOR_UNUSED // its one caller StylesXmlWriter is out; the message host Cjk is declared nowhere
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="identifier"></param>
	/// <param name="quickStyle"></param>
	/// <param name="semiHidden"></param>
	/// <param name="unhideWhenUsed"></param>
	/// <param name="priority"></param>
	/// <param name="isDefault"></param>
	internal StyleProperties(StyleIdentifier identifier, bool quickStyle, bool semiHidden, bool unhideWhenUsed, int priority, bool isDefault)
	{
		if (identifier == StyleIdentifier.User)
		{
			throw new ArgumentOutOfRangeException(Cjk.cji(0, 118226));
		}
		this.identifier = identifier;
		this.priority = priority;
		this.quickStyle = quickStyle;
		this.unhideWhenUsed = unhideWhenUsed;
		this.isDefault = isDefault;
		this.semiHidden = semiHidden;
	}
#endif
}
