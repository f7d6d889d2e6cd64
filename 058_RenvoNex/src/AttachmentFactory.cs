/*
 * Builds attachment records (content location, file name, size) from either a resource whose
 * responses carry status texts and namespaced properties, or an Attachment5 object. Each factory
 * returns false with a null result only when its input is missing, and otherwise returns true even
 * if no field was filled.
 */
using System;
using System.IO;

internal sealed class AttachmentFactory 
{ 
	private string contentLocation; 
	private string fileName; 
	private int size; 
	internal static bool TryParseExtendedAttachment(DavResource resource, out AttachmentFactory attachment) 
	{ 
		// A resource with no response array, or an empty one, yields no record.
		if (resource == null || resource.cdm() == null || resource.cdm().Length < 1) 
		{ 
			attachment = null; 
			return false; 
		} 
		attachment = new AttachmentFactory(); 
		attachment.contentLocation = resource.cdn(); 
		DavResponse[] responses = resource.cdm(); 
		for (int i = 0; i < responses.Length; i++) 
		{ 
			DavResponse response = responses[i]; 
			// Only responses whose gwt() text ends in "200 OK" are read; null entries and other
			// statuses are skipped.
			if (response == null || !response.gwt().EndsWith("200 OK", StringComparison.OrdinalIgnoreCase)) 
			{ 
				continue; 
			} 
			if (response.gws() == null || response.gws().ogt() == null || response.gws().ogt().Length <= 0) 
			{ 
				continue; 
			} 
			DavProperty[] properties = response.gws().ogt(); 
			for (int j = 0; j < properties.Length; j++) 
			{ 
				DavProperty property = properties[j]; 
				if (string.IsNullOrEmpty(property.pyy()) || string.IsNullOrEmpty(property.pyz())) 
				{ 
					continue; 
				} 
				// Lower-casing makes the namespace match case-insensitive, so
				// "URN:Schemas:Contacts:" still reaches the first case.
				switch (property.pyz().ToLower()) 
				{ 
					case "urn:schemas:contacts:": 
					{ 
						// A "cn" value overwrites any file name already set, so it wins over
						// attachmentfilename whichever comes first.
						if (property.pyy().Equals("cn", StringComparison.OrdinalIgnoreCase)) 
						{ 
							attachment.fileName = UriHelper.jvw(property.pza()); 
						} 
						break; 
					} 
					case "urn:schemas:httpmail:": 
					{ 
						if (property.pyy().Equals("attachmentfilename", StringComparison.OrdinalIgnoreCase) && string.IsNullOrEmpty(attachment.fileName)) 
						{ 
							attachment.fileName = UriHelper.jvw(property.pza()); 
						} 
						break; 
					} 
					case "http://schemas.microsoft.com/mapi/proptag/": 
					{ 
						if (property.pyy().Substring(1, 4).Equals("0e20", StringComparison.OrdinalIgnoreCase)) 
						{ 
							// On a failed parse int.TryParse writes 0, so a later bad value resets
							// a size found earlier.
							int.TryParse(UriHelper.jvw(property.pza()), out attachment.size); 
						} 
						break; 
					} 
				} 
			} 
		} 
		// Fallback: with location "/a/b/report.pdf", Path.GetFileName gives "report.pdf", which
		// then goes through UriHelper.jwa.
		if (string.IsNullOrEmpty(attachment.fileName) && !string.IsNullOrEmpty(attachment.contentLocation)) 
		{ 
			attachment.fileName = UriHelper.jwa(Path.GetFileName(attachment.contentLocation)); 
		} 
		return true; 
	} 
	internal static bool TryParseAttachmentInfo(Attachment5 source, out AttachmentFactory attachment) 
	{ 
		if (source == null) 
		{ 
			attachment = null; 
			return false; 
		} 
		attachment = new AttachmentFactory(); 
		attachment.contentLocation = source.bya().Id; 
		attachment.fileName = source.byc(); 
		if (source.SizeSpecified) 
		{ 
			attachment.size = source.byi(); 
		} 
		return true; 
	} 
	public string ContentLocation 
	{ 
		get 
		{ 
			return this.contentLocation; 
		} 
	} 
	public string FileName 
	{ 
		get 
		{ 
			return this.fileName; 
		} 
	} 
	public int Size 
	{ 
		get 
		{ 
			return this.size; 
		} 
	} 
} 
