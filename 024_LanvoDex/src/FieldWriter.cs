/*
 * Converts picture shapes from a Word binary document into layout boxes appended to an HTML
 * element tree. AppendPictureShape works from a container record and a frame key, while
 * AppendShapeEntries works from a run's property entries that point into the data stream. Both
 * locate a ShapeRecord and pull its image bytes through GetBlipData. When LayoutOptions is given,
 * the bytes are handed to SaveImage; otherwise they are embedded as Base64 in a NamedActionRecord.
 * Every number written into the style text is formatted with the shared FormatCulture.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;

internal class FieldWriter
{
	/// <summary>
	/// Set once by the static constructor and passed to every Convert.ToString call, so decimal
	/// output does not depend on the current thread culture.
	/// </summary>
	internal static CultureInfo FormatCulture;

	static FieldWriter()
	{
		FormatCulture = CultureInfo.CreateSpecificCulture(PdfNamedAction.b("ئأؤتث", 12));
	}

	/// <summary>
	/// Scans up to five optional node groups of the container and returns true at the first node
	/// whose record type is 192. A null group is skipped, so a container with no groups yields
	/// false.
	/// </summary>
	private static bool HasMarkedEntry(ContainerRecord2 container)
	{
		if (container.Fonts() != null)
		{
			foreach (ContentNode node in container.Fonts().DrawingGroup().Nodes())
			{
				if (node.Record().RecordType() == 192)
				{
					return true;
				}
			}
		}
		if (container.Notes() != null)
		{
			foreach (ContentNode node in container.Notes().Drawings().Nodes())
			{
				if (node.Record().RecordType() == 192)
				{
					return true;
				}
			}
		}
		if (container.PageCount() != null)
		{
			foreach (ContentNode node in container.PageCount().Drawings().Nodes())
			{
				if (node.Record().RecordType() == 192)
				{
					return true;
				}
			}
		}
		if (container.Headers() != null)
		{
			foreach (ContentNode node in container.Headers().Shapes().Nodes())
			{
				if (node.Record().RecordType() == 192)
				{
					return true;
				}
			}
		}
		if (container.Spare() != null)
		{
			foreach (ContentNode node in container.Spare().Shapes().Nodes())
			{
				if (node.Record().RecordType() == 192)
				{
					return true;
				}
			}
		}
		return false;
	}

	internal static void Touch()
	{
	}

	/// <summary>
	/// Walks the store's top-level shapes and each chain of shapes linked through Options().Child,
	/// returning the shape whose running index equals pictureIndex. The index advances only while
	/// following a chain. A link whose Child is not a ShapeRecord can therefore be returned as
	/// null, and null is also returned when the index is never reached.
	/// </summary>
	internal static ShapeRecord FindNthPicture(RecordSerializer serializer, int pictureIndex)
	{
		int index = 0;
		foreach (BlipRecord blip in serializer.Shapes())
		{
			ShapeRecord shape = blip.Child as ShapeRecord;
			if (shape == null)
			{
				continue;
			}
			if (index == pictureIndex)
			{
				return shape;
			}
			while (shape != null && shape.Options() != null)
			{
				index++;
				shape = shape.Options().Child as ShapeRecord;
				if (index == pictureIndex)
				{
					return shape;
				}
			}
		}
		return null;
	}

	internal static void AppendPictureShape(DocumentContext2 context, LookupKey key, object source, HtmlElement parent, LayoutOptions options)
	{
		ContainerRecord2 container = source as ContainerRecord2;
		if (container == null)
		{
			return;
		}
		RecordSerializer serializer = context.Drawings().Group.BlipStore().Serializer();
		// Stays -1 unless a type-260 node is found, and -1 ends the method with nothing added.
		int pictureIndex = -1;
		if (container.Fonts() != null)
		{
			foreach (ContentNode node in container.Fonts().DrawingGroup().Nodes())
			{
				if (node.Record().RecordType() == 260)
				{
					// The last type-260 node wins, and its value is shifted to a zero-based index,
					// so a value of 3 selects picture 2.
					pictureIndex = (int)node.Value() - 1;
				}
			}
		}
		if (pictureIndex == -1)
		{
			return;
		}

		LayoutBox box = new LayoutBox();
		LinkRecord link = new LinkRecord();
		box.Destination(link);
		ShapeRecord shape = FieldWriter.FindNthPicture(serializer, pictureIndex);
		StringBuilder style = new StringBuilder();
		box.Bounds(RectangleF.FromLTRB((float)key.Frame().Left(), (float)key.Frame().Top(), (float)key.Frame().Right(), (float)key.Frame().Bottom()));
		// Frame extents are divided by 20, so a frame 2880 units wide gives the string "144".
		string width = Convert.ToString((key.Frame().Right() - key.Frame().Left()) / 20f, (IFormatProvider)FieldWriter.FormatCulture);
		string height = Convert.ToString((key.Frame().Bottom() - key.Frame().Top()) / 20f, (IFormatProvider)FieldWriter.FormatCulture);
		link.Name = PdfNamedAction.b("ئأؤتث", 2) + pictureIndex;
		LabeledText label = new LabeledText();
		link.Target = label;

		Msobliptype blipType;
		// With options, the bytes go to SaveImage and the result becomes the target text.
		// GetBlipData returns null for metafile and unknown blip types, and SaveImage then
		// receives that null.
		if (options != null)
		{
			style.Append(PdfNamedAction.b("ئأؤتث", 2)).Append(PdfNamedAction.b("ئأؤتث", 2));
			style.Append(PdfNamedAction.b("ئأؤتث", 2)).Append(Convert.ToString(key.Frame().Left() / 20f, (IFormatProvider)FieldWriter.FormatCulture)).Append(PdfNamedAction.b("ئأؤتث", 2));
			style.Append(PdfNamedAction.b("ئأؤتث", 2)).Append(Convert.ToString(key.Frame().Top() / 20f, (IFormatProvider)FieldWriter.FormatCulture)).Append(PdfNamedAction.b("ئأؤتث", 2));
			byte[] data = FieldWriter.GetBlipData(context, shape, out blipType);
			link.Target.SetText(options.SaveImage(data, blipType));
		}
		else
		{
			string base64;
			FieldWriter.GetBlipBase64(context, shape, out base64, out blipType);
			// Without options, a missing or empty encoding means no box is appended at all.
			if (base64 == null || base64.Length == 0)
			{
				return;
			}
			NamedActionRecord action = new NamedActionRecord();
			box.Page(action);
			action.Alias(base64);
			action.Description(PdfNamedAction.b("ئأؤتث", 2));
			string fileName = string.Format(PdfNamedAction.b("ئأؤتث", 2), link.Name, FieldWriter.GetBlipExtension(blipType));
			label.SetLabel(fileName);
			action.Name(fileName);
		}

		// Writes the complement of the low 24 colour bits as a negative number. A colour of 0
		// gives -16777215, and 0xFFFFFF gives 0.
		style.Append(PdfNamedAction.b("ئأؤتث", 2)).Append(-(~key.Color() & 16777215)).Append(PdfNamedAction.b("ئأؤتث", 2));
		style.Append(PdfNamedAction.b("ئأؤتث", 2)).Append(width).Append(PdfNamedAction.b("ئأؤتث", 2));
		style.Append(PdfNamedAction.b("ئأؤتث", 2)).Append(height).Append(PdfNamedAction.b("ئأؤتث", 2));
		style.Append(PdfNamedAction.b("ئأؤتث", 2));
		link.Caption = style.ToString();
		parent.Children().Add(box);
	}

	internal static void AppendShapeEntries(DocumentContext2 context, HtmlElement parent, EntryList entries, LayoutOptions options)
	{
		// Only the last sprmCPicLocation or sprmCHsp entry counts, and its first four raw bytes
		// are read as an Int32 offset.
		int offset = -1;
		foreach (PrlEntry entry in entries.Entries())
		{
			SprmEnum sprm = (SprmEnum)entry.Sprm.Code();
			if (sprm == SprmEnum.sprmCPicLocation)
			{
				offset = BitConverter.ToInt32(entry.RawData, 0);
			}
			else if (sprm == SprmEnum.sprmCHsp)
			{
				offset = BitConverter.ToInt32(entry.RawData, 0);
			}
		}
		if (offset == -1)
		{
			return;
		}

		TitledRecord record = new TitledRecord();
		// The data stream is repositioned to the offset before Load, because the record is read
		// from the current stream position.
		context.Streams().DataReader().BaseStream.Position = (long)offset;
		record.Load(context.Streams().DataReader());
		if (record.Body().Container() == null)
		{
			return;
		}
		BlipRecord blip = record.Body().Records()[0] as BlipRecord;
		if (blip == null)
		{
			return;
		}
		ShapeRecord shape = blip.Child as ShapeRecord;
		// A container holding a type-192 node is skipped. This test comes after the blip check, so
		// both conditions must pass before a box is added.
		if (FieldWriter.HasMarkedEntry(record.Body().Container()))
		{
			return;
		}

		LayoutBox box = new LayoutBox();
		LinkRecord link = new LinkRecord();
		box.Destination(link);
		StringBuilder style = new StringBuilder();
		// Scale values are in thousandths. For example, ScaleX 500 and Width 2880 give 2880 × 0.5
		// / 20 = 72.
		double scaleX = record.Header().Picture().ScaleX() / 1000f;
		double scaleY = record.Header().Picture().ScaleY() / 1000f;
		string width = Convert.ToString(record.Header().Picture().Width() * scaleX / 20d, (IFormatProvider)FieldWriter.FormatCulture);
		string height = Convert.ToString(record.Header().Picture().Height() * scaleY / 20d, (IFormatProvider)FieldWriter.FormatCulture);
		LabeledText label = new LabeledText();
		link.Target = label;

		Msobliptype blipType;
		if (options != null)
		{
			style.Append(PdfNamedAction.b("ئأؤتث", 11)).Append(PdfNamedAction.b("ئأؤتث", 11));
			byte[] data = FieldWriter.GetBlipData(context, shape, out blipType);
			link.Target.SetText(options.SaveImage(data, blipType));
		}
		else
		{
			string base64;
			FieldWriter.GetBlipBase64(context, shape, out base64, out blipType);
			if (base64 == null || base64.Length == 0)
			{
				return;
			}
			NamedActionRecord action = new NamedActionRecord();
			box.Page(action);
			action.Alias(base64);
			action.Description(PdfNamedAction.b("ئأؤتث", 11));
			string fileName = string.Format(PdfNamedAction.b("ئأؤتث", 11), link.Name, FieldWriter.GetBlipExtension(blipType));
			label.SetLabel(fileName);
			action.Name(fileName);
		}

		style.Append(PdfNamedAction.b("ئأؤتث", 11)).Append(width).Append(PdfNamedAction.b("ئأؤتث", 11));
		style.Append(PdfNamedAction.b("ئأؤتث", 11)).Append(height).Append(PdfNamedAction.b("ئأؤتث", 11));
		link.Caption = style.ToString();
		parent.Children().Add(box);
	}

	/// <summary>
	/// Maps a blip type to a string for the file name. Any type not listed, including PICT, yields
	/// an empty string.
	/// </summary>
	private static string GetBlipExtension(Msobliptype blipType)
	{
		switch (blipType)
		{
			case Msobliptype.MsoblipEmf:
			case Msobliptype.MsoblipWmf:
			case Msobliptype.MsoblipJpeg:
			case Msobliptype.MsoblipCmykjpeg:
				return PdfNamedAction.b("ئأؤتث", 15);
			case Msobliptype.MsoblipPng:
				return PdfNamedAction.b("ئأؤتث", 15);
			case Msobliptype.MsoblipTiff:
				return PdfNamedAction.b("ئأؤتث", 15);
			default:
				return "";
		}
	}

	/// <summary>
	/// Only JPEG, PNG, TIFF and CMYK JPEG blips produce bytes; every other type returns null right
	/// away, although blipType is still set for the caller.
	/// </summary>
	private static byte[] GetBlipData(DocumentContext2 context, ShapeRecord shape, out Msobliptype blipType)
	{
		byte[] data = null;
		blipType = shape.ExtendedShapeType();
		switch (shape.ExtendedShapeType())
		{
			case Msobliptype.MsoblipEmf:
			case Msobliptype.MsoblipWmf:
			case Msobliptype.MsoblipPict:
				return data;
			case Msobliptype.MsoblipJpeg:
			case Msobliptype.MsoblipPng:
			case Msobliptype.MsoblipTiff:
			case Msobliptype.MsoblipCmykjpeg:
				break;
			default:
				return data;
		}

		// Bytes attached directly under Options() are preferred. The main stream is read only when
		// those are absent.
		if (shape.Options() != null)
		{
			RecordBase2 blip = shape.Options().Child as RecordBase2;
			if (blip != null)
			{
				data = blip.GetBytes();
			}
		}
		if (data != null)
		{
			return data;
		}
		// A Flags value of zero means there is no stream offset to follow, so null is returned.
		if (shape.Flags() == 0L)
		{
			return data;
		}
		// Flags is used as a position in the main stream, where a BlipRecord is loaded and its
		// child's bytes are returned.
		context.Streams().MainReader().BaseStream.Position = shape.Flags();
		BlipRecord record = new BlipRecord();
		record.Load(context.Streams().MainReader());
		data = ((RecordBase2)record.Child).GetBytes();
		return data;
	}

	/// <summary>
	/// Leaves base64 null when GetBlipData yields no bytes. Callers treat null and empty alike and
	/// skip the picture.
	/// </summary>
	private static void GetBlipBase64(DocumentContext2 context, ShapeRecord shape, out string base64, out Msobliptype blipType)
	{
		base64 = null;
		byte[] data = FieldWriter.GetBlipData(context, shape, out blipType);
		if (data != null)
		{
			base64 = Convert.ToBase64String(data);
		}
	}
}
