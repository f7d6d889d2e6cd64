/// <summary>
/// Stores three float coordinates that start at zero unless given to the constructor, with plain
/// get/set access and no checks. Accept passes the vector itself to the visitor's
/// __n5feceb66ffc86f38d952786c method.
/// </summary>
internal class Vector3 : VectorBase
{
	private float x;
	private float y;
	private float z;


	public Vector3()
	{
		X = 0;
		Y = 0;
		Z = 0;
	}


	public Vector3( float xValue, float yValue, float zValue )
	{
		X = xValue;
		Y = yValue;
		Z = zValue;
	}
	

	public float X
	{
		get
		{
			return x;
		}

		set
		{
			x = value;
		}
	}


	public float Y
	{
		get
		{
			return y;
		}

		set
		{
			y = value;
		}
	}


	public float Z
	{
		get
		{
			return z;
		}

		set
		{
			z = value;
		}
	}



    public override void Accept( IElementVisitor visitor )
    {
        visitor.__n5feceb66ffc86f38d952786c( this );
    }
}
