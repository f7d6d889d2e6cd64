/*
 * Gives a typed view of a shape's fill settings, which are kept in an IShapeAttributeStore under
 * integer property ids. Every getter fetches the stored object and casts it to the expected type.
 * Fractional values are written as ints through UnitConverter.DoubleToFixed and read back with
 * FixedToDouble. The setters for opacity, focus and brightness reject values outside 0 to 1 before
 * anything is written, and rotation is limited to -100 to 100.
 */
using System;
using System.Drawing;
using Spire.CompoundFile.Doc;
using FillType = WelriTec.Fields.Shape.FillType;
using FillDimensionType = WelriTec.Fields.Shape.FillDimensionType;

internal partial class ShapeFill2
{
	private readonly IShapeAttributeStore dataStore;

	internal ShapeFill2(IShapeAttributeStore store)
	{
		dataStore = store;
	}

	internal void SavePicture(byte[] data)
	{
		// The picture data is stored under 4111, the same id GetPictureData reads, and then the
		// fill type switches to Picture.
		SetProperty(4111, data);
		SetFillType(FillType.Picture);
	}

	internal FillType GetFillType()
	{
		return (FillType)GetProperty(384);
	}

	internal void SetFillType(FillType value)
	{
		SetProperty(384, value);
	}

	internal bool GetHasFillDimension()
	{
		// Returns true for any stored value except Default; the setter writes Max for true and
		// Auto for false.
		return (FillDimensionType)GetProperty(405) != FillDimensionType.Default;
	}

	internal void SetHasFillDimension(bool value)
	{
		SetProperty(405, value ? FillDimensionType.Max : FillDimensionType.Auto);
	}

	public Color GetForeColor()
	{
		return GetForeColorValue();
	}

	public void SetForeColor(Color value)
	{
		SetForeColorValue(value);
	}

	internal Color GetForeColorValue()
	{
		return (Color)GetProperty(385);
	}

	internal void SetForeColorValue(Color value)
	{
		SetProperty(385, value);
	}

	internal Color GetBackColor()
	{
		return GetBackColorValue();
	}

	internal void SetBackColor(Color value)
	{
		SetBackColorValue(value);
	}

	internal Color GetBackColorValue()
	{
		return (Color)GetProperty(387);
	}

	internal void SetBackColorValue(Color value)
	{
		SetProperty(387, value);
	}

	public double GetOpacity()
	{
		return UnitConverter.FixedToDouble((int)GetProperty(386));
	}

	public void SetOpacity(double value)
	{
		SetFractionProperty(value, 386);
	}

	internal double GetSecondaryOpacity()
	{
		return UnitConverter.FixedToDouble((int)GetProperty(388));
	}

	internal void SetSecondaryOpacity(double value)
	{
		SetFractionProperty(value, 388);
	}

	private void SetFractionProperty(double value, int propertyId)
	{
		// The range is inclusive: 0.5 passes and is stored as fixed-point, while 1.2 throws and
		// leaves the property unchanged.
		if (value < 0.0 || value > 1.0)
		{
			throw new ArgumentOutOfRangeException(ClipboardData.b("蛀蓅焨甪牬䨯杲櫴䬰潬糢䔶≸㗺킼䚾橀윂䬶ㅈ㵊舌輎책㩐消檔긖험㨚弜謞࠺䨠᥺渤ㅦ歨ၪ丬訮䤰Ḳ", 11));
		}
		SetProperty(propertyId, UnitConverter.DoubleToFixed(value));
	}

	internal int GetRotation()
	{
		return (int)GetProperty(396);
	}

	internal void SetRotation(int value)
	{
		// Rotation is stored as the raw int, with no fixed-point conversion; -100 and 100
		// themselves are accepted.
		if (value < -100 || value > 100)
		{
			throw new ArgumentOutOfRangeException(ClipboardData.b("蛀蓅焨甪牬䨯杲櫴䬰潬糢䔶≸㗺킼䚾橀윂䬶ㅈ㵊舌輎책㩐消檔긖험㨚弜謞࠺䨠᥺渤ㅦ歨ၪ丬訮䤰Ḳ", 10));
		}
		SetProperty(396, value);
	}

	internal double GetFocus()
	{
		return UnitConverter.FixedToDouble((int)GetProperty(397));
	}

	internal void SetFocus(double value)
	{
		// This is the same inclusive 0 to 1 check as SetFractionProperty, done inline.
		if (value < 0.0 || value > 1.0)
		{
			throw new ArgumentOutOfRangeException(ClipboardData.b("蛀蓅焨甪牬䨯杲櫴䬰潬糢䔶≸㗺킼䚾橀윂䬶ㅈ㵊舌輎책㩐消檔긖험㨚弜謞࠺䨠᥺渤ㅦ歨ၪ丬訮䤰Ḳ", 16));
		}
		SetProperty(397, UnitConverter.DoubleToFixed(value));
	}

	internal double GetBrightness()
	{
		return UnitConverter.FixedToDouble((int)GetProperty(398));
	}

	internal void SetBrightness(double value)
	{
		if (value < 0.0 || value > 1.0)
		{
			throw new ArgumentOutOfRangeException(ClipboardData.b("蛀蓅焨甪牬䨯杲櫴䬰潬糢䔶≸㗺킼䚾橀윂䬶ㅈ㵊舌輎책㩐消檔긖험㨚弜謞࠺䨠᥺渤ㅦ歨ၪ丬訮䤰Ḳ", 8));
		}
		SetProperty(398, UnitConverter.DoubleToFixed(value));
	}

	internal FontEntry[] GetGradientStops()
	{
		// The object stored under 407 must be a FontEntry array or null, or the cast throws.
		return (FontEntry[])GetProperty(407);
	}

	internal double GetAngle()
	{
		return UnitConverter.FixedToDouble((int)GetProperty(395));
	}

	internal void SetAngle(double value)
	{
		// There is no range check here, unlike the other fixed-point setters.
		SetProperty(395, UnitConverter.DoubleToFixed(value));
	}

	public bool GetFilled()
	{
		// This is an unboxing cast, so the stored object must be a boxed bool.
		return (bool)GetProperty(443);
	}

	public void SetFilled(bool value)
	{
		SetProperty(443, value);
	}

	public byte[] GetPictureData()
	{
		return (byte[])GetProperty(4111);
	}

	private object GetProperty(int propertyId)
	{
		return dataStore.__nd4735e3a265e16eee03f5971(propertyId);
	}

	private void SetProperty(int propertyId, object value)
	{
		dataStore.__n5feceb66ffc86f38d952786c(propertyId, value);
	}
}
