using System;
using LanvoDex.Actions;

/// <summary>
/// Settings for the JPEG encoder.
/// </summary>
internal class EncoderSettings
{
	private int _quality = 75;
	private int _subsampling;
	private bool _progressive;

	/// <summary>
	/// Constructor.
	/// </summary>
	public EncoderSettings(){}

	/// <summary>
	/// Copies the given settings.
	/// </summary>
	/// <param name="settings">Settings to copy.</param>
	internal EncoderSettings(EncoderSettings settings)
	{
		int intMsg = 9;
		if(settings == null) 
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("\x11b3\x4\x3347\x4", intMsg));
		}
		this._quality = settings._quality;
		this._subsampling = settings._subsampling;
		this._progressive = settings._progressive;
	}

	public override bool Equals(object o)
	{
		EncoderSettings settings = o as EncoderSettings;

		if(settings == null) 
		{
			return false;
		}
		else 
		{
			if (this._quality != settings._quality) 
			{
				return false;
			}
			if (this._subsampling != settings._subsampling) 
			{
				return false;
			}
			if (this._progressive != settings._progressive) 
			{
				return false;
			}
			return true;
		}			
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	/// <summary>
	/// Quality property for the encoder.
	/// </summary>
	public int Quality 
	{
		get 
		{
			return _quality;
		}
		set 
		{
			_quality = value;
		}
	}

	/// <summary>
	/// Subsampling property for the encoder.
	/// </summary>
	public int Subsampling 
	{
		get 
		{
			return _subsampling;
		}
		set 
		{
			_subsampling = value;
		}
	}

	/// <summary>
	/// Progressive property for the encoder.
	/// </summary>
	public bool Progressive
	{
		get 
		{
			return _progressive;
		}
		set 
		{
			_progressive = value;
		}
	}
}
