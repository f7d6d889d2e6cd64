/// <summary>
/// Converts between an integer code and a handle position type plus argument. Codes 0, 1 and 2
/// become LeftTop, RightBottom and Center. Codes 3 to 132 become Formula with the code minus 3 as
/// argument, and any other code becomes Adjust with the code minus 256. Encode reverses each
/// mapping, so for example 260 becomes Adjust with argument 4 and encodes back to 260.
/// </summary>
class Marker 
{		
	private readonly WelriTec.Fields.Shape.HandlePositionType positionType;
	private readonly int argument;
	internal Marker()
		: this(WelriTec.Fields.Shape.HandlePositionType.Unknown, 0)
	{
	}
	internal Marker(WelriTec.Fields.Shape.HandlePositionType type, int index)
	{
		positionType = type;
		argument = index;
	}
	internal Marker(int measuringType)
	{
		argument = 0;
		switch(measuringType)
		{
			case 0:
			{
				positionType = WelriTec.Fields.Shape.HandlePositionType.LeftTop;
				break;
			}
			case 1:
			{
				positionType = WelriTec.Fields.Shape.HandlePositionType.RightBottom;
				break;
			}
			case 2:
			{
				positionType = WelriTec.Fields.Shape.HandlePositionType.Center;
				break;
			}
			default:
			{
				// At the edges, 3 gives Formula 0 and 132 gives Formula 129. 133 falls through to
				// Adjust -123, and a negative code such as -1 gives Adjust -257.
				if(measuringType >= 3 && measuringType <= 132)
				{
					positionType = WelriTec.Fields.Shape.HandlePositionType.Formula;
					argument = measuringType - 3;
				}
				else
				{
					positionType = WelriTec.Fields.Shape.HandlePositionType.Adjust;
					argument = measuringType - 256;
				}
				break;
			}
		}
	}

	internal int Encode
	{
		get
		{
			switch(positionType)
			{
				case WelriTec.Fields.Shape.HandlePositionType.LeftTop:
				{
					return 0;
				}
				case WelriTec.Fields.Shape.HandlePositionType.RightBottom:
				{
					return 1;
				}
				case WelriTec.Fields.Shape.HandlePositionType.Center:
				{
					return 2;
				}
				case WelriTec.Fields.Shape.HandlePositionType.Formula:
				{
					return 3 + argument;
				}
				case WelriTec.Fields.Shape.HandlePositionType.Adjust:
				{
					return 256 + argument;
				}
				default:
				{
					// Unknown and any type not listed above encode as the argument alone.
					return argument;
				}
			}
		}
	}
	
	internal WelriTec.Fields.Shape.HandlePositionType PositionType
	{
		get
		{
			return positionType;
		}
	}

	internal int Argument
	{
		get
		{
			return argument;
		}
	}
}
