/*
 * Represents one XMP structure element whose element name and namespace are decoded strings. It
 * exposes layout values such as position, size, rotation and opacity as floats, plus a few text
 * values as strings. Every accessor decodes a key, fetches the matching node with
 * GetPropertiesByDDefinitionName and then calls GetFloat, GetString or SetValue on it, so this
 * object caches no value. The text setters reject null with ArgumentNullException before touching
 * any node, while the float setters accept any float. The class adds no setup of its own, since
 * its InitializeEntities override is empty.
 */
using System;

internal class PdfXmpStructure : LanvoDex.Xmp.XmpStructure
{
	#region Entities

	/// <summary>
	/// The element name and namespace are decoded afresh on each call; nothing is stored in fields.
	/// </summary>
	protected override string ElementName()
	{
		int num = 13;
		return LanvoDex.Actions.PdfNamedAction.DecodeString("", num);
	}

	protected override string ElementNamespace()
	{
		int num = 12;
		return LanvoDex.Actions.PdfNamedAction.DecodeString("", num);
	}

	#endregion

	#region Properties

	/// <summary>
	/// Float getters return whatever GetFloat yields for the node. How a missing or non-numeric
	/// value converts is decided by XmpPropertyNode, not here.
	/// </summary>
	public float Top()
	{
		int num = 16;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		return propertiesByDDefinitionName.GetFloat();
	}

	/// <summary>
	/// Because A_0 is a float, this call binds to the float overload of SetValue. The text setters
	/// below bind to the string overload, so the nodes receive values of different types.
	/// </summary>
	public void Top(float A_0)
	{
		int num = 14;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		propertiesByDDefinitionName.SetValue(A_0);
	}

	public float Bottom()
	{
		int num = 19;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		return propertiesByDDefinitionName.GetFloat();
	}

	public void Left(float A_0)
	{
		int num = 1;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		propertiesByDDefinitionName.SetValue(A_0);
	}

	public float Left()
	{
		int num = 0;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		return propertiesByDDefinitionName.GetFloat();
	}

	public void Right(float A_0)
	{
		int num = 5;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		propertiesByDDefinitionName.SetValue(A_0);
	}

	public float Width()
	{
		int num = 12;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		return propertiesByDDefinitionName.GetFloat();
	}

	public void Bottom(float A_0)
	{
		int num = 12;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		propertiesByDDefinitionName.SetValue(A_0);
	}

	public float Height()
	{
		int num = 9;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		return propertiesByDDefinitionName.GetFloat();
	}

	public void Scale(float A_0)
	{
		int num = 2;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		propertiesByDDefinitionName.SetValue(A_0);
	}

	public float Right()
	{
		int num = 9;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		return propertiesByDDefinitionName.GetFloat();
	}

	public void Elevation(float A_0)
	{
		int num = 0;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		propertiesByDDefinitionName.SetValue(A_0);
	}

	public float Rotation()
	{
		int num = 0;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		return propertiesByDDefinitionName.GetFloat();
	}

	public void Rotation(float A_0)
	{
		int num = 3;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		propertiesByDDefinitionName.SetValue(A_0);
	}

	public float Opacity()
	{
		int num = 9;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		return propertiesByDDefinitionName.GetFloat();
	}

	public void Margin(float A_0)
	{
		int num = 9;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		propertiesByDDefinitionName.SetValue(A_0);
	}

	public float Margin()
	{
		int num = 9;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		return propertiesByDDefinitionName.GetFloat();
	}

	public void Height(float A_0)
	{
		int num = 0;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		propertiesByDDefinitionName.SetValue(A_0);
	}

	public float Padding()
	{
		int num = 7;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		return propertiesByDDefinitionName.GetFloat();
	}

	public void Spacing(float A_0)
	{
		int num = 18;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		propertiesByDDefinitionName.SetValue(A_0);
	}

	/// <summary>
	/// String getters return the node's value through GetString and do no null check of their own.
	/// </summary>
	public string Caption()
	{
		int num = 1;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		return propertiesByDDefinitionName.GetString();
	}

	/// <summary>
	/// Rejects null before the lookup, using the same decoded string as the parameter name and as
	/// the property key. An empty string is not rejected and is written as given.
	/// </summary>
	public void RightText(string A_0)
	{
		int num = 14;
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		}
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		propertiesByDDefinitionName.SetValue(A_0);
	}

	public string SpacingText()
	{
		int num = 1;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		return propertiesByDDefinitionName.GetString();
	}

	public void RotationText(string A_0)
	{
		int num = 12;
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		}
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		propertiesByDDefinitionName.SetValue(A_0);
	}

	public string ScaleText()
	{
		int num = 8;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		return propertiesByDDefinitionName.GetString();
	}

	public void LeftText(string A_0)
	{
		int num = 11;
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		}
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		propertiesByDDefinitionName.SetValue(A_0);
	}

	#endregion

	#region .ctor
	/// <summary>
	/// Forwards all six arguments unchanged to XmpStructure, among them the owning metadata and the
	/// XML node. This class stores nothing extra.
	/// </summary>
	internal PdfXmpStructure(LanvoDex.Xmp.XmpMetadata A_0, System.Xml.XmlNode A_1, string A_2, string A_3, string A_4, bool A_5)
		: base(A_0, A_1, A_2, A_3, A_4, A_5)
	{

	}
	#endregion

	#region Methods
	/// <summary>
	/// The body is empty and has no base call, so any entity setup the base version would perform
	/// is skipped for this structure. Properties are reached only through the per-call lookups in
	/// the accessors above.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
	#endregion
}
