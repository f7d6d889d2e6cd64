/*
 * Loads image bytes for an ImageRequest. LoadImage turns the request's xtn() string into a Uri,
 * and ReadImageBytes picks a source for it. A string with a certain prefix is matched against a
 * pattern, and its captured group is decoded from Base64. Otherwise file and relative URIs are
 * read from disk through StreamUtil.aawu, and other absolute URIs are downloaded.
 */
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using LanvoDex.Actions;

internal class ImageLoader : ImageLoaderBase
{
	private static byte[] ReadImageBytes(Uri A_0)
	{
		// Leading spaces and tabs are ignored for the prefix test; if the pattern then fails to
		// match, the Uri falls through to the branches below.
		if (A_0.OriginalString.TrimStart(' ', '\t').StartsWith(PdfNamedAction.b("", 5)))
		{
			Match match = new Regex(PdfNamedAction.b("\uf803\uf817\uf80c\uf801\uf816\uf803\uf80c\uf80b\uf801\uf811\uf80d\uf814\uf808\uf80f\uf810\uf808\uf800\uf808\uf807\uf80d\ud83d", 5) + PdfNamedAction.b("\uf817\uf81b\uf801\uf81b\uf804\uf80b\uf80b\uf80b\uf80b\uf80b\uf80d\uf80b\uf80b\uf806\uf80b\ud82f", 5) + PdfNamedAction.b("\uf817\uf81b\uf801\uf81b\uf804\uf80b\uf80b\uf80b\uf80b\uf80b\uf80d\uf80b\uf80b\uf806\uf80b\ud82f", 5) + PdfNamedAction.b("\uf817\uf81b\uf801\uf81b\uf804\uf80b\uf80b\uf80b\uf80b\uf80b\uf80d\uf80b\uf80b\uf806\uf80b\ud82f", 5) + "{" + PdfNamedAction.b("\uf81e\uf810\uf80c\uf802\uf802\uf815", 5) + "}" + PdfNamedAction.b("\uf804\uf802\uf80d\uf809\uf80c\uf80f\uf80e", 5) + "}" + PdfNamedAction.b("\uf804\uf802\uf80d\uf809\uf80c\uf80f\uf80e\ud83d\uf80a\uf80c\uf80e\uf80a\uf80f\uf80a\uf80f\uf803\uf800\uf803\uf80e\uf801\uf808\uf810\uf80c\uf811\uf80d\uf81a\uf817\uf80c\ud83e\uf813\uf817\uf804\uf803\uf805\uf800\uf80b\uf809\uf808\uf81b\uf800\uf802\uf81b\uf809\uf80b\uf80d\uf80c\uf80b\uf80c\uf803\uf80d\uf80d\uf80c\uf80b\uf801\uf80d\uf802\uf814\uf81a\ud415", 5), RegexOptions.IgnoreCase).Match(A_0.OriginalString);
			if (match.Success)
			{
				return Convert.FromBase64String(match.Groups[PdfNamedAction.b("\uf803\uf817\uf80c\uf801\uf816\uf803\uf80c\uf80b\uf801\uf811\uf80d\uf814\uf808\uf80f\uf810\uf808\uf800\uf808\uf807\uf80d\ud81c\uf80a\uf800\uf812\uf80d\uf801\uf806", 5)].Value);
			}
		}
		if (A_0.IsAbsoluteUri && A_0.IsFile)
		{
			return StreamUtil.aawu(A_0.LocalPath);
		}
		// A relative Uri has no LocalPath, so its original string is passed as the path instead.
		if (!A_0.IsAbsoluteUri)
		{
			return StreamUtil.aawu(A_0.OriginalString);
		}
		return Download(A_0).ToArray();
	}

	private static MemoryStream Download(Uri A_0)
	{
		// The first response supplies ResponseUri, the address after any redirects; WebClient
		// downloads that address with default credentials, and its bytes are wrapped in a
		// MemoryStream.
		WebRequest webRequest = WebRequest.Create(A_0);
		webRequest.Credentials = CredentialCache.DefaultCredentials;
		using (HttpWebResponse httpWebResponse = (HttpWebResponse)webRequest.GetResponse())
		{
			using (Stream responseStream = httpWebResponse.GetResponseStream())
			{
				Uri responseUri = httpWebResponse.ResponseUri;
				using (WebClient webClient = new WebClient())
				{
					webClient.UseDefaultCredentials = true;
					return new MemoryStream(webClient.DownloadData(responseUri));
				}
			}
		}
	}

	public ImageData2 LoadImage(object A_0, ImageRequest A_1)
	{
		// A null or empty xtn() gives image data built on a null byte array rather than an
		// exception.
		if (A_1.xtn() != null && A_1.xtn().Length != 0)
		{
			return new ImageData2(ReadImageBytes(new Uri(A_1.xtn())));
		}
		return new ImageData2((byte[])null);
	}
}
