using System.Text;

internal class PlainTextFormat : ExpressionBase {
	[System.Runtime.CompilerServices.SpecialName]
	public override byte GetTokenCode() {
		return 16;
	}

	public override void AppendOperator(StringBuilder yp1y, ParseContext ctx) {
		yp1y.Append(ctx.GetListSeparator());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetPrecedence() {
		return 6;
	}

	public override Operand Simplify(ParseContext ctx) {
		return this;
	}

	protected override Operand Compute(ParseContext ctx) {
		return this;
	}

#if MELLARIO_ARRAYAREA_UNUSED // union area spr4965, declared nowhere: reached by no built path
	public override AreaTag ToArea(ParseContext ctx, ValueKind2 refs) {
		return new spr4965(this, ctx, refs);
	}
#endif
}
