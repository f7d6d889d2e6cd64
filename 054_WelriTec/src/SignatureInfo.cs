/*
 * Finds the digital signature a shape refers to, using the string the shape returns for key 1921,
 * and chooses which image bytes to show for it.
 */
using WelriTec.Fields.Shape;
using WelriTec.Fields;
using WelriTec;

internal class SignatureInfo
{
	private readonly ShapeObject shape;

	internal SignatureInfo(ShapeObject A_0)
	{
		shape = A_0;
	}

	internal DigitalSignature Signature
	{
		get
		{
			Document document = shape.Document;
			string sigId = (string)shape.__n5feceb66ffc86f38d952786c(1921);
			return document.DigitalSignatures.ajte(sigId);
		}
	}

	internal bool HasSignature
	{
		get
		{
			return Signature != null;
		}
	}

	internal bool IsSignatureValid
	{
		get
		{
			if (HasSignature)
			{
				return Signature.IsValid;
			}
			return false;
		}
	}

	/// <summary>
	/// When no signature is found, the shape's own image is used, and a signature that is found but
	/// not valid gives its invalid image.
	/// </summary>
	internal byte[] SignatureImage
	{
		get
		{
			if (IsSignatureValid)
			{
				return Signature.ImageBytesValid;
			}
			if (HasSignature)
			{
				return Signature.ImageBytesInvalid;
			}
			return shape.ImageData.ImageBytes;
		}
	}
}
