/*
 * Holds a set of layout settings as plain fields behind get/set method pairs. Each setter
 * overwrites its field with no validation and no effect on any other field.
 */
using System.Timers;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using System.Windows;

using LanvoDex;

using System.Security.Permissions;
using System.ComponentModel.Design;
using LanvoDex.Widget;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Xsl;
using LanvoDex.Graphics;
using Microsoft.Win32;
using LanvoDex.Actions;
using Spire.License;

internal class LayoutOptions2
{
	/// <summary>
	/// Defaults to 1.5. The setter accepts any float, including zero or negative values.
	/// </summary>
	private float lineSpacingFactor = 1.5f;

	/// <summary>
	/// Kerning and justification start enabled. Every other flag starts false, and recognitionMode
	/// starts at its enum's zero value.
	/// </summary>
	private bool kerningEnabled = true;

	private RecognitionMode recognitionMode;

	private bool flowEnabled;

	private bool justify = true;

	/// <summary>
	/// Starts null, so GetRenderContext returns null until SetRenderContext is called.
	/// </summary>
	private IErrorHandler renderContext = null;

	private bool autoWrap;

	private bool splitLines;

	private bool compact;

	public bool GetCompact()
	{
		return compact;
	}

	public void SetCompact(bool value)
	{
		compact = value;
	}

	public void SetRecognitionMode(RecognitionMode value)
	{
		recognitionMode = value;
	}

	public RecognitionMode GetRecognitionMode()
	{
		return recognitionMode;
	}

	public void SetFlowEnabled(bool value)
	{
		flowEnabled = value;
	}

	public bool GetFlowEnabled()
	{
		return flowEnabled;
	}

	public bool GetJustify()
	{
		return justify;
	}

	public void SetJustify(bool value)
	{
		justify = value;
	}

	public object GetRenderContext()
	{
		return renderContext;
	}

	/// <summary>
	/// Takes an object but stores it as IErrorHandler. A value of any other type makes the cast
	/// throw InvalidCastException, while null is stored as is.
	/// </summary>
	public void SetRenderContext(object value)
	{
		renderContext = (IErrorHandler)value;
	}

	public bool GetAutoWrap()
	{
		return autoWrap;
	}

	public void SetAutoWrap(bool value)
	{
		autoWrap = value;
	}

	public float GetLineSpacingFactor()
	{
		return lineSpacingFactor;
	}

	public void SetLineSpacingFactor(float value)
	{
		lineSpacingFactor = value;
	}

	public bool GetKerningEnabled()
	{
		return kerningEnabled;
	}

	public void SetKerningEnabled(bool value)
	{
		kerningEnabled = value;
	}

	public bool GetSplitLines()
	{
		return splitLines;
	}

	public void SetSplitLines(bool value)
	{
		splitLines = value;
	}
}
