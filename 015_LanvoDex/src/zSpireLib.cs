using System;
using System.Text;
using System.IO;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Model.Functions;
#if LANVODEX_CSS_WORD_GROUP
internal class CombinatorSelector : BinaryCondition
{
readonly Combinator combinator;

public CombinatorSelector ( AttributeSequence A_0 , AttributeSequence A_1 , Combinator A_2 ) : base ( A_0, A_1 )

{
	combinator	 = A_2;
}

[System.Runtime.CompilerServices.SpecialName]
public Combinator Combinator

( ) {
	return combinator;
}

/// <summary>
/// Returns a value that indicates whether the current element of the
/// context meets the selector.
/// </summary>
internal override bool Matches

(MatchContext context ) {
	DomElement element = context.afst();
	if (!GetRight().Match2(context))
		return false;

	switch (Combinator())
	{
		case LanvoDex.General.Paper.Css.Model.Combinator.Descendant:
			while (element.GetParentNode() != null
			       && element.GetParentNode().GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.Element)
			{
				if (GetLeft().Match2(context.WithNode(element.GetParentNode() as DomElement)))
					return true;
				element = element.GetParentNode() as DomElement;
			}
			return false;

		case LanvoDex.General.Paper.Css.Model.Combinator.Child:
			if (element.GetParentNode() == null
			    || element.GetParentNode().GetNodeType() != LanvoDex.General.Paper.Dom.NodeType.Element)
				return false;
			return GetLeft().Match2(context.WithNode(element.GetParentNode() as DomElement));

		case LanvoDex.General.Paper.Css.Model.Combinator.Sibling:
			if (element.NextElementSibling() == null)
				return false;
			return GetLeft().Match2(context.WithNode(element.NextElementSibling()));

		case LanvoDex.General.Paper.Css.Model.Combinator.IndirectSibling:
			DomElement sibling = element.NextElementSibling();
			while (sibling != null)
			{
				if (GetLeft().Match2(context.WithNode(sibling)))
					return true;
				sibling = sibling.NextElementSibling();
			}
			return false;

		default:
			return false;
	}
}

[System.Runtime.CompilerServices.SpecialName]
internal override string GetText

()
{
	var builder = new StringBuilder();
	builder.Append(GetLeft());

	switch (Combinator())
	{
		case LanvoDex.General.Paper.Css.Model.Combinator.Descendant: 
			builder.Append(" ");
			break;
		case LanvoDex.General.Paper.Css.Model.Combinator.Child: 
			builder.Append(" > ");
			break;
		case LanvoDex.General.Paper.Css.Model.Combinator.Sibling:
			builder.Append(" ~ ");
			break;
		case LanvoDex.General.Paper.Css.Model.Combinator.IndirectSibling: 
			builder.Append(" + ");
			break;
	}

	builder.Append(GetRight());
	return builder.ToString();
}
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class NegatedSelector<T0> : IPredicate<T0>
{
private IPredicate<T0> predicate;

internal NegatedSelector

 (IPredicate<T0> A_0) {

	predicate	 = A_0;
}

public bool

 Matches(T0 A_0) {
    return !predicate.Matches(A_0);
}
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class MediaDirective : CssDirective
{
private ICondition media;

internal MediaDirective (ICondition A_0) : base (DirectiveType.Media) {
	media	 = A_0;
}

[System.Runtime.CompilerServices.SpecialName]
public ICondition Media

() {
	return media;
}

/// <summary>
/// Returns a <see cref="System.String"/> that represents the current media directive.
/// </summary>
/// <returns>A <see cref="System.String"/> that represents the current media directive.</returns>
public override string __nef2d127de37b942baad06145 () {
	var builder = new StringBuilder();
	builder.AppendFormat("@{0} {1}", Media(), GetBody());
	return builder.ToString();
}
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class RubyProperties : PropertyResolverBase
{
internal RubyProperties

 (ElementStyle A_0) : base(A_0) {}

[System.Runtime.CompilerServices.SpecialName]
public RubyAlign RubyAlign

() {
	return this.Resolve<RubyAlignProperty>(PropertyType.RubyAlign, RubyAlignProperty.CreateAuto()).Value().ilz();
}

[System.Runtime.CompilerServices.SpecialName]
public RubyOverhang RubyOverhang

() {
	return this.Resolve<RubyOverhangProperty>(PropertyType.RubyOverhang, RubyOverhangProperty.CreateDefault()).Value().ilz();
}

[System.Runtime.CompilerServices.SpecialName]
public RubyPosition RubyPosition

() {
	return this.Resolve<RubyPositionProperty>(PropertyType.RubyPosition, RubyPositionProperty.CreateBefore()).Value().ilz();
}

[System.Runtime.CompilerServices.SpecialName]
public AttributeValue RubySpan

() {
	return this.Resolve<RubySpanProperty>(PropertyType.RubySpan, RubySpanProperty.CreateDefault()).Value();
}
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class AnimationProperties : PropertyResolverBase
{
internal AnimationProperties (ElementStyle A_0) : base (A_0) {}

[System.Runtime.CompilerServices.SpecialName]
public AnimationSet AnimationName

() {
	return this.Resolve<AnimationNameProperty>(PropertyType.AnimationName, AnimationNameProperty.CreateDefault()).Value();
}

[System.Runtime.CompilerServices.SpecialName]
public LengthOrKeyword AnimationDuration

() {
	return this.Resolve<AnimationDurationProperty>(PropertyType.AnimationDuration, AnimationDurationProperty.CreateInitial()).Value().GetDuration();
}

[System.Runtime.CompilerServices.SpecialName]
public LengthOrKeyword AnimationDelay

() {
	return this.Resolve<AnimationDelayProperty>(PropertyType.AnimationDelay, AnimationDelayProperty.CreateDefault()).Value().GetDuration();
}

[System.Runtime.CompilerServices.SpecialName]
public AnimationDirection AnimationDirection

() {
	return this.Resolve<AnimationDirectionProperty>(PropertyType.AnimationDirection, AnimationDirectionProperty.Initial).Value().ilz();
}

[System.Runtime.CompilerServices.SpecialName]
public TimingFunctionValue AnimationTimingFunction

() {
	return this.Resolve<AnimationTimingFunctionProperty>(PropertyType.AnimationTimingFunction, AnimationTimingFunctionProperty.Create()).Value();
}

[System.Runtime.CompilerServices.SpecialName]
public AnimationFillMode AnimationFillMode

() {
	return this.Resolve<AnimationFillModeProperty>(PropertyType.AnimationFillMode, AnimationFillModeProperty.CreateDefault()).Value().ilz();
}

[System.Runtime.CompilerServices.SpecialName]
public AnimationPlayState AnimationPlayState

() {
	return this.Resolve<AnimationPlayStateProperty>(PropertyType.AnimationPlayState, AnimationPlayStateProperty.CreateDefault()).Value().ilz();
}

[System.Runtime.CompilerServices.SpecialName]
public float AnimationIterationCount

() {
	return this.Resolve<AnimationIterationCountValue>(PropertyType.AnimationIterationCount, AnimationIterationCountValue.CreateInfinite()).Value().inh().Value();
}
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class TranslateYFunction : CssFunction
{
readonly float value;

public TranslateYFunction

 (float A_0)

: base (FunctionType.TRANSLATEY)

{
	value	 = A_0;
}

[System.Runtime.CompilerServices.SpecialName]
public float Value

() {
	 return value;
}

/// <summary>
/// Converts <see cref="TRANSLATEY" /> to its equivalent string representation.
/// </summary>
public override string ToString () {
	    return string.Format(CssLength.Culture, "translateY({0})", value);
}
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class ScaleXFunction : CssFunction
{
readonly float value;

public ScaleXFunction

 (float A_0)

: base (FunctionType.SCALEX)

{
	value	 = A_0;
}

[System.Runtime.CompilerServices.SpecialName]
public float Value

() {
	return value;
}

/// <summary>
/// Converts <see cref="SCALEX" /> to its equivalent string representation.
/// </summary>
public override string ToString () {
	return string.Format(CssLength.Culture, "scaleX({0})", Value());
}
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class RotateFunction : CssFunction
{
readonly float value;

public RotateFunction

 (float A_0)

: base (FunctionType.ROTATE)

{
	value	 = A_0;
}

[System.Runtime.CompilerServices.SpecialName]
public float Value

() {
	return value;
}

/// <summary>
/// Converts <see cref="ROTATE" /> to its equivalent string representation.
/// </summary>
public override string ToString () {
	 return string.Format(CssLength.Culture, "rotate({0})", Value());
}
}
#endif
internal class CssException : System.Exception
{
public CssException

 () : base () {}

public CssException

 (string A_0) : base (A_0) {}
}
internal class ByteConversion
{
public static int UnsignedShiftRight

 (int A_0, int A_1) {
	return (int)(((uint)A_0) >> A_1);
}

public static long UnsignedShiftRight

 (long A_0, int A_1) {
	return (long)(((ulong)A_0) >> A_1);
}

public static int ReadBytes (TextReader reader, byte[] outBytes, int off, int len) {
	if (outBytes.Length == 0)
	return 0;
	char[] inBytes = new char[outBytes.Length];
	int bytes = reader.Read(inBytes, off, len);
	if (bytes == 0)
	return -1;
	for(int i = off; i < off + bytes; i++)
	{
		outBytes[i] = (byte)inBytes[i];
	}
	return bytes;
}

internal static byte[] GetBytes (string A_0) {
	return System.Text.Encoding.UTF8.GetBytes(A_0);
}

internal static char[] GetChars (byte[] A_0) {
	return System.Text.Encoding.UTF8.GetChars(A_0);
}
}
internal sealed class Adler32
{
private const int Base = 65521;
private const int NMax = 5552;

internal static long Update

 (long adler, byte[] buffer, int index, int length) {
	if (buffer == null)
	 return 1;

	long low = adler & 0xffff;
	long high = (adler >> 16) & 0xffff;

	while (length > 0)
	{
		int n = length < NMax ? length : NMax;
		length -= n;
		while (n >= 16)
		{
			low += buffer[index++] & 0xff;
			high += low;
			low += buffer[index++] & 0xff;
			high += low;
			low += buffer[index++] & 0xff;
			high += low;
			low += buffer[index++] & 0xff;
			high += low;
			low += buffer[index++] & 0xff;
			high += low;
			low += buffer[index++] & 0xff;
			high += low;
			low += buffer[index++] & 0xff;
			high += low;
			low += buffer[index++] & 0xff;
			high += low;
			low += buffer[index++] & 0xff;
			high += low;
			low += buffer[index++] & 0xff;
			high += low;
			low += buffer[index++] & 0xff;
			high += low;
			low += buffer[index++] & 0xff;
			high += low;
			low += buffer[index++] & 0xff;
			high += low;
			low += buffer[index++] & 0xff;
			high += low;
			low += buffer[index++] & 0xff;
			high += low;
			low += buffer[index++] & 0xff;
			high += low;
			n -= 16;
		}
		if (n != 0)
		{
			do
			{
				low += buffer[index++] & 0xff;
				high += low;
			}
			while ((--n) != 0);
		}

		low %= Base;
		high %= Base;
	}

	return (high << 16) | low;
}
}
