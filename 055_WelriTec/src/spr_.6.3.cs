using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System.Drawing;

internal partial class sprọ : IDisposable
{
	/// <summary>
	/// Writes the points of a path to xml.
	/// </summary>
	/// <param name="A_0">The points of the path.</param>
	/// <param name="A_1">Indicate whether the path is closed or not.</param>
	private void WritePoints(List<PointF> A_0, bool A_1)
	{
		int pointsCount = 0;
		int pointIndex = 0;

		// start element.
		xmlWriter.WriteStartElement(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
		xmlWriter.WriteAttributeString(BookmarkStart.b("", 10), A_1 ? BookmarkStart.b("", 10) : BookmarkStart.b("", 10));

		// Get all points in this path.
		pointsCount = A_0.Count;

		for (pointIndex = 0; pointIndex < pointsCount; pointIndex++)
		{
			if (pointIndex == 0)
			{
				// Save the first node.
				xmlWriter.WriteStartElement(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
				xmlWriter.WriteAttributeString(BookmarkStart.b("", 10), A_0[pointIndex].X.ToString());
				xmlWriter.WriteAttributeString(BookmarkStart.b("", 10), A_0[pointIndex].Y.ToString());
				xmlWriter.WriteEndElement();
			}
			else
			{
				// Save the operation.
				xmlWriter.WriteStartElement(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
				xmlWriter.WriteAttributeString(BookmarkStart.b("", 10), A_0[pointIndex].X.ToString());
				xmlWriter.WriteAttributeString(BookmarkStart.b("", 10), A_0[pointIndex].Y.ToString());
				xmlWriter.WriteEndElement();
			}
		}

		// end element
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Returns the next id as a string.
	/// </summary>
	/// <returns>The next id.</returns>
	private string GenerateId()
	{
		string name = nextId.ToString();
		nextId++;
		return name;
	}

	#region Save Fill Methods
	/// <summary>
	/// Save Textbox's Fill.
	/// </summary>
	/// <param name="A_0"></param>
	private void WriteBackground(TextBox A_0)	// Textbox
	{
		bool falsepicture = false;
		Background fileEfects = A_0.Format.FillEfects;
		if (fileEfects.PatternFill != null)
		{
			if (A_0.OwnerParagraph != null)
			{
				falsepicture = A_0.OwnerParagraph.Owner is HeaderFooter;
			}

			WritePatternFill(A_0, falsepicture);
			return;
		}

		if (fileEfects.Type == BackgroundType.NoBackground)
		{
			return;
		}

		if (fileEfects.Type == BackgroundType.Color && fileEfects.Opacity == 1f)
		{
			return;
		}

		xmlWriter.WriteStartElement(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
		if (fileEfects.Opacity != 1f)
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("", 13), fileEfects.Opacity.ToString());
		}

		if (A_0.Format.FillEfects.Recolor)
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
		}

		if (A_0.Format.FillEfects.Rotate)
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
		}

		if ((fileEfects.Type == BackgroundType.Picture || fileEfects.Type == BackgroundType.Texture)
			&& fileEfects.ImageBytes != null)
		{
			WriteImageFill(A_0);
		}
		else if (fileEfects.Type == BackgroundType.Gradient)
		{
			WriteGradient(A_0.Format.FillEfects.Gradient);
		}

		// end element.
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Save Gradient Fill.
	/// </summary>
	/// <param name="A_0"></param>
	private void WriteGradient(BackgroundGradient A_0)
	{
		WriteGradientColors(A_0);
		WriteGradientShading(A_0);
	}
	#endregion

	#region Save Picture Fill Method
	/// <summary>
	/// PictureFill
	/// </summary>
	/// <param name="A_0"></param>
	private void WriteImageFill(TextBox A_0)
	{
		DocumentObject fillowner = GetContainingSection(A_0);
		Background fillEfects = A_0.Format.FillEfects;
		string rid = NextRevisionTag();
		DocPicture fillPictureByte = new DocPicture(A_0.Document);

		if (fillEfects.ImageBytes != null)
		{
			fillPictureByte.LoadImage(fillEfects.ImageBytes);
		}

		RecordPictureFormat(fillPictureByte);
		if (fillowner is Section)
		{
			dop().Add(rid, fillPictureByte.ImageRecord);
		}
		else if (fillowner is HeaderFooter)
		{
			FindPictureKey(fillowner as HeaderFooter, fillPictureByte);
		}

		xmlWriter.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), rid);
		if (fillEfects.Type == BackgroundType.Picture)
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
		}
		else
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
		}
	}

	/// <summary>
	/// Save PatternFill.
	/// </summary>
	/// <param name="A_0"></param>
	/// <param name="A_1">Whether the text box is in a header or footer.</param>
	private void WritePatternFill(TextBox A_0, bool A_1)
	{
		DocPicture fillPicture = null;
		Background fillEfects = A_0.Format.FillEfects;
		string rid = string.Empty;

		if (fillEfects.PatternImageBytes == null)
		{
			XmlReader patternReader = CreateXmlReader(fillEfects.PatternFill);
			xmlWriter.WriteNode(patternReader, false);
			return;
		}

		fillPicture = new DocPicture(document);
		fillPicture.LoadImage(fillEfects.PatternImageBytes);
		if (!A_1)
		{
			rid = FindKeyByValue(dop(), fillPicture.ImageRecord);
		}
		else
		{
			HeaderFooter headerfooter = A_0.OwnerParagraph.Owner as HeaderFooter;
			FindPictureKey(headerfooter, fillPicture);
		}

		emitVbaProject = true;
		Stream s = FilterXmlStream(fillEfects.PatternFill, rid);
		XmlReader fillr = CreateXmlReader(s);
		xmlWriter.WriteNode(fillr, false);
	}
	#endregion

	#region reprocess the Picture
	/// <summary>
	/// Reprocess The Xml File Stream, replacing the RelationShip Info.
	/// </summary>
	/// <param name="A_0">The Xml File</param>
	/// <param name="A_1">Zip file RelationShip Id</param>
	/// <returns>The Reprocessed The Xml File Stream.</returns>
	private Stream FilterXmlStream(Stream A_0, string A_1)
	{
		A_0.Position = 0L;
		XmlReader reader = sprᮀ.ᜀ(A_0);
		MemoryStream output = new MemoryStream((int)A_0.Length);
		XmlWriter writer = sprᮀ.ᜀ((Stream)output, Encoding.UTF8);
		// Parse the file and copy it to the output, replacing the attributes as we go.
		while (reader.Read())
		{
			switch (reader.NodeType)
			{
				case XmlNodeType.Element:
					writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
					// Add the attributes, if we have the rights attribute, add
					// back the r:id with the revised value
					CopyAttributes(reader, writer, A_1);
					reader.MoveToElement();
					if (reader.IsEmptyElement)
					{
						writer.WriteEndElement();
					}

					break;
				case XmlNodeType.Text:
					writer.WriteString(reader.Value);
					break;
				case XmlNodeType.SignificantWhitespace:
					writer.WriteWhitespace(reader.Value);
					break;
				case XmlNodeType.EndElement:
					writer.WriteEndElement();
					break;
			}
		}
		writer.Flush();
		output.Flush();

		return output;
	}

	/// <summary>
	/// Add the attributes, if we have the rights attribute, add
	/// back the r:id with the revised value.
	/// </summary>
	/// <param name="A_0"></param>
	/// <param name="A_1"></param>
	/// <param name="A_2">ZIP file relationship id</param>
	void CopyAttributes(XmlReader A_0, XmlWriter A_1, string A_2)
	{
		string localname;
		for (int i = 0; i < A_0.AttributeCount; i++)
		{
			A_0.MoveToAttribute(i);
			localname = A_0.LocalName;
			// This is for r:id (that we can remap if needed)
			if ((localname == BookmarkStart.b("", 5) || localname == BookmarkStart.b("", 5))
				&& A_0.Value != null && A_0.Value.Length > 0)
			{
				A_1.WriteAttributeString(A_0.Prefix, A_0.LocalName, A_0.NamespaceURI, A_2);
			}
			else
			{
				A_1.WriteAttributeString(A_0.Prefix, A_0.LocalName, A_0.NamespaceURI, A_0.Value);
			}
		}
	}
	#endregion
}
