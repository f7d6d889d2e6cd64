/// <summary>
/// Holds 3D scene settings. The scene properties and light rig are created on first read, so those
/// getters never return null. The camera has no default and stays null until it is set.
/// </summary>
internal class FillStyle2
{
	private Scene3DProperties scene;

	private LightRig lightRig;

	private Camera3D camera;

	[System.Runtime.CompilerServices.SpecialName]
	internal Scene3DProperties ViewCache()
	{
		if (scene == null)
		{
			scene = new Scene3DProperties();
		}
		return scene;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal LightRig LayoutCache()
	{
		if (lightRig == null)
		{
			lightRig = new LightRig();
		}
		return lightRig;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Camera3D ResourceTable()
	{
		return camera;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void ResourceTable(Camera3D value)
	{
		camera = value;
	}
}
