using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Declares the voice-duration property holding a TimeValue made from the first value token.
/// Instances come from tokens, from a ready TimeValue, or from the default through InitialValue.
/// </summary>
internal class VoiceDurationProperty : PropertyBase<TimeValue>
{
	internal VoiceDurationProperty(CssToken token, IList<CssToken> values)
		: base(PropertyType.VoiceDuration, token, values)
	{
	}

	internal VoiceDurationProperty(TimeValue value)
		: base(PropertyType.VoiceDuration, value)
	{
	}

	private VoiceDurationProperty()
	{
	}

	internal override TimeValue ParseValue(IList<CssToken> values)
	{
		// The reader works over the owner token and the values, and only the first value becomes
		// the TimeValue; extra tokens are not consulted here.
		ValueReader reader = new ValueReader(GetOwner(), values);
		return new TimeValue(reader.FirstValue());
	}

	protected override PropertyBase<TimeValue> CreateInstance()
	{
		// Hands the base class a blank instance of this type.
		return new VoiceDurationProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static VoiceDurationProperty InitialValue()
	{
		// Wraps a fresh TimeValue.Default() in a new property on every call.
		return new VoiceDurationProperty(TimeValue.Default());
	}
}
