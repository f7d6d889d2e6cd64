/*
 * Exposes conversion options through get and set pairs, each forwarding straight to one
 * ConversionOptionsStore held in settingsCore, with no validation or state of its own. Only the
 * recognition mode and the recognition source are converted on the way through; every other value
 * passes unchanged.
 */
using LanvoDex.General.Paper.Word.Doc;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class ConversionSettings
{
	/// <summary>
	/// Created with the instance and internal and not readonly, so other code in the assembly can
	/// read or replace the store directly, and every accessor here sees those changes.
	/// </summary>
	internal ConversionOptionsStore settingsCore = new ConversionOptionsStore();

	[System.Runtime.CompilerServices.SpecialName]
	public void SetRecognitionMode(DocRecognitionMode mode)
	{
		// Enum-to-enum cast by underlying number, so a DocRecognitionMode value becomes the
		// RecognitionMode with the same number, whether or not that enum defines it.
		settingsCore.SetRecognitionMode((RecognitionMode)mode);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public DocRecognitionMode GetRecognitionMode()
	{
		return (DocRecognitionMode)settingsCore.GetRecognitionMode();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetAutoDetect(bool value)
	{
		settingsCore.SetAutoDetect(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsAlignmentEnabled()
	{
		return settingsCore.IsAlignmentEnabled();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsOcrEnabled()
	{
		return settingsCore.IsOcrEnabled();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPreserveFormatting(bool value)
	{
		settingsCore.SetPreserveFormatting(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public object GetRecognitionSource()
	{
		return settingsCore.GetRecognitionSource();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetRecognitionSource(object source)
	{
		// A non-null object that is not an IExceptionMapper throws InvalidCastException here,
		// while null passes through the cast.
		settingsCore.SetRecognitionSource((IExceptionMapper)source);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsTableDetectionEnabled()
	{
		return settingsCore.IsTableDetectionEnabled();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTableDetection(bool value)
	{
		settingsCore.SetTableDetection(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float GetConfidenceThreshold()
	{
		return settingsCore.GetConfidenceThreshold();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetConfidenceThreshold(float value)
	{
		settingsCore.SetConfidenceThreshold(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetAutoDetect()
	{
		return settingsCore.GetAutoDetect();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetOcrEnabled(bool value)
	{
		settingsCore.SetOcrEnabled(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsLayoutAnalysisEnabled()
	{
		return settingsCore.IsLayoutAnalysisEnabled();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLayoutAnalysis(bool value)
	{
		settingsCore.SetLayoutAnalysis(value);
	}
}
