using System.IO;
using WelriTec;
using WelriTec.Core;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Core.Escher;

/// <summary>
/// Defines EscherRecord for Client Anchor.
/// </summary>
internal class EscherClientAnchor : EscherRecord
{
	private EscherClientAnchorFlags m_flags;

	/// <summary>
	/// Gets or sets the anchor flags.
	/// </summary>
	internal EscherClientAnchorFlags AnchorFlags
	{
		get
		{
			return m_flags;
		}
		set
		{
			m_flags = value;
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:EscherClientAnchor" /> class.
	/// </summary>
	/// <param name="document">The document.</param>
	internal EscherClientAnchor(Document document) : base(document)
	{
		Header.RecordType = MSOFBT.msofbtClientAnchor;
	}

	protected override void ReadBody(Stream stream)
	{
		base.ReadBody(stream);
	}

	protected override void WriteBody(Stream stream)
	{
		base.WriteBody(stream);
	}
}
