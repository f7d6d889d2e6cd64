using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Resources;
using Microsoft.Win32;

internal class ResourceLoader
{
	internal static byte[] LoadFirstTemplate()
	{
		Stream stream = OpenEmbeddedStream("MellaRio.fonts.Long.bin");
		return StreamHelper2.ReadStreamBytes(stream, true);
	}

	internal static byte[] LoadSecondTemplate()
	{
		Stream stream = OpenEmbeddedStream("MellaRio.fonts.Short.bin");
		return StreamHelper2.ReadStreamBytes(stream, true);
	}

	internal static byte[] LoadThirdTemplate()
	{
		Stream stream = OpenEmbeddedStream("MellaRio.fonts.Embed64.bin");
		return StreamHelper2.ReadStreamBytes(stream, true);
	}

	public static Stream OpenDefaultStream()
	{
		return OpenEmbeddedStream("MellaRio.fonts.Embed.bin");
	}

	public static byte[] LoadDefaultBytes()
	{
		using (Stream stream = OpenDefaultStream())
		{
			return StreamHelper2.ReadStreamBytes(stream, false);
		}
	}

	internal static Stream OpenEmbeddedStream(string resourceName)
	{
		return Assembly.GetCallingAssembly().GetManifestResourceStream(resourceName);
	}

	internal static Stream DownloadStream(string url)
	{
		System.Net.WebRequest webRequest = System.Net.WebRequest.Create(url);
		System.Net.WebResponse response = webRequest.GetResponse();
		MemoryStream memoryStream = new MemoryStream();
		using (Stream responseStream = response.GetResponseStream())
		{
			ByteUtil.CopyStream(responseStream, memoryStream);
		}
		memoryStream.Position = 0L;
		return memoryStream;
	}
}
