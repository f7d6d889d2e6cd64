/// <summary>
/// Builds an item source whose transform comes from the handle plus a fixed-point matrix made from
/// the dimensions, then writes it through ContentWriter5 only when the render context is an
/// ImageResource.
/// </summary>
internal class AppearanceWriter : RendererBase2
{
	public AppearanceWriter(RenderContext5 A_0)
		: base(A_0)
	{
	}

	protected override void __n5feceb66ffc86f38d952786c(Dimensions A_0, Handle A_1, RenderContext5 A_2)
	{
		IItemSource source = CreateSource(A_1, A_0);
		if (source != null)
		{
			IItem item = null;
			if ((object)A_2 is ImageResource)
			{
				source.tnx = (ImageResource)(object)A_2;
				new ContentWriter5().asfh(source, item, 0, 0);
			}
		}
	}

	private IItemSource CreateSource(Handle A_0, Dimensions A_1)
	{
		IItemSource source = new IItemSource();
		TransformBuilder builder = new TransformBuilder();
		builder.akae(A_0);
		source.tob = builder.akad();
		FixedMatrix matrix = new FixedMatrix();
		// Each entry is scaled by 64 and then by 65536, so a dimension value of 0.5 becomes 0.5 *
		// 64 * 65536 = 2097152.
		matrix.acqe = (long)(A_1.tpu() * 64.0 * 65536.0);
		matrix.acqg = (long)(A_1.tpw() * 64.0 * 65536.0);
		matrix.acqf = (long)(A_1.tpx() * 64.0 * 65536.0);
		matrix.acqh = (long)(A_1.tpz() * 64.0 * 65536.0);
		source.tob.zwl(matrix);
		long num = (long)(A_0.trg().kzv - A_0.tqz());
		num = FixedMath.ifr(num, matrix.acqe);
		source.tob.zwl(-num + (long)(A_1.tpv() * 64.0), (long)(A_1.tpy() * 64.0));
		return source;
	}
}
