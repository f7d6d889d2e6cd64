/*
 * Describes an embedded binary stream by name or label and reads its bytes lazily through
 * ConversionOptions. The bytes stay cached until either identifier changes. Decode prefers the
 * name over the label, and GetFormat detects the image format from the decoded bytes. Clone copies
 * the identifiers and the compression but not the cached bytes or the filters.
 */
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;
using System;

internal class EncodedStreamData
{
	private string name = string.Empty;

	private string label = string.Empty;

	private byte[] data;

	private System.Collections.ArrayList filters;

	private DmlCompressionState compression;

	public DmlCompressionState Compression
	{
		get
		{
			return this.compression;
		}
		set
		{
			this.compression = value;
		}
	}

	public string Name
	{
		get
		{
			if (this.name == null)
			{
				this.name = string.Empty;
			}
			return this.name;
		}
		set
		{
			this.name = value;
			// Dropping the cache makes the next Decode read again under the new name.
			this.data = null;
		}
	}

	public string Label
	{
		get
		{
			if (this.label == null)
			{
				this.label = string.Empty;
			}
			return this.label;
		}
		set
		{
			this.label = value;
			this.data = null;
		}
	}

	public System.Collections.ArrayList Filters
	{
		get
		{
			if (this.filters == null)
			{
				this.filters = new System.Collections.ArrayList();
			}
			return this.filters;
		}
		set
		{
			this.filters = value;
		}
	}

	public EncodedStreamData Clone()
	{
		EncodedStreamData copy = new EncodedStreamData();
		copy.Compression = this.Compression;
		copy.Name = this.Name;
		copy.Label = this.Label;
		return copy;
	}

	public FileFormat GetFormat(ConversionOptions options)
	{
		return ImageUtils.DetectFormat(this.Decode(options));
	}

	public byte[] Decode(ConversionOptions options)
	{
		byte[] result;
		try
		{
			// Cached bytes are reused. When both name and label are empty, data stays null and
			// Decode returns null.
			if (this.data == null)
			{
				if (CommonUtils.IsNotNullOrEmpty(this.Name))
				{
					this.data = options.ReadStreamByName(this.Name);
				}
				else if (CommonUtils.IsNotNullOrEmpty(this.Label))
				{
					this.data = options.ReadStreamByLabel(this.Label);
				}
			}
			result = this.data;
		}
		catch (Exception)
		{
			result = null;
		}
		return result;
	}
}
