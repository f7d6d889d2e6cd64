using System.IO;

/// <summary>
/// PdfPortablePDFException 
/// </summary>
internal class PdfPortablePDFException : IOException
{
	/// <summary>
	/// Initializes a new instance of the
	/// <see cref="PdfPortablePDFException"/> class.
	/// </summary>
	public PdfPortablePDFException()
		: base()
	{
	}


    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="PdfPortablePDFException"/> class.
    /// </summary>
    /// <param name="message"> The message describe the reason
    /// for current exception </param>
    public PdfPortablePDFException(string message) :
        base(message)
	{
	}
}
