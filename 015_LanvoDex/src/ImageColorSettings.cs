/// <summary>
/// Class, storing image color processing options.
/// </summary>
internal class ImageColorSettings
{
	private readonly float brightness;
	private readonly LanvoDex.General.Paper.Drawing.Images.ImageColorModeCore colorMode;
	private readonly float contrast;

	#region ' Public Class Methods '

	/// <summary>
	/// Initializes a new instance of the <see cref="ImageColorSettings"/> class.
	/// </summary>
	public ImageColorSettings() : this(LanvoDex.General.Paper.Drawing.Images.ImageColorModeCore.None, 0.5f, 0.5f)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ImageColorSettings"/> class.
	/// </summary>
	/// <param name="mode">Mode.</param>
	/// <param name="brightnessValue">Brightness, clamped to the range from 0 to 1.</param>
	/// <param name="contrastValue">Contrast, clamped to the range from 0 to 1.</param>
	public ImageColorSettings(LanvoDex.General.Paper.Drawing.Images.ImageColorModeCore mode, float brightnessValue, float contrastValue)
	{
		colorMode = mode;
		brightness = brightnessValue > 1.0 ? 1.0f : (brightnessValue < 0.0 ? 0.0f : brightnessValue);
		contrast = contrastValue > 1.0 ? 1.0f : (contrastValue < 0.0 ? 0.0f : contrastValue);
	}

	/// <summary>
	/// Gets the mode of processing for colors.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.General.Paper.Drawing.Images.ImageColorModeCore ColorMode()
	{
		return colorMode;
	}

	/// <summary>
	/// Gets the brightness value.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	public float Brightness()
	{
		return brightness;
	}

	/// <summary>
	/// Gets the contrast value.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	public float Contrast()
	{
		return contrast;
	}

	/// <summary>
	/// Returns a value indicating whether current options change nothing.
	/// </summary>
	/// <returns><c>true</c> if the options are neutral, else <c>false</c>.</returns>
	public bool IsNeutral()
	{
		if (!IsNoColorMode(ColorMode()))
		{
			return false;
		}
		if (!IsWithinHalfBand(this.Brightness()))
		{
			return false;
		}
		return IsNearHalf(Contrast());
	}

	#endregion

	#region ' Public Static Class Methods '

	/// <summary>
	/// Returns a value indicating whether mode is not defined.
	/// </summary>
	/// <param name="mode">The processing mode.</param>
	/// <returns><c>true</c> if None, else <c>false</c>.</returns>
	public static bool IsNoColorMode(LanvoDex.General.Paper.Drawing.Images.ImageColorModeCore mode)
	{
		return mode == LanvoDex.General.Paper.Drawing.Images.ImageColorModeCore.None;
	}

	/// <summary>
	/// Returns a value indicating whether the specified value is close to 0.5.
	/// </summary>
	/// <param name="value">The value.</param>
	/// <returns><c>true</c> if the value lies between 0.49 and 0.51, else <c>false</c>.</returns>
	public static bool IsNearHalf(float value)
	{
		return value > 0.49f && value < 0.51f;
	}

	/// <summary>
	/// Returns a value indicating whether <paramref name="value"/> is close to 0.5.
	/// </summary>
	/// <param name="value">The value to determine.</param>
	/// <returns><c>true</c> if the value lies between 0.49 and 0.51, else <c>false</c>.</returns>
	public static bool IsWithinHalfBand(float value)
	{
		return value > 0.49f && value < 0.51f;
	}

	#endregion
}
