/// <summary>
/// Picks the first renderer, in array order, whose two checks accept the first and the second
/// code-name pair, and returns that renderer's value; returns 0 when no renderer matches.
/// </summary>
internal class CompositeMeasurer
{
	internal GlyphRenderer[] Renderers;

	internal CompositeMeasurer(GlyphRenderer[] renderers)
	{
		Renderers = renderers;
	}

	internal virtual float __n5feceb66ffc86f38d952786c(int firstCode, int secondCode, string firstName, string secondName)
	{
		for (int i = 0; i < Renderers.Length; i++)
		{
			if (Renderers[i].__n6b86b273ff34fce19d6b804e(firstCode, firstName) && Renderers[i].__n5feceb66ffc86f38d952786c(secondCode, secondName))
			{
				return Renderers[i].__n5feceb66ffc86f38d952786c();
			}
		}
		return 0f;
	}
}
