using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// This converter takes GenericVoice text and parses it into a GenericVoice
/// instance.
/// </summary>
internal class GenericVoiceConverter : ConverterBase<GenericVoice>
{
	/// <summary>
	/// Converts the specified value to camel case representation.
	/// </summary>
	/// <param name="value">The GenericVoice.</param>
	/// <returns>
    /// The camel case representation.
	/// </returns>
    public override string Convert(GenericVoice value)
    {
        // These are the lowercase keywords that the string TryParse accepts, so the output parses
        // back to the same voice.
        switch (value)
        {
            case GenericVoice.Male:
                return "male";
            case GenericVoice.Female:
                return "female";
            case GenericVoice.Child:
                return "child";
            default:
                throw new ArgumentException("value");
        }
    }

	/// <summary>
	/// Tries to convert the specified token.
	/// </summary>
	/// <param name="token">The GenericVoice token.</param>
    /// <param name="result">The result GenericVoice.</param>
	/// <returns>
	///   <c>true</c> if value was converted successfully; otherwise, <c>false</c>.
	/// </returns>
    public override bool TryParse(CssToken token, out GenericVoice result)
    {
        switch (token.GetTokenType())
        {
            case TokenType.KeywordMale:
                result = GenericVoice.Male;
                return true;
            case TokenType.KeywordFemale:
                result = GenericVoice.Female;
                return true;
            case TokenType.KeywordChild:
                result = GenericVoice.Child;
                return true;
        }
        // When false is returned, Male is only a placeholder for the out value and must not be
        // used.
        result = GenericVoice.Male;
        return false;
    }

	/// <summary>
	/// Tries to parse the specified value.
	/// </summary>
    /// <param name="value">The GenericVoice.</param>
    /// <param name="result">The resulting GenericVoice.</param>
	/// <returns>
	///   <c>true</c> if value was converted successfully; an unknown value throws an <see cref="ArgumentException"/>.
	/// </returns>
    public override bool TryParse(string value, out GenericVoice result)
    {
        // Matching ignores case. An unknown string throws instead of returning false, despite the
        // Try name. The exception names "token".
        switch (value.ToLower())
        {
            case "male":
                result = GenericVoice.Male;
                return true;
            case "female":
                result = GenericVoice.Female;
                return true;
            case "child":
                result = GenericVoice.Child;
                return true;
            default:
                throw new ArgumentException("token");
        }
    }
}
