/*
 * Builds an ObjectCollection of image resources. Initialize adds one object per entry of
 * GetResources and one ImageResource per record of GetEntriesById. AddPlaceholder appends a
 * placeholder resource and makes it current, so later RegisterName and RegisterData calls add
 * their names under "#C" on that resource. Those two calls need AddPlaceholder to have run first,
 * because currentItem starts null.
 */
using System;
using System.Collections;

using LanvoDex.Graphics.Fonts.Opentype.General;


using LanvoDex.Conversions.Convert_Word_PPT;



internal class ImageObjectWriter : DocumentConverterBase
	{
		private readonly ObjectCollection container = new ObjectCollection();

		private ImageResource currentItem;

		private ImageFormatInfo currentFormat;
		internal ObjectCollection Container()
		{
			return container;
		}

		internal ImageResource CurrentItem()
		{
			return currentItem;
		}

		internal ImageFormatInfo CurrentFormat()
		{
			return currentFormat;
		}

		internal void CurrentFormat(ImageFormatInfo value)
		{
			currentFormat = value;
		}

		internal override string RegisterName(CharEncoder encoder)
		{
			string text = base.GetGeneratedName(encoder);
			currentItem.aqes().Add("#C", text, false);
			return text;
		}

		internal override EntryRecord RegisterData(byte[] data, ImageOptions options)
		{
			EntryRecord record = base.LoadEntry(data, options);
			currentItem.aqes().Add("#C", record.xxp(), false);
			return record;
		}

		internal override void Initialize()
		{
			// Resource entries are added before the records, so they come first in the container's
			// uqw() list.
			foreach (DictionaryEntry entry in GetResources())
			{
				container.uqw().Add(ObjectFactory.zyl((PdfObjectEntry)entry.Value, (string)entry.Key));
			}
			foreach (EntryRecord record in GetEntriesById().Values)
			{
				ImageResource item = CreateImageResource(record);
				container.uqw().Add(item);
			}
		}

		internal void AddPlaceholder(int index)
		{
			ImageResource resource = new ImageResource(string.Format(Resources.ComponentResourcePrefix, index), Resources.PlaceholderContentType);
			container.uqw().Add(resource);
			currentItem = resource;
		}

		private static ImageResource CreateImageResource(EntryRecord record)
		{
			// The content type comes from the format BitmapFactory.iqo detects in the record's
			// xxr() bytes, and those bytes are then written in full through the new resource's
			// aqeq().
			LanvoDex.General.Paper.Base.FileFormat fileFormat = BitmapFactory.iqo(record.xxr());
			ImageResource resource = new ImageResource(record.xxp(), GetContentType(fileFormat));
			resource.aqeq().Write(record.xxr(), 0, record.xxr().Length);
			return resource;
		}

		private static string GetContentType(LanvoDex.General.Paper.Base.FileFormat format)
		{
			LanvoDex.General.Paper.Base.FileFormat fileFormat = format;
			// Only JPEG, PNG and TIFF map to a content type; any other detected format throws
			// InvalidOperationException, which stops Initialize part way.
			switch (fileFormat)
			{
			case LanvoDex.General.Paper.Base.FileFormat.Jpeg:
				return Resources.JpegContentType;
			case LanvoDex.General.Paper.Base.FileFormat.Png:
				return Resources.PngContentType;
			case LanvoDex.General.Paper.Base.FileFormat.Tiff:
				return Resources.TiffContentType;
			default:
				throw new InvalidOperationException(Resources.ExceptionRecordMethodNotSupport);
			}
		}
	}
