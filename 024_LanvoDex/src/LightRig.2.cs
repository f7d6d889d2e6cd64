/*
 * Plain holder for a light rig's scene, direction and type. Each is exposed as a getter and setter
 * method pair that reads or writes one field directly, with no validation and no link between the
 * three values.
 */
#region Using Directives





#endregion Using Directives

internal class LightRig
{
	/// <summary>
	/// Stays null until the setter is called, since nothing else assigns it.
	/// </summary>
	private LightScene scene;

	/// <summary>
	/// Starts at the enum's zero value until a setter assigns it, as does the type field below.
	/// </summary>
	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlLightRigDirection direction;

	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlLightRigType type;

	[global::System.Runtime.CompilerServices.SpecialName]
	internal LightScene Scene()
	{
		return scene;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void Scene(LightScene A_0)
	{
		scene = A_0;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlLightRigDirection Direction()
	{
		return direction;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void Direction(LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlLightRigDirection A_0)
	{
		direction = A_0;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlLightRigType Type()
	{
		return type;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void Type(LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlLightRigType A_0)
	{
		type = A_0;
	}
}
