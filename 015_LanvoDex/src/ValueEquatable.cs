/*
 * Base for keys whose equality depends on their runtime type. Equals compares abfo when both sides
 * are GlyphCode and sae when both are GlyphReference, and returns false for any other combination,
 * including a null argument.
 */
using System;

 abstract class ValueEquatable : EquatableKey
 {
	public abstract override string ToString();

	/// <summary>
	/// A null left side equals only a null right side; otherwise the left side's Equals decides.
	/// </summary>
	public static bool IsEqualTo(ValueEquatable left, object right)
	{
		if (left == null)
		{
			return right == null;
		}
		return left.Equals(right);
	}

	public static bool IsNotEqualTo(ValueEquatable left, object right)
	{
		if (left == null)
		{
			return right != null;
		}
		return !left.Equals(right);
	}

	public override bool Equals(object obj)
	{
		GlyphCode glyphCode = this as GlyphCode;
		GlyphCode otherCode = obj as GlyphCode;
		if (glyphCode != null && otherCode != null)
		{
			return glyphCode.abfo() == otherCode.abfo();
		}
		GlyphReference glyphReference = this as GlyphReference;
		GlyphReference otherReference = obj as GlyphReference;
		if (glyphReference != null && otherReference != null)
		{
			return glyphReference.sae() == otherReference.sae();
		}
		return false;
	}

	protected ValueEquatable()
	{
	}
}
