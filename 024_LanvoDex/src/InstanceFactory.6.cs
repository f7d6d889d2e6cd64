/// <summary>
/// A color filter whose CreateInstance override returns a new, parameterless instance of this
/// class.
/// </summary>
internal class InstanceFactory : ColorFilterBase, IColorFilter
{
	public override IColorFilter CreateInstance()
	{
		return new InstanceFactory();
	}

	public InstanceFactory()
	{
	}
}
