namespace WelriTec.Fields.Caculation
{
	/// <summary>
	/// Kind of an office math object: the math paragraph and zone, the structures (accent, bar-like box, delimiter,
	/// fraction, function, group character, limits, matrix, n-ary, radical, scripts) and their argument parts.
	/// </summary>
	internal enum MathObjectType
	{
		OMathPara,
		OMath,
		Accent,
		Box,
		BorderBox,
		Delimiter,
		Array,
		Fraction,
		Numerator,
		Denominator,
		Function,
		FunctionName,
		GroupCharacter,
		Limit,
		LowerLimit,
		UpperLimit,
		Matrix,
		MatrixRow,
		NAry,
		Radical,
		Degree,
		PreSubSuperscript,
		Subscript,
		Supercript,
		SubSuperscript,
		SubscriptPart,
		SuperscriptPart,
		Argument
	}
}
