/*
 * Holds a name, content type, relationship id, byte data and a loaded flag, each read and written
 * through a same-named pair of methods.
 */
using WelriTec;

internal class PackagePartInfo
{
	private bool isLoaded;

	private string name = "";

	private string contentType = "";

	private string relationshipId = "";

	/// <summary>
	/// Starts as EmptyBytes, and the setter rejects null, so Data() never returns null.
	/// </summary>
	private byte[] data = ByteArrayUtil.EmptyBytes;

	public PackagePartInfo()
	{
	}

	public string Name()
	{
		return name;
	}

	/// <summary>
	/// Every string setter throws ArgumentNullException on null, and the fields start empty, so
	/// their getters never return null. Empty strings are accepted.
	/// </summary>
	public void Name(string value)
	{
		int num = 4;
		if (value == null)
		{
			throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", num));
		}
		name = value;
	}

	public string ContentType()
	{
		return contentType;
	}

	public void ContentType(string value)
	{
		int num = 19;
		if (value == null)
		{
			throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", num));
		}
		contentType = value;
	}

	public bool IsLoaded()
	{
		return isLoaded;
	}

	public void IsLoaded(bool value)
	{
		isLoaded = value;
	}

	public string RelationshipId()
	{
		return relationshipId;
	}

	public void RelationshipId(string value)
	{
		int num = 5;
		if (value == null)
		{
			throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", num));
		}
		relationshipId = value;
	}

	public byte[] Data()
	{
		return data;
	}

	public void Data(byte[] value)
	{
		int num = 1;
		if (value == null)
		{
			throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", num));
		}
		data = value;
	}

	/// <summary>
	/// MemberwiseClone is shallow, so the copy shares the same byte array, and changes to its
	/// contents show in both objects.
	/// </summary>
	public PackagePartInfo Clone()
	{
		return (PackagePartInfo)MemberwiseClone();
	}
}
