/// <summary>
/// Light source whose direction depends only on azimuth and elevation, never on the point being
/// lit. The constructor converts both angles from degrees to radians (the constant is pi/180) and
/// caches one unit direction vector. GetDirection and BuildDirections hand out that vector for any
/// position.
/// </summary>
internal class DirectionalLight : RgbColor, IColorMath
{
	private float azimuth;

	private float elevation;

	private float directionX;

	private float directionY;

	private float directionZ;

	public DirectionalLight(float azimuth, float elevation, System.Drawing.Color color) : base(color)
	{
		this.azimuth = azimuth;
		this.elevation = elevation;
		// For example, azimuth 90 and elevation 0 give roughly (0, 1, 0), while elevation 90 gives
		// roughly (0, 0, 1) whatever the azimuth.
		directionX = (float)System.Math.Cos(0.017453292519943295 * (double)azimuth) * (float)System.Math.Cos(0.017453292519943295 * (double)elevation);
		directionY = (float)System.Math.Sin(0.017453292519943295 * (double)azimuth) * (float)System.Math.Cos(0.017453292519943295 * (double)elevation);
		directionZ = (float)System.Math.Sin(0.017453292519943295 * (double)elevation);
	}

	public override bool IsDirectional()
	{
		return true;
	}

	public virtual float GetAzimuth()
	{
		return azimuth;
	}

	public virtual float GetElevation()
	{
		return elevation;
	}

	public virtual void GetDirection(float x, float y, float z, float[] direction)
	{
		direction[0] = directionX;
		direction[1] = directionY;
		direction[2] = directionZ;
	}

	public override float[][] BuildDirections(float x, float y, float z, int count, float[][] normals, float[][] result)
	{
		float[][] array2 = result;
		if (array2 == null)
		{
			// Without a result array, every row refers to one shared three-element array, so
			// writing into one row changes all of them.
			array2 = new float[count][];
			float[] array = new float[3];
			array[0] = directionX;
			array[1] = directionY;
			array[2] = directionZ;
			for (int i = 0; i < count; i++)
			{
				array2[i] = array;
			}
		}
		else
		{
			float num2 = directionX;
			float num3 = directionY;
			float num4 = directionZ;
			for (int j = 0; j < count; j++)
			{
				array2[j][0] = num2;
				array2[j][1] = num3;
				array2[j][2] = num4;
			}
		}
		return array2;
	}
}
