/*
 * Exposes a shape's stored properties as typed members over an integer-keyed value bag, and hands
 * the image members to a converter built from the owning document and a reader over that same bag.
 * Distance, colour, opacity, brightness and flag members read and write fixed keys through
 * GetValue and SetValue, converting numbers through UnitConverter and range-checking writes.
 * Opacity and brightness also pass through static mappings between their stored form and a 0 to 1
 * public range. The IIndexedMap members give raw key access to the bag, and a static sorted table
 * maps each border side to its key for the lazily created ShapeBorders.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using WelriTec.Collections;
using WelriTec.Fields.Shape;
using WelriTec.Documents;


using System.Collections;
using WelriTec.Fields;
using WelriTec.Documents;
using System.IO;


internal partial class ShapeProperties2 : IIndexedMap, IPictureData
{
	internal const double ZeroValue = 0;
	internal const double OneValue = 1;
	internal const double NegativeHalf = -0.5;
	internal const double PositiveHalf = 0.5;
	private readonly IValueBag _values;
	private ShapeBorders _borders;
	/// <summary>
	/// Shared by all instances, filled once in the static constructor, and returned as the same
	/// list object by SortedValues.
	/// </summary>
	private static readonly System.Collections.SortedList _borderKeys;
	
	
	
	
	private readonly ByteArrayConverter _imageData;
	
	internal ShapeProperties2(IValueBag values, WelriTec.Document document)
	{
		_values = values;
		// The converter reads through a PropertyReader over the same bag this class writes by key.
		_imageData = new ByteArrayConverter(document, new PropertyReader(values));
	}
	public void SetImage(System.Drawing.Image image)
	{
		_imageData.ftt(image);
	}
	public void AssignStream(System.IO.Stream stream)
	{
		_imageData.ftu(stream);
	}
	public void SetImage(string path)
	{
		_imageData.ftv(path);
	}
	public System.Drawing.Image GetImage()
	{
		return _imageData.ftw();
	}
	
	
	public System.IO.Stream GetStream()
	{
		return _imageData.ftx();
	}
	public byte[] GetBytes()
	{
		return _imageData.fty();
	}
	public void SetImage(System.IO.Stream stream)
	{
		_imageData.ftt(stream);
	}
	public void AssignPath(string path)
	{
		_imageData.ftz(path);
	}
	
	public byte[] ImageContent
	{
		get { return _imageData.fuc(); }
		set { _imageData.ftz(value); }
	}
	
	
	
	
	public bool IsCompressed
	{
		get { return _imageData.ftv(); }
	}
	
	
	
	
	
	
	
	
	
	public WelriTec.Fields.Shape.ImageSize CropSize
	{
		get { return _imageData.fud(); }
	}
	
	public WelriTec.Documents.BlipImageType ImageType
	{
		get { return _imageData.fue(); }
	}
	
	
	internal WelriTec.Documents.ImageFormat ImageFileFormat
	{
		get { return _imageData.ftz(); }
	}
	internal void SetImageBytes(byte[] bytes)
	{
		_imageData.fua(bytes);
	}
	
	public bool IsLinked
	{
		get { return _imageData.fuf(); }
	}
	
	public bool HasCrop
	{
		get { return _imageData.fug(); }
	}
	
	public string FileName
	{
		get { return _imageData.fub(); }
		set
		{
			StringHelper.gnl(value, "pRetVal");
			SetValue(4103, value);
		}
	}
	
	public string LinkedFileName
	{
		set { _imageData.fua(value); }
	}
	
	public string Description
	{
		get { return (string)GetValue(4103); }
	}
	
	public double DistanceTop
	{
		get { return GetDistance(256); }
		set { SetDistance(256, value); }
	}
	
	public double DistanceLeft
	{
		get { return GetDistance(257); }
		set { SetDistance(257, value); }
	}
	
	public double DistanceBottom
	{
		get { return GetDistance(258); }
		set { SetDistance(258, value); }
	}
	
	public double DistanceRight
	{
		get { return GetDistance(259); }
		set { SetDistance(259, value); }
	}
	
	internal ShapeDistances GetDistances()
	{
		// Arguments go in bottom, right, top, left order, not the order in which the properties
		// are declared.
		return new ShapeDistances(DistanceBottom, DistanceRight, DistanceTop, DistanceLeft);
	}
	
	private double GetDistance(int key)
	{
		// The stored object is unboxed straight to int, so a null or non-int entry makes the read
		// throw.
		return UnitConverter.efn((int)GetValue(key));
	}
	
	private void SetDistance(int key, double value)
	{
		// Only -1 through 1 inclusive is accepted, and both checks run before conversion, so a
		// rejected value is never written.
		if (value > 1) throw new ArgumentOutOfRangeException("pRetVal");
		if (value < -1) throw new ArgumentOutOfRangeException("pRetVal");

		SetValue(key, UnitConverter.efd(value));
	}
	
	
	internal ShapeBorders Borders
	{
		get
		{
			// Created on first access and cached, so later calls return the same ShapeBorders
			// wrapping this instance.
			if (_borders == null)
			{
				_borders = new ShapeBorders(this);
			}

			return _borders;
		}
	}
	
	public System.Drawing.Color Color
	{
		get { return StoredColor; }
		set { StoredColor = value; }
	}
	
	internal System.Drawing.Color StoredColor
	{
		get { return (System.Drawing.Color)GetValue(263); }
		set { SetValue(263, value); }
	}
	
	public double Opacity
	{
		// The converted stored value is centred on zero: 0.2 reads as 0.7, and a value outside
		// -0.5 to 0.5 makes ToUnsignedRatio throw.
		get { return ToUnsignedRatio(UnitConverter.efn((int)GetValue(265))); }
		set
		{
			if (value > 1 || value < 0) throw new ArgumentOutOfRangeException("pRetVal");

			// Writing 0.7 stores the converted form of 0.2; 0 and 1 store -0.5 and 0.5.
			SetValue(265, UnitConverter.efd(ToSignedRatio(value)));
		}
	}
	
	public double Brightness
	{
		// 0.6 stored reads as 0.3, and 2 reads as 0.75.
		get { return ApplyCurveFactor(UnitConverter.efn((int)GetValue(264))); }
		set
		{
			if (value > 1 || value < 0) throw new ArgumentOutOfRangeException("pRetVal");

			// The inverse mapping: 0.3 stores 0.6, 0.75 stores 2, and 1 stores Double.MaxValue
			// before conversion.
			SetValue(264, UnitConverter.efd(InvertCurveFactor(value)));
		}
	}
	
	public bool IsAspectLocked
	{
		get { return (bool)GetValue(318); }
		set { SetValue(318, value); }
	}
	
	public bool IsBehindText
	{
		get { return (bool)GetValue(317); }
		set { SetValue(317, value); }
	}
	
	internal static double ToUnsignedRatio(double value)
	{
		if (value > 0.5 || value < -0.5) throw new ArgumentOutOfRangeException("pRetVal");

		return value + 0.5;
	}
	
	internal static double ToSignedRatio(double value)
	{
		if (value > 1 || value < 0) throw new ArgumentOutOfRangeException("pRetVal");

		return value - 0.5;
	}
	
	internal static double ApplyCurveFactor(double value)
	{
		if (value < 0) throw new ArgumentOutOfRangeException("pRetVal");

		// Halves values up to 1, then rises toward 1 as the value grows. Both branches give 0.5 at
		// 1, so the curve has no jump; 4 gives 3.5 / 4 = 0.875.
		return value <= 1 ? value / 2 : (value - 0.5) / value;
	}
	
	internal static double InvertCurveFactor(double value)
	{
		if (value > 1 || value < 0) throw new ArgumentOutOfRangeException("pRetVal");

		// Solving (v - 0.5) / v = value for v gives 0.5 / (1 - value), so 0.875 maps back to 4.
		// Value 1 has no finite result and returns Double.MaxValue.
		return value <= 0.5 ? value * 2 : (value < 1 ? 0.5 / (1 - value) : Double.MaxValue);
	}
	
	internal bool HasStoredColor
	{
		// Uses GetItem, the lookup that IIndexedMap.GetByIndex exposes, rather than the FindValue
		// lookup that Color reads through.
		get { return _values.GetItem(263) != null; }
	}
	
	internal bool HasImageContent
	{
		get
		{
			// Null and empty content both count as no image; the getter is called twice, so the
			// converter runs twice per check.
			if (ImageContent == null) return false;
			return ImageContent.Length > 0;
		}
	}
	
	
	
	private object GetValue(int key)
	{
		return _values.FindValue(key);
	}
	
	private void SetValue(int key, object value)
	{
		_values.SetItem(key, value);
	}
	
	object IIndexedMap.GetByIndex(int key)
	{
		return _values.GetItem(key);
	}
	
	object IIndexedMap.Peek(int key)
	{
		return _values.GetEntry(key);
	}
	
	/// <summary>
	/// Raw writes skip the typed conversions and range checks, so a value of another type here can
	/// make a typed getter's cast throw later.
	/// </summary>
	void IIndexedMap.SetByIndex(int key, object value)
	{
		SetValue(key, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	System.Collections.SortedList IIndexedMap.SortedValues()
	{
		return _borderKeys;
	}

	static ShapeProperties2()
	{
		_borderKeys = new System.Collections.SortedList();
		// Keys 4106 to 4109 are added as top, left, bottom, right, but SortedList orders entries
		// by BorderType value rather than by insertion.
		_borderKeys.Add(WelriTec.Fields.Shape.BorderType.Top, 4106);
		_borderKeys.Add(WelriTec.Fields.Shape.BorderType.Left, 4107);
		_borderKeys.Add(WelriTec.Fields.Shape.BorderType.Bottom, 4108);
		_borderKeys.Add(WelriTec.Fields.Shape.BorderType.Right, 4109);
	}
	internal byte[] ImageRawBytes()
	{
		return _imageData.ftu();
	}
}
