using System.IO;

/// <summary>
/// Base class of string encoders.
/// </summary>
internal abstract class StringEncoderBase
{
	private int m_index;

	/// <summary>
	/// Gets or sets the index of the encoder.
	/// </summary>
	internal int Index
	{
		get
		{
			return m_index;
		}
		set
		{
			m_index = value;
		}
	}

	/// <summary>
	/// Gets the description of the encoder.
	/// </summary>
	internal string Describe => string.Format("", m_index);

	protected StringEncoderBase()
	{
	}

	internal abstract string Encode(string text);

	internal abstract string Decode(string text);

	internal abstract void Write(Stream stream, string text);
}
