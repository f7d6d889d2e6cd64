// Written from its callers: ImageHash.Compute (DocxPackageWriter.ExportDocument: one package part per distinct picture) and ImageData.IsMetafile (.6: metafile or bitmap part extension).
using System;
using System.Drawing.Imaging;
using System.Security.Cryptography;

internal static class ImageHash
{
	// Key of identical picture bytes; "" for no bytes (the caller skips those).
	internal static string Compute(byte[] bytes)
	{
		if (bytes == null)
		{
			return string.Empty;
		}
		using (MD5 md5 = MD5.Create())
		{
			return Convert.ToBase64String(md5.ComputeHash(bytes));
		}
	}
}

internal partial class ImageData
{
	// As PictureShape3.IsMetafileFormat: EMF or WMF.
	internal bool IsMetafile()
	{
		ImageFormat format = GetImageFormat();
		return format != null && (format.Equals(ImageFormat.Emf) || format.Equals(ImageFormat.Wmf));
	}
}
