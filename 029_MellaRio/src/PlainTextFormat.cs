using System.Text;

internal class PlainTextFormat : ExpressionBase {
	[System.Runtime.CompilerServices.SpecialName]
	public override byte ByteSize() {
		return 16;
	}

	public override void __n5feceb66ffc86f38d952786c(StringBuilder yp1y, ParseContext ctx) {
		yp1y.Append(ctx.arsc());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int __n5feceb66ffc86f38d952786c() {
		return 6;
	}

	public override Operand Bind(ParseContext ctx) {
		return this;
	}

	protected override Operand __n5feceb66ffc86f38d952786c(ParseContext ctx) {
		return this;
	}

	public override AreaTag __n5feceb66ffc86f38d952786c(ParseContext ctx, ValueKind2 refs) {
		return new spr4965(this, ctx, refs);
	}
}
