/*
 * A node that holds two operand sides as AreaTags plus a function code, and reports itself as a
 * Range kind. Its public constructors convert the operands with ToArea. Trim and Project slice
 * both sides by column or row offset and rebuild through the private constructor, keeping the
 * function code and refs.
 */
using System;

internal class CompositeFormula : ParsedBase {
	private byte function;
	private ValueKind2 references;

	public CompositeFormula(ExpressionBase b, ParseContext ctx, ValueKind2 refs)
		: base(ctx, CompositeFormula.BuildOperands(b.GetLeft(), b.GetRight(), ctx, refs))
	{
		this.references = refs;
		this.function = b.GetTokenCode();
	}

	public CompositeFormula(byte func, Operand cell1, Operand cell2, ParseContext ctx, ValueKind2 refs)
		: base(ctx, CompositeFormula.BuildOperands(cell1, cell2, ctx, refs))
	{
		this.references = refs;
		this.function = func;
	}

	/// <summary>
	/// Takes sides that are already AreaTags, so the slices made by Trim and Project are not
	/// converted again.
	/// </summary>
	private CompositeFormula(byte func, ParseContext ctx, AreaTag re1, AreaTag re2, ValueKind2 refs)
		: base(ctx, new AreaTag[] { re1, re2 })
	{
		this.references = refs;
		this.function = func;
	}

	/// <summary>
	/// A null operand leaves its slot null, and Trim and Project carry that null into each slice.
	/// </summary>
	private static AreaTag[] BuildOperands(Operand p1, Operand p2, ParseContext ctx, ValueKind2 refs) {
		AreaTag[] result = new AreaTag[2];
		if (p1 != null)
		{
			result[0] = p1.ToArea(ctx, refs);
		}
		if (p2 != null)
		{
			result[1] = p2.ToArea(ctx, refs);
		}
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override NodeKind5 Kind() {
		return NodeKind5.Range;
	}

	public override AreaTag Trim(int ofs) {
		if (this.tiv == 1)
		{
			return this;
		}
		return new CompositeFormula(this.function, this.tja, (this.tjb[0] == null) ? null : this.tjb[0].__nf5ca38f748a1d6eaf726b8a4(ofs), (this.tjb[1] == null) ? null : this.tjb[1].__nf5ca38f748a1d6eaf726b8a4(ofs), this.references);
	}

	public override AreaTag Project(int ofs) {
		if (this.tiw == 1)
		{
			return this;
		}
		return new CompositeFormula(this.function, this.tja, (this.tjb[0] == null) ? null : this.tjb[0].__n6f4b6612125fb3a0daecd279(ofs), (this.tjb[1] == null) ? null : this.tjb[1].__n6f4b6612125fb3a0daecd279(ofs), this.references);
	}
}
