/*
 * Groups resource collections for content writing: Fonts, Images and Shadings are created on first
 * read and then reused, while ColorSpace and Serial are plain settable values that start as null
 * and zero.
 */
#region Using directives

#endregion

internal class ResourceContainer
{
	#region Fields

	private MarkerSettings _fonts;
	private ImageResources _images;
	private ShadingResources _shadings;
	private ColorSpaceResources _colorSpace;
	private int _serial;

	#endregion

	#region Properties

	internal ColorSpaceResources ColorSpace
	{
		get { return _colorSpace; }
		set { _colorSpace = value; }
	}

	internal int Serial
	{
		get { return _serial; }
		set { _serial = value; }
	}

	internal MarkerSettings Fonts
	{
		get
		{
			if (_fonts == null)
				_fonts = new MarkerSettings();
			return _fonts;
		}
	}

	internal ImageResources Images
	{
		get
		{
			if (_images == null)
				_images = new ImageResources();
			return _images;
		}
	}

	internal ShadingResources Shadings
	{
		get
		{
			if (_shadings == null)
				_shadings = new ShadingResources();
			return _shadings;
		}
	}

	#endregion
}
