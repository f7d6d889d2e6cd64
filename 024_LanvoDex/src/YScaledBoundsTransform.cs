/// <summary>
/// Rebuilds the input bounds, replacing the second constructor argument with MathHelper.ᜂ of
/// A_0.ᜃ() times ᜂ().ᜀ().
/// </summary>
internal class YScaledBoundsTransform : spr⃐
	{
		public override Bounds Apply(Bounds A_0)
		{
			return new Bounds(A_0.ᜁ(), MathHelper.ᜂ(A_0.ᜃ() * ᜂ().ᜀ()), A_0.ᜇ(), A_0.ᜄ());
		}

		protected override spr⃐ Create()
		{
			return new YScaledBoundsTransform();
		}
	}
