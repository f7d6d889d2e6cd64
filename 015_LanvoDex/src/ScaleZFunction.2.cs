using System;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using LanvoDex.General.Paper.Css.Model.Functions;

/// <summary>
/// Represents a scaleZ transform that holds a single scale factor and formats it as text.
/// </summary>
internal class ScaleZFunction : TransformFunction
{
	private float scale;

	public ScaleZFunction(float scale)
		: base(LanvoDex.General.Paper.Css.Model.Functions.FunctionType.SCALEZ)
	{
		this.scale = scale;
	}

	[SpecialName]
	public float Scale()
	{
		return scale;
	}

	public override string ToString()
	{
		int num = 11;
		string format = LanvoDex.Actions.PdfNamedAction.b("", num);
		// Formatting uses the shared CSS culture, so the decimal separator does not depend on the
		// machine's current culture.
		IFormatProvider culture = CssLength2.culture;
		return string.Format(culture, format, new object[] { scale });
	}
}
