/*
 * Reads and writes one binary record of 16-bit settings, a packed mode/flag/channel word and four
 * BorderRecord envelopes. WriteTo writes fields in the same order Read reads them, so the two
 * methods must change together. Read remembers where the record starts and finally seeks to that
 * start plus Size, so bytes beyond the known fields are skipped. Width and height scales are
 * stored as thousandths (raw 1000 means 1.0), and a stored zero is read back as 1000. Clone copies
 * all fields and then replaces the four envelope references with each envelope's own Clone result.
 */
using System;
using System.IO;
using System.Drawing;

class PatchRecord
{
	/// <summary>
	/// Matches the Size given to records built with the parameterless constructor.
	/// </summary>
	internal const int HeaderSize = 68;

	/// <summary>
	/// The raw scale fields count thousandths, so raw 1500 is a scale of 1.5.
	/// </summary>
	internal const int ScaleBase = 1000;

	internal int Id;

	internal short Size;

	internal short Cutoff;

	internal short Resonance;

	internal short Attack;

	internal short Decay;

	internal short Sustain;

	internal short Stage1;

	internal short Stage2;

	internal short Stage3;

	internal short Stage4;

	internal short Stage5;

	internal short Stage6;

	internal short HeightLimit;

	internal short WidthLimit;

	internal ushort HeightScaleRaw;

	internal ushort WidthScaleRaw;

	internal short Pan;

	internal short Detune;

	internal short Volume;

	internal short Tune;

	internal short Mode;

	internal bool UseFilter;

	internal bool UseLfo;

	internal bool UseSync;

	internal bool UseRing;

	internal short Channel;

	internal short Reserve1;

	internal short Reserve2;

	internal short Reserve3;

	internal BorderRecord PrimaryEnvelope = new BorderRecord();

	internal BorderRecord SecondaryEnvelope = new BorderRecord();

	internal BorderRecord TertiaryEnvelope = new BorderRecord();

	internal BorderRecord QuaternaryEnvelope = new BorderRecord();

	/// <summary>
	/// The float-times-double product is a double, truncated toward zero: WidthLimit 300 with
	/// WidthScaleRaw 1500 gives 300 × 1.5 = 450.
	/// </summary>
	internal int ScaledWidth()
	{
		return (int)((float)this.WidthLimit * this.get_WidthScale());
	}

	internal int ScaledHeight()
	{
		return (int)((float)this.HeightLimit * this.get_HeightScale());
	}

	internal double get_HeightScale()
	{
		return (double)this.HeightScaleRaw / 1000.0;
	}

	internal double get_WidthScale()
	{
		return (double)this.WidthScaleRaw / 1000.0;
	}

	internal BorderRecord get_PrimaryEnvelope()
	{
		return this.PrimaryEnvelope;
	}

	internal BorderRecord get_SecondaryEnvelope()
	{
		return this.SecondaryEnvelope;
	}

	internal BorderRecord get_QuaternaryEnvelope()
	{
		return this.QuaternaryEnvelope;
	}

	internal BorderRecord get_TertiaryEnvelope()
	{
		return this.TertiaryEnvelope;
	}

	/// <summary>
	/// A new record has Size 68 and both scales at 1.0, so ScaledWidth and ScaledHeight return the
	/// plain limits.
	/// </summary>
	internal PatchRecord()
	{
		this.Size = 68;
		this.HeightScaleRaw = 1000;
		this.WidthScaleRaw = 1000;
	}

	internal PatchRecord(BinaryReader reader)
	{
		this.Read(reader);
	}

	internal void Read(BinaryReader reader)
	{
		// Saved so the final seek can be measured from the record start rather than from wherever
		// the field reads end.
		long position = reader.BaseStream.Position;
		this.Id = reader.ReadInt32();
		this.Size = reader.ReadInt16();
		this.Cutoff = reader.ReadInt16();
		this.Resonance = reader.ReadInt16();
		this.Attack = reader.ReadInt16();
		this.Decay = reader.ReadInt16();
		this.Sustain = reader.ReadInt16();
		this.Stage1 = reader.ReadInt16();
		this.Stage2 = reader.ReadInt16();
		this.Stage3 = reader.ReadInt16();
		this.Stage4 = reader.ReadInt16();
		this.Stage5 = reader.ReadInt16();
		this.Stage6 = reader.ReadInt16();
		this.HeightLimit = reader.ReadInt16();
		this.WidthLimit = reader.ReadInt16();
		// A stored zero becomes 1000, so a scale read from a stream is never 0.
		this.HeightScaleRaw = (this.HeightScaleRaw = reader.ReadUInt16()) == 0 ? (ushort)1000 : this.HeightScaleRaw;
		this.WidthScaleRaw = (this.WidthScaleRaw = reader.ReadUInt16()) == 0 ? (ushort)1000 : this.WidthScaleRaw;
		this.Pan = reader.ReadInt16();
		this.Detune = reader.ReadInt16();
		this.Volume = reader.ReadInt16();
		this.Tune = reader.ReadInt16();
		// Packed word: bits 0–3 are Mode, bits 4–7 are the four flags, and the high byte is
		// Channel. For 0x0312 this gives Mode 2, UseFilter true, the other flags false, and
		// Channel 3.
		int num = reader.ReadInt16();
		this.Mode = (short)(num & 0xF);
		this.UseFilter = (num & 0x10) != 0;
		this.UseLfo = (num & 0x20) != 0;
		this.UseSync = (num & 0x40) != 0;
		this.UseRing = (num & 0x80) != 0;
		this.Channel = (short)((num & 0xFF00) >> 8);
		this.PrimaryEnvelope.Read(reader);
		this.SecondaryEnvelope.Read(reader);
		this.TertiaryEnvelope.Read(reader);
		this.QuaternaryEnvelope.Read(reader);
		this.Reserve1 = reader.ReadInt16();
		this.Reserve2 = reader.ReadInt16();
		this.Reserve3 = reader.ReadInt16();
		// The seek uses the stored Size, not the number of bytes consumed, so the stream must
		// support seeking.
		reader.BaseStream.Position = position + (int)this.Size;
	}

	/// <summary>
	/// A new BinaryReader wraps the stream for each call, and this method does not dispose it.
	/// </summary>
	internal void ReadFrom(Stream stream)
	{
		BinaryReader reader = new BinaryReader(stream);
		this.Read(reader);
	}

	internal void WriteTo(Stream stream)
	{
		BinaryWriter binaryWriter = new BinaryWriter(stream);
		binaryWriter.Write(this.Id);
		binaryWriter.Write((short)this.Size);
		binaryWriter.Write(this.Cutoff);
		binaryWriter.Write(this.Resonance);
		binaryWriter.Write(this.Attack);
		binaryWriter.Write(this.Decay);
		binaryWriter.Write(this.Sustain);
		binaryWriter.Write(this.Stage1);
		binaryWriter.Write(this.Stage2);
		binaryWriter.Write(this.Stage3);
		binaryWriter.Write(this.Stage4);
		binaryWriter.Write(this.Stage5);
		binaryWriter.Write(this.Stage6);
		binaryWriter.Write(this.HeightLimit);
		binaryWriter.Write(this.WidthLimit);
		// The short cast keeps the bit pattern, so raw values above 32767 come back unchanged
		// through ReadUInt16.
		binaryWriter.Write((short)this.HeightScaleRaw);
		binaryWriter.Write((short)this.WidthScaleRaw);
		binaryWriter.Write((short)this.Pan);
		binaryWriter.Write((short)this.Detune);
		binaryWriter.Write((short)this.Volume);
		binaryWriter.Write((short)this.Tune);
		// Builds the word that Read unpacks. Mode 2 with UseFilter set and Channel 3 gives 2 |
		// 0x10 | 0x300 = 0x0312.
		int num = this.Mode;
		num |= (this.UseFilter ? 16 : 0);
		num |= (this.UseLfo ? 32 : 0);
		num |= (this.UseSync ? 64 : 0);
		num |= (this.UseRing ? 128 : 0);
		num |= this.Channel << 8;
		binaryWriter.Write((short)num);
		this.PrimaryEnvelope.WriteTo(stream);
		this.SecondaryEnvelope.WriteTo(stream);
		this.TertiaryEnvelope.WriteTo(stream);
		this.QuaternaryEnvelope.WriteTo(stream);
		binaryWriter.Write(this.Reserve1);
		binaryWriter.Write(this.Reserve2);
		binaryWriter.Write(this.Reserve3);
	}

	internal PatchRecord Clone()
	{
		// MemberwiseClone alone would leave both records sharing the same envelope objects.
		PatchRecord obj = this.MemberwiseClone() as PatchRecord;
		obj.TertiaryEnvelope = this.TertiaryEnvelope.Clone();
		obj.SecondaryEnvelope = this.SecondaryEnvelope.Clone();
		obj.QuaternaryEnvelope = this.QuaternaryEnvelope.Clone();
		obj.PrimaryEnvelope = this.PrimaryEnvelope.Clone();
		return obj;
	}

	/// <summary>
	/// Limits above 32767 are capped so the short cast cannot wrap. Scales are multiplied by 10 and
	/// rounded, so a widthScale of 150 becomes raw 1500, which get_WidthScale reports as 1.5.
	/// </summary>
	internal void SetLimits(int width, int height, float widthScale, float heightScale)
	{
		if (width > 32767)
		{
			this.WidthLimit = 32767;
		}
		else
		{
			this.WidthLimit = (short)width;
		}
		if (height > 32767)
		{
			this.HeightLimit = 32767;
		}
		else
		{
			this.HeightLimit = (short)height;
		}
		this.HeightScaleRaw = (ushort)Math.Round(heightScale * 10f);
		this.WidthScaleRaw = (ushort)Math.Round(widthScale * 10f);
	}
}
