/*
 * Exposes a paged-text XMP schema: overrides give its schema type, prefix and namespace, and each
 * accessor reads or writes one property through base-class lookups keyed by an encoded name,
 * stating whether a structure or which array kind is wanted.
 */
using LanvoDex.Annotations;
using LanvoDex.Xmp;

internal class PagedTextXmpSchema : XmpSchema
{
	protected internal PagedTextXmpSchema(XmpMetadata A_0) : base(A_0)
	{
	}

	public override XmpSchemaType SchemaType()
	{
		return XmpSchemaType.PagedTextSchema;
	}

	protected override string Prefix()
	{
		return PdfActionAnnotation.b("ᚺýᚌẔ\u1d7b᜔ᢕ᠉ᢙ⭑", 12);
	}

	protected override string NamespaceUri()
	{
		return PdfActionAnnotation.b("⍋ẑᵃᝩᡦ", 5);
	}

	public sprὃ GetDimensions()
	{
		XmpStructure xmpStructure = this.ᜀ(PdfActionAnnotation.b("ᚹẞẽ\u1d7c\u17da", 12), XmpStructureType.Dimensions);
		// The as cast yields null when the found structure is not a sprὃ, so callers must check
		// the result.
		return (object)xmpStructure as sprὃ;
	}

	public int GetCount()
	{
		sprṛ value = this.ᜆ(PdfActionAnnotation.b("⍈ᵄᱟẟᾖ", 11));
		return value.ᜁ();
	}

	public void SetCount(int A_0)
	{
		sprṛ value = this.ᜆ(PdfActionAnnotation.b("⍆Ẕᵓᝫᣏﾯ᥄", 19));
		value.ᜀ(A_0);
	}

	public spr᳖ GetBag()
	{
		// Bag requests an unordered XMP array; the two getters below request ordered Seq arrays
		// instead.
		return this.ᜀ(PdfActionAnnotation.b("⍁\u1d7fẞ᜜ᡅᾕ᧟", 4), XmpArrayType.Bag);
	}

	public spr᳖ GetSeq()
	{
		return this.ᜀ(PdfActionAnnotation.b("⍄Ẇẅẛᝬᰬℨ⥨ᣜ᠞ⰠỢὪᐸḱℼ", 9), XmpArrayType.Seq);
	}

	public spr᳖ GetSequence()
	{
		return this.ᜀ(PdfActionAnnotation.b("⍆Ẕᵓᝫᣏﾯ᥄", 19), XmpArrayType.Seq);
	}
}
