/*
 * Turns HTML img elements and img-bearing anchors into pictures and hyperlinks in the current
 * paragraph. LoadImageSource tries each image source in turn: a data URI, an absolute URL, the
 * base URI, a local file, a path under the base folder, and finally the embedded "a.bmp" resource.
 * It then appends the picture, grows an exact-height table row to fit it, and passes it to
 * ApplySizeAttributes. ImportPictureElement builds a hyperlink from an anchor, using the first img
 * child as the picture or its alt text as the label, and picks the link type from the href prefix.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Text.RegularExpressions;
using System.Net;
using System.Drawing;
using System.Web;
using Spire.CompoundFile.Doc;
using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Net.Utilities;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Fields.Reports;
using WelriTec.Fields.OMath;
using WelriTec.Interface;
using WelriTec.ChangeTracking;

/// <summary>
/// Represents html to word file parser.
/// </summary>
internal partial class BorderStyleParser : ConverterBase, IDisposable
{
	/// <summary>
	/// Only the first img child is used, because the loop breaks after it. Without an img child,
	/// the anchor's inner text becomes the link label. The picture object is passed to
	/// InsertHyperlink even when no image was loaded into it.
	/// </summary>
	private void ImportPictureElement(XmlNode hyperlink)
	{
		bool found = false;
		HyperlinkType type = HyperlinkType.None;
		string text = null;
		string uri = null;
		string bookMark = null;

		string href = GetAttributeValue(hyperlink, "href");
		GetAttributeValue(hyperlink, "target");
		DocPicture picture = new DocPicture(GetCurrentParagraph().Document);

		if (hyperlink.HasChildNodes)
		{
			foreach (XmlNode node in hyperlink.ChildNodes)
			{
				if (node.LocalName.ToLower() != "img")
				{
					continue;
				}

				uri = GetAttributeValue(node, "src");
				bookMark = GetAttributeValue(node, "alt");
				// This yields null when the src has no comma or its header does not match the data
				// URI pattern, so ordinary paths fall through to the file checks.
				byte[] b = DecodeDataUri(uri);
				if (b != null && b.Length > 0)
				{
					picture.LoadImage(b);
				}
				else if (File.Exists(uri))
				{
					picture.LoadImage(Image.FromFile(uri));
				}
				else if (File.Exists(CombineWithBase(GetBasePath(), uri)))
				{
					picture.LoadImage(Image.FromFile(CombineWithBase(GetBasePath(), uri)));
				}
				else if (bookMark != null && bookMark.Length > 0)
				{
					text = TrimSpaces(bookMark);
				}
				else
				{
					Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("a.bmp");
					picture.LoadImage(Image.FromStream(stream));
				}
				found = true;
				break;
			}
		}

		if (!found)
		{
			text = hyperlink.InnerText;
			if (text != null && text.Length > 0)
			{
				text = TrimSpaces(text);
			}
		}

		// Replace strips every '#', not only the leading one, so "#sec#1" becomes the bookmark
		// "sec1".
		if (href.StartsWith("#"))
		{
			type = HyperlinkType.Bookmark;
			href = href.Replace("#", string.Empty);
		}
		else if (href.StartsWith("mailto://"))
		{
			type = HyperlinkType.EMailLink;
		}
		else if (href.StartsWith("http://"))
		{
			type = HyperlinkType.WebLink;
		}
		else if (href.StartsWith("https://"))
		{
			type = HyperlinkType.WebLink;
		}
		else
		{
			// Any other href counts as a file link and is appended to the base path with no
			// separator inserted.
			type = HyperlinkType.FileLink;
			href = GetBasePath() + href;
		}

		GetCurrentParagraph().InsertHyperlink(href, text, picture, type);
	}

	/// <summary>
	/// Later size attributes overwrite earlier ones. A dimension that was never given falls back to
	/// the image's pixel size times 0.75, so a 100-pixel-wide image gets width 75.
	/// </summary>
	private void ApplySizeAttributes(XmlNode image, IPicture pic)
	{
		bool h = false, w = false;
		foreach (XmlAttribute imgAttribute in image.Attributes)
		{
			if (imgAttribute.Name.ToLower() == "style")
			{
				string s = imgAttribute.Value;
				if (s != null)
				{
					char[] seprater = { ';', ':' };
					// Splitting on both separators gives alternating name and value tokens, for
					// example "height:20px;width:30px" becomes height, 20px, width, 30px. The step
					// of 2 with the Length - 1 bound skips a trailing unpaired token such as the
					// empty one after a final ';'.
					string[] styles = s.Split(seprater);

					for (int i = 0; i < styles.Length - 1; i += 2)
					{
						string attrName = styles[i].ToLower().Trim();
						string attrValue = styles[i + 1].ToLower().Trim();
						switch (attrName)
						{
							case "height":
							{
								pic.Height = Convert.ToSingle(ConvertMeasurement(attrValue));
								h = true;
								break;
							}
							case "width":
							{
								pic.Width = Convert.ToSingle(ConvertMeasurement(attrValue));
								w = true;
							}
							break;
							default:
								break;
						}
					}
				}
			}
			else if (imgAttribute.Name.ToLower() == "height")
			{
				pic.Height = Convert.ToSingle(ConvertMeasurement(imgAttribute.Value));
				h = true;
			}
			else if (imgAttribute.Name.ToLower() == "width")
			{
				pic.Width = Convert.ToSingle(ConvertMeasurement(imgAttribute.Value));
				w = true;
			}
		}

		if (!w && pic.Image != null)
		{
			pic.Width = pic.Image.Width * 0.75f;
		}
		if (!h && pic.Image != null)
		{
			pic.Height = pic.Image.Height * 0.75f;
		}
	}

	private void LoadImageSource(XmlNode image)
	{
		string imagePath = GetAttributeValue(image, "src");
		// This placeholder is replaced in every branch below by the picture that AppendPicture
		// returns.
		IPicture pic = new DocPicture(bodyRegions.Document);

		byte[] imagebyte1 = DecodeDataUri(imagePath);
		if (imagebyte1 != null && imagebyte1.Length > 0)
		{
			pic = GetCurrentParagraph().AppendPicture(imagebyte1);
		}
		else if (Uri.IsWellFormedUriString(imagePath, UriKind.Absolute))
		{
			using (WebClient web = new WebClient())
			{
				using (Stream stream = web.OpenRead(imagePath))
				{
					pic = GetCurrentParagraph().AppendPicture(Image.FromStream(stream));
				}
			}
		}
		else if (BaseUri != null)
		{
			Uri uri = new Uri(BaseUri, imagePath);
			using (WebClient web = new WebClient())
			{
				using (Stream stream = web.OpenRead(uri))
				{
					pic = GetCurrentParagraph().AppendPicture(Image.FromStream(stream));
				}
			}
		}
		else if (File.Exists(imagePath))
		{
			pic = GetCurrentParagraph().AppendPicture(Image.FromFile(imagePath));
		}
		else if (File.Exists(CombineWithBase(GetBasePath(), imagePath)))
		{
			pic = GetCurrentParagraph().AppendPicture(Image.FromFile(CombineWithBase(GetBasePath(), imagePath)));
		}
		else
		{
			Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("a.bmp");
			pic = GetCurrentParagraph().AppendPicture(Image.FromStream(stream));
		}

		// This runs before ApplySizeAttributes, so the row is compared with the picture's height
		// before any explicit size is applied.
		if (GetCurrentParagraph().Owner is TableCell)
		{
			TableCell cell = GetCurrentParagraph().Owner as TableCell;
			TableRow row = cell.OwnerRow;
			if (row.Height < pic.Height && row.HeightType == TableRowHeightType.Exactly)
			{
				row.Height = pic.Height;
			}
		}

		ApplySizeAttributes(image, pic);
	}

	/// <summary>
	/// A backslash is added only when neither side has a separator at the join, so "C:\img" and
	/// "a.png" give "C:\img\a.png".
	/// </summary>
	private string CombineWithBase(string basePath, string relativePath)
	{
		if (basePath.EndsWith("\\") || basePath.EndsWith("/")
			|| relativePath.StartsWith("\\") || relativePath.StartsWith("/"))
		{
			return basePath + relativePath;
		}
		return basePath + "\\" + relativePath;
	}

	/// <summary>
	/// The header, up to and including the comma, must match CaseInsensitivePattern. A non-empty
	/// group 3 selects base64 decoding, which throws FormatException on malformed input. Otherwise
	/// the payload is URL-decoded to bytes.
	/// </summary>
	private byte[] DecodeDataUri(string base64Str)
	{
		byte[] b = null;
		int commaIndex = base64Str.IndexOf(',');

		if (commaIndex == -1)
		{
			return null;
		}

		string testString = base64Str.Substring(0, commaIndex + 1).Trim();
		Match m = CaseInsensitivePattern.Match(testString);
		if (m == null || m.Success == false)
		{
			return null;
		}

		string restore = base64Str.Substring(commaIndex + 1);
		if (m.Groups[3].Value.Length > 0)
		{
			b = Convert.FromBase64String(restore);
		}
		else
		{
			b = HttpUtility.UrlDecodeToBytes(restore);
		}
		return b;
	}
}
