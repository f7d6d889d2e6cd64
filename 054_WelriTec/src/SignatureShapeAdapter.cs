/// <summary>
/// Exposes the digital signature linked to a shape and picks the image bytes to show for it. The
/// signature is found by taking the shape's value for 1921 as a string and looking it up in the
/// document's signature collection.
/// </summary>
internal class SignatureShapeAdapter {
	private readonly WelriTec.Fields.ShapeObject shape;

	internal SignatureShapeAdapter(WelriTec.Fields.ShapeObject shape) {
		this.shape = shape;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal WelriTec.Fields.Shape.DigitalSignature Signature() {
		WelriTec.Document document = shape.Document;
		string certificateId = (string)shape.__n5feceb66ffc86f38d952786c(1921);
		return document.DigitalSignatures.ajvy(certificateId);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasSignature() {
		return Signature() != null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsSignatureValid() {
		if (HasSignature()) {
			return Signature().IsValid;
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte[] SignatureImageBytes() {
		// Nothing is cached, so one call here can look up the signature up to four times. Without
		// a signature, the shape's own image bytes are returned.
		if (!HasSignature()) {
			return shape.ImageData.ImageBytes;
		}
		if (IsSignatureValid()) {
			return Signature().ImageBytesValid;
		}
		return Signature().ImageBytesInvalid;
	}
}
