internal partial class spr‿
{
	/// <summary>
	/// Keeps the sprᱺ instance that ᜀ() writes into; every stored value stays null until the
	/// matching property id is passed to ᜀ(int, object).
	/// </summary>
	internal spr‿(sprᱺ A_0)
	{
		this.ebu = A_0;
	}

	/// <summary>
	/// Records one property value as a string for later output. Values are cast directly, so an int
	/// id given a value of another boxed type will throw InvalidCastException. A bool value only
	/// counts when it differs from its default. Ids 703, 763, 765 and 766 default to true, and all
	/// others default to false. Non-bool values always count, even for ids that have no case below.
	/// Calling again with the same id overwrites the stored string and counts again.
	/// </summary>
	internal void ᜀ(int propertyId, object value)
	{
		if (value is bool)
		{
			// Example: id 703 with true matches its default and adds nothing; id 701 with true
			// differs from false and adds one.
			bool defaultIsTrue = propertyId == 703 || propertyId == 763 || propertyId == 765 || propertyId == 766;
			if ((bool)value != defaultIsTrue)
			{
				this.setCount++;
			}
		}
		else
		{
			this.setCount++;
		}

		switch (propertyId)
		{
		case 640:
			// Fractional values such as this go through it.ᜁ(value), while integer-encoded ones
			// are cast to int first and go through sprᦠ.ᜍ, it.ᜅ or it.ᜄ.
			this.specularity = it.ᜁ(value);
			break;
		case 641:
			this.diffusity = it.ᜁ(value);
			break;
		case 642:
			this.shininess = sprᦠ.ᜍ((int)value);
			break;
		case 643:
			this.edge = it.ᜅ((int)value);
			break;
		case 644:
			this.foreDepth = it.ᜅ((int)value);
			break;
		case 645:
			this.backDepth = it.ᜅ((int)value);
			break;
		case 646:
			// The enum value is converted by sprᝰ.ᜀ, so the boxed value must be a PlaneType.
			this.plane = sprᝰ.ᜀ((WelriTec.Fields.Shape.PlaneType)value);
			break;
		case 647:
			// The boxed value must be a System.Drawing.Color, or the cast throws.
			this.color = da.ᜁ((System.Drawing.Color)value);
			break;
		case 700:
			// The second argument matches this id's default in the counting rule above: false
			// here, true for 703, 763 and 766.
			this.on = it.ᜁ(value, false);
			break;
		case 701:
			this.metal = it.ᜁ(value, false);
			break;
		case 702:
			this.colorMode = it.ᜀ(value);
			break;
		case 703:
			this.lightFace = it.ᜁ(value, true);
			break;
		case 704:
			this.rotationAngleY = it.ᜁ(value);
			break;
		case 705:
			this.rotationAngleX = it.ᜁ(value);
			break;
		case 706:
			this.orientationX = sprᦠ.ᜍ((int)value);
			break;
		case 707:
			this.orientationY = sprᦠ.ᜍ((int)value);
			break;
		case 708:
			this.orientationZ = sprᦠ.ᜍ((int)value);
			break;
		case 709:
			this.orientationAngle = it.ᜁ(value);
			break;
		case 710:
			this.rotationCenterX = it.ᜁ(value);
			break;
		case 711:
			this.rotationCenterY = it.ᜁ(value);
			break;
		case 712:
			// The Z component uses it.ᜄ, while the X and Y centres use it.ᜁ(value), so it expects
			// an int.
			this.rotationCenterZ = it.ᜄ((int)value);
			break;
		case 713:
			this.renderMode = sprᝰ.ᜀ((WelriTec.Fields.Shape.ThreeDRenderMode)value);
			break;
		case 714:
			this.tolerance = it.ᜁ(value);
			break;
		case 715:
			// The three viewpoint coordinates all use it.ᜄ on an int.
			this.viewpointX = it.ᜄ((int)value);
			break;
		case 716:
			this.viewpointY = it.ᜄ((int)value);
			break;
		case 717:
			this.viewpointZ = it.ᜄ((int)value);
			break;
		case 718:
			this.viewpointOriginX = it.ᜁ(value);
			break;
		case 719:
			this.viewpointOriginY = it.ᜁ(value);
			break;
		case 720:
			this.skewAngle = it.ᜁ(value);
			break;
		case 721:
			this.skewAmount = it.ᜁ((int)value);
			break;
		case 722:
			this.brightness = it.ᜁ(value);
			break;
		case 723:
			this.lightPositionX = sprᦠ.ᜍ((int)value);
			break;
		case 724:
			this.lightPositionY = sprᦠ.ᜍ((int)value);
			break;
		case 725:
			this.lightPositionZ = sprᦠ.ᜍ((int)value);
			break;
		case 726:
			this.lightLevel = it.ᜁ(value);
			break;
		case 727:
			this.lightPosition2X = sprᦠ.ᜍ((int)value);
			break;
		case 728:
			this.lightPosition2Y = sprᦠ.ᜍ((int)value);
			break;
		case 729:
			this.lightPosition2Z = sprᦠ.ᜍ((int)value);
			break;
		case 730:
			this.lightLevel2 = it.ᜁ(value);
			break;
		case 763:
			this.lockRotationCenter = it.ᜁ(value, true);
			break;
		case 764:
			this.autoRotationCenter = it.ᜁ(value, false);
			break;
		case 765:
			// Only a false value stores anything here, and it stores a fixed string. A true value
			// leaves type unchanged, so it stays null unless false was passed earlier. A non-bool
			// value throws on the cast.
			if (!(bool)value)
			{
				this.type = WelriTec.Collections.ColumnCollection.b("", 4);
			}
			break;
		case 766:
			this.lightHarsh = it.ᜁ(value, true);
			break;
		case 767:
			this.lightHarsh2 = it.ᜁ(value, false);
			break;
		// Unknown ids store nothing, though the counting step above may still have counted them.
		default:
			break;
		}
	}

	/// <summary>
	/// Writes the collected values into ebu, but only after at least one call to ᜀ(int, object) has
	/// counted. It starts with ebu.ᜉ, then writes each stored string in a fixed sequence and ends
	/// with ebu.ᜈ. Paired values go through ebu.ᜂ and coordinate triples through the three-value
	/// ebu.ᜀ. Any property that was never set is passed as null.
	/// </summary>
	internal void ᜀ()
	{
		int stringKey = 15;
		// When every call supplied only bools equal to their defaults, or no call was made, ebu is
		// not touched at all.
		if (this.setCount <= 0)
		{
			return;
		}
		this.ebu.ᜉ(WelriTec.Collections.ColumnCollection.b("", stringKey));
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.specularity);
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.diffusity);
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.shininess);
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.edge);
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.foreDepth);
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.backDepth);
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.plane);
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.color);
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.on);
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.metal);
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.lightFace);
		// Note the order: X before Y here, although the setters take 705 for X and 704 for Y.
		this.ebu.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.rotationAngleX, this.rotationAngleY);
		this.ebu.ᜀ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.orientationX, this.orientationY, this.orientationZ);
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.orientationAngle);
		this.ebu.ᜀ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.rotationCenterX, this.rotationCenterY, this.rotationCenterZ);
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.renderMode);
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.tolerance);
		this.ebu.ᜀ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.viewpointX, this.viewpointY, this.viewpointZ);
		this.ebu.ᜂ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.viewpointOriginX, this.viewpointOriginY);
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.skewAngle);
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.skewAmount);
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.brightness);
		this.ebu.ᜀ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.lightPositionX, this.lightPositionY, this.lightPositionZ);
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.lightLevel);
		this.ebu.ᜀ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.lightPosition2X, this.lightPosition2Y, this.lightPosition2Z);
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.lightLevel2);
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.lockRotationCenter);
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.autoRotationCenter);
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.type);
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.lightHarsh);
		this.ebu.ᜁ(WelriTec.Collections.ColumnCollection.b("", stringKey), this.lightHarsh2);
		this.ebu.ᜈ();
	}

	/// <summary>
	/// Counts the calls to ᜀ(int, object) that supplied a non-default value. It starts at zero, and
	/// ᜀ() writes output only when the count is positive.
	/// </summary>
	private int setCount;

	private string specularity;

	private string diffusity;

	private string shininess;

	private string edge;

	private string foreDepth;

	private string backDepth;

	private string plane;

	private string color;

	private string on;

	private string metal;

	private string colorMode;

	private string lightFace;

	private string rotationAngleY;

	private string rotationAngleX;

	private string orientationX;

	private string orientationY;

	private string orientationZ;

	private string orientationAngle;

	private string rotationCenterX;

	private string rotationCenterY;

	private string rotationCenterZ;

	private string renderMode;

	private string tolerance;

	private string viewpointX;

	private string viewpointY;

	private string viewpointZ;

	private string viewpointOriginX;

	private string viewpointOriginY;

	private string skewAngle;

	private string skewAmount;

	private string brightness;

	private string lightPositionX;

	private string lightPositionY;

	private string lightPositionZ;

	private string lightLevel;

	private string lightPosition2X;

	private string lightPosition2Y;

	private string lightPosition2Z;

	private string lightLevel2;

	private string lockRotationCenter;

	private string autoRotationCenter;

	/// <summary>
	/// Set only by id 765 with a false value.
	/// </summary>
	private string type;

	private string lightHarsh;

	private string lightHarsh2;
}
