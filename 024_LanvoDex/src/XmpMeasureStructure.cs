/*
 * Exposes ten float measures and three strings stored in an XMP structure. Each accessor looks up
 * an XmpValue by a fixed property name through the base GetProperty, then reads it with GetFloat
 * or GetString or writes it with SetValue. The schema prefix and namespace come from the two
 * overrides at the top, and the constructor hands all its arguments to XmpStructure unchanged. The
 * string setters check for null before any lookup, while the float setters do no checks.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;

internal class XmpMeasureStructure : XmpStructure
{
	/// <summary>
	/// Returns a fixed string that the base class uses as the schema prefix.
	/// </summary>
	protected override string SchemaPrefix()
	{
		return "NPT";
	}

	protected override string SchemaNamespace()
	{
		return "dc";
	}

	public float get_Measure1()
	{
		XmpValue value = this.GetProperty("newSample");
		return value.GetFloat();
	}

	public void set_Measure1(float A_0)
	{
		XmpValue value = this.GetProperty("stepCount");
		value.SetValue(A_0);
	}

	public float get_Measure2()
	{
		XmpValue value = this.GetProperty("startFrameCount");
		return value.GetFloat();
	}

	public void set_Measure2(float A_0)
	{
		XmpValue value = this.GetProperty("startTime");
		value.SetValue(A_0);
	}

	public float get_Measure3()
	{
		XmpValue value = this.GetProperty("stopFrameCount");
		return value.GetFloat();
	}

	public void set_Measure3(float A_0)
	{
		XmpValue value = this.GetProperty("stopTime");
		value.SetValue(A_0);
	}

	public float get_Measure4()
	{
		XmpValue value = this.GetProperty("duration");
		return value.GetFloat();
	}

	public void set_Measure4(float A_0)
	{
		XmpValue value = this.GetProperty("endTime");
		value.SetValue(A_0);
	}

	public float get_Measure5()
	{
		XmpValue value = this.GetProperty("endFrameCount");
		return value.GetFloat();
	}

	public void set_Measure5(float A_0)
	{
		XmpValue value = this.GetProperty("endTime");
		value.SetValue(A_0);
	}

	public float get_Measure6()
	{
		// The getter and setter both use tempo, so a value written here reads back through
		// get_Measure6.
		XmpValue value = this.GetProperty("tempo");
		return value.GetFloat();
	}

	public void set_Measure6(float A_0)
	{
		XmpValue value = this.GetProperty("tempo");
		value.SetValue(A_0);
	}

	public float get_Measure7()
	{
		XmpValue value = this.GetProperty("startTime");
		return value.GetFloat();
	}

	public void set_Measure7(float A_0)
	{
		XmpValue value = this.GetProperty("stopTime");
		value.SetValue(A_0);
	}

	public float get_Measure8()
	{
		XmpValue value = this.GetProperty("duration");
		return value.GetFloat();
	}

	public void set_Measure8(float A_0)
	{
		XmpValue value = this.GetProperty("frameCount");
		value.SetValue(A_0);
	}

	public float get_Measure9()
	{
		XmpValue value = this.GetProperty("scale");
		return value.GetFloat();
	}

	public void set_Measure9(float A_0)
	{
		XmpValue value = this.GetProperty("stopFrameCount");
		value.SetValue(A_0);
	}

	public float get_Measure10()
	{
		XmpValue value = this.GetProperty("startFrameCount");
		return value.GetFloat();
	}

	public void set_Measure10(float A_0)
	{
		string text = "valueIsCount";
		XmpValue value = this.GetProperty(text);
		value.SetValue(A_0);
	}

	public string get_Text1()
	{
		XmpValue value = this.GetProperty("startTimecode");
		return value.GetString();
	}

	public void set_Text1(string A_0)
	{
		// Null is rejected with ArgumentNullException before the property is looked up, so nothing
		// is written.
		if (A_0 == null)
		{
			throw new ArgumentNullException("startTimecode");
		}
		XmpValue value = this.GetProperty("startTimecode");
		value.SetValue(A_0);
	}

	public string get_Text2()
	{
		// Reads the same startTimecode property as get_Text1, so a write through either string
		// setter shows up in both getters.
		XmpValue value = this.GetProperty("startTimecode");
		return value.GetString();
	}

	public void set_Text2(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("name");
		}
		XmpValue value = this.GetProperty("startTimecode");
		value.SetValue(A_0);
	}

	public string get_Text3()
	{
		XmpValue value = this.GetProperty("format");
		return value.GetString();
	}

	public void set_Text3(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("XmpConstants.SelectedMediaFormatPropName");
		}
		XmpValue value = this.GetProperty("format");
		value.SetValue(A_0);
	}

	/// <summary>
	/// Passes the metadata, the XML node, the three strings and the flag straight to the base
	/// constructor.
	/// </summary>
	internal XmpMeasureStructure(XmpMetadata A_0, XmlNode A_1, string A_2, string A_3, string A_4, bool A_5) : base(A_0, A_1, A_2, A_3, A_4, A_5)
	{
	}

	/// <summary>
	/// Left empty, so this structure sets up no entities of its own.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
