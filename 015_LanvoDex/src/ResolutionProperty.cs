using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents a device pixel ratio or a default marker.
/// </summary>
internal class ResolutionProperty : CssExpression
{
	private readonly LengthOrKeyword resolution;

	private readonly bool fromImage;

	private readonly bool snap;

	/// <summary>
	/// Constructor based on tokens.
	/// </summary>
	/// <param name="tokens">The tokens.</param>
	internal ResolutionProperty(IList<Token> tokens) : base(Token.CreateEmpty())
	{
		var enumerator = tokens.GetEnumerator();
		enumerator.MoveNext();

		if (enumerator.Current.Kind == TokenType.KeywordFromImage)
		{
			fromImage = true;

			if (!enumerator.MoveNext())
			{
				return;
			}

			if (enumerator.Current.Kind != TokenType.KeywordSnap)
			{
				throw new UnexpectedTokenException(enumerator.Current);
			}

			snap = true;
		}
		else
		{
			resolution = new LengthOrKeyword(enumerator.Current);

			if (!enumerator.MoveNext())
			{
				return;
			}

			if (enumerator.Current.Kind != TokenType.KeywordSnap)
			{
				throw new UnexpectedTokenException(enumerator.Current);
			}

			snap = true;
		}
	}

	/// <summary>
	/// Default constructor.
	/// </summary>
	internal ResolutionProperty() : base(Token.CreateEmpty())
	{
		resolution = new LengthOrKeyword(1f, CssUnitType.Dppx);
	}

	/// <summary>
	/// Returns a string value of this instance.
	/// </summary>
	protected override string BuildText()
	{
		var sb = new StringBuilder();
		if (IsFromImage())
		{
			sb.Append(StringConstants.Devicefromimage);
		}
		else if (resolution != null)
		{
			sb.Append(resolution);
		}

		if (snap)
		{
			sb.AppendFormat(StringConstants.SnapParenthesis, snap);
		}

		return sb.ToString();
	}

	/// <summary>
	/// Gets the default token.
	/// </summary>
	/// <returns>A new instance of this class.</returns>
	public static ResolutionProperty CreateDefault()
	{
		return new ResolutionProperty();
	}

	/// <summary>
	/// Gets the numeric value.
	/// </summary>
	public LengthOrKeyword GetResolution()
	{
		return resolution;
	}

	/// <summary>
	/// Gets if an image should be taken.
	/// </summary>
	public bool IsFromImage()
	{
		return fromImage;
	}

	/// <summary>
	/// Gets if the value should snap.
	/// </summary>
	public bool IsSnap()
	{
		return snap;
	}
}
