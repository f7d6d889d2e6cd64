/// <summary>
/// A CSS value with no state, whose Copy just returns a new instance.
/// </summary>
internal class DefaultEffectFactory : CssValueBase, ICssValueCopy
{
	public override ICssValueCopy Copy()
	{
		return new DefaultEffectFactory();
	}
}
