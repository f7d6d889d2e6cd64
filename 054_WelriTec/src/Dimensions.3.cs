/*
 * Holds a width and a height as floats, set once in the constructor and read through getters.
 */
using System.Security;

internal class Dimensions
{
	internal Dimensions(float width, float height)
	{
		this.width = width;
		this.height = height;
	}

	internal float Width
	{
		get
		{
			return this.width;
		}
	}

	internal float Height
	{
		get
		{
			return this.height;
		}
	}

	private float width;

	private float height;
}
