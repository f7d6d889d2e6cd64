/*
 * Holds a CSS target that is either a TargetName member or a quoted string, built from a
 * TargetName directly or from a parsed CssTerm. FormatTarget turns it back into text, through
 * EnumHelper for members or in double quotes for strings.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Text;

/// <summary>A target value that is either a named target or a quoted string.</summary>
internal class TargetValue : TargetBase {

	#region Fields & Constructors

	private readonly TargetName target;
	private readonly string targetString;

	///
	internal TargetValue(TargetName A_0): base(CssTerm.yql()) {
		// The base gets the term from CssTerm.yql(), and targetString stays null here, so passing
		// TargetName.String would format as an empty pair of quotes.
		this.target = A_0;
	}



	///
	internal TargetValue(CssTerm A_0): base(A_0) {
		// A string token keeps its text from TokenText.wpy and the kind TargetName.String; any
		// other token is mapped to a member through EnumHelper.
		if (A_0.yqj() == TokenType.String) {
			targetString = TokenText.wpy(A_0)
			;
			target = TargetName.String;
		} else {
			target = EnumHelper.wrz<TargetName>().__n5feceb66ffc86f38d952786c(A_0)
					;
		}
	}

	#endregion

	#region Properties

	[System.Runtime.CompilerServices.SpecialName]
	protected override string FormatTarget()
    {
		var sb = new StringBuilder();

		if (TargetKind() != TargetName.String) {
			sb.Append(EnumHelper.wrz<TargetName>().__n4fc82b26aecb47d2868c4efb(TargetKind()));
		} else {
			// The quotes are added here, so a targetString of abc is written as "abc".
			sb.AppendFormat("\"{0}\"", TargetText());
		}

		return sb.ToString();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static TargetValue CurrentTarget() {
		// Each call returns a new instance.
		return new TargetValue(TargetName.Current);
	}

	/// <summary>
	/// Gets the target.
	/// </summary>
	/// <value>The target.</value>
	[System.Runtime.CompilerServices.SpecialName]
	public TargetName TargetKind() {
		return target;
	}

	/// <summary>
	/// Gets the target string.
	/// </summary>
	/// <value>The target string.</value>
	[System.Runtime.CompilerServices.SpecialName]
	public string TargetText() {
		return targetString;
	}

	#endregion

}
