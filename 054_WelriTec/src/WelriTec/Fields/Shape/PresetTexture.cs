namespace WelriTec.Fields.Shape
{
	/// <summary>
	/// Texture of a shape fill; Custom is a texture from an image of its own.
	/// </summary>
	public enum PresetTexture
	{
		Custom = -1
	}
}
