/*
 * Filter that reports the OMath object type and overrides the base so that it disallows nesting
 * and is not read-only.
 */
using WelriTec.Fields.Caculation;

internal class OMathObjectFilter : DocumentFilter
{
	[global::System.Runtime.CompilerServices.SpecialName]
	internal override MathObjectType ObjectType()
	{
		return MathObjectType.OMath;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal override bool AllowsNesting()
	{
		return false;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal override bool IsReadOnly()
	{
		return false;
	}
}
