/*
 * Holds the content type for saved output. The constructor sets it through Initialize, which
 * passes the value to RunTextHelper.ᜁ before storing it, and ContentType only reads it back.
 */
using WelriTec.Collections;

namespace WelriTec.Documents.Convertors;

public class SaveOutputParameters
{
	private byte reservedByte;

	private byte[] reservedBytes;

	private long reservedLong;

	private int[] reservedInts;

	private float[] reservedFloats;

	private string contentType;

	public string ContentType
	{
		get
		{
			return contentType;
		}
	}

	internal SaveOutputParameters(string contentType)
	{
		Initialize(contentType);
	}

	internal void Initialize(string contentType)
	{
		int num = 18;
		RunTextHelper.ᜁ(contentType, ColumnCollection.b("", num));
		this.contentType = contentType;
	}
}
