/// <summary>
/// Replaces yam(), yan() and yao() with one weighted sum (0.299, 0.587, 0.114), truncated to int,
/// keeping yal(); 10, 20, 30 gives 18.
/// </summary>
internal class GrayscaleFilter : FactoryBase, IFactory
{
		public override Color4 __n4e07408562bedb8b60ce05c1(Color4 A_0)
		{
			double gray = 0.299 * A_0.yam() + 0.587 * A_0.yan() + 0.114 * A_0.yao();
			return new Color4(A_0.yal(), (int)gray, (int)gray, (int)gray);
		}

		public override IFactory __n4e07408562bedb8b60ce05c1()
		{
			return new GrayscaleFilter();
		}
}
