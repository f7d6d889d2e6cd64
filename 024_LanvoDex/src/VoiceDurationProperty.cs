using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// property:voice-duration
/// </summary>
internal class VoiceDurationProperty : TypedProperty<AnimationDelayValue>
{
	/// <summary>
	/// constructor
	/// </summary>
	internal VoiceDurationProperty(TokenReader property, IList<TokenReader> terms)
        : base(PropertyType.VoiceDuration, property, terms)
	{ }
    /// <summary>
    /// constructor
    /// </summary>
    internal VoiceDurationProperty(AnimationDelayValue groupValues)
        : base(PropertyType.VoiceDuration, groupValues)
    { }
	/// <summary>
	/// construct new instance
	/// </summary>
	private VoiceDurationProperty()
		: base()
	{ }
	/// <summary>
	/// parse value
	/// </summary>
	internal override AnimationDelayValue Header(IList<TokenReader> terms)
	{
		// The parser gets the declaration's property token as well as every term.
		var v = new ValueParser2(this.GetProperty(), terms);
		// Unlike min-height, this method never calls Read and never copies the important flag.
		// Whatever GetValue yields is wrapped as-is, with no type check.
		return new AnimationDelayValue(v.GetValue());
	}
	/// <summary>
	/// create instance
	/// </summary>
	/// <returns>new instance</returns>
	protected override TypedProperty<AnimationDelayValue> CreateEmpty()
	{
		// Blank instance for the base class, made through the private constructor.
		return new VoiceDurationProperty();
	}
	/// <summary>
	/// default value
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
    public static VoiceDurationProperty CreateDefault()
	{
		// The default comes entirely from AnimationDelayValue.CreateDefault.
		return new VoiceDurationProperty(AnimationDelayValue.CreateDefault());
	}
}
