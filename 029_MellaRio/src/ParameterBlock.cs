/*
 * Builds a 14-byte record tagged 4154 that holds six 16-bit fields at offsets 0 to 10 and a flag
 * byte at 12; the constructor sets the defaults. ApplyFlags overwrites all six fields from a
 * SheetContext and then recomputes the flag byte.
 */
using System;

internal class ParameterBlock : PacketBase
{
	internal ParameterBlock()
	{
		Tag(4154);
		Size(14);
		byte[] array = (data = new byte[14]);
		array[0] = 20;
		array[2] = 15;
		array[4] = 30;
		array[6] = 100;
		array[8] = 100;
		array[10] = 150;
	}

	/// <summary>
	/// Each setter writes the low 16 bits of value in BitConverter byte order, so larger values are
	/// truncated.
	/// </summary>
	internal void SetWidth(int value)
	{
		Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, 0, 2);
	}

	internal void SetHeight(int value)
	{
		Array.Copy(BitConverter.GetBytes((short)value), 0, data, 2, 2);
	}

	internal void SetDepthLimit(int value)
	{
		Array.Copy(BitConverter.GetBytes((short)value), 0, data, 4, 2);
	}

	internal void SetStride(int value)
	{
		Array.Copy(BitConverter.GetBytes((short)value), 0, data, 6, 2);
	}

	internal void SetCapacity(int value)
	{
		Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, 8, 2);
	}

	internal void SetMode(int value)
	{
		Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, 10, 2);
	}

	internal void ApplyFlags(SheetContext context)
	{
		SetWidth(context.GetWidth());
		SetHeight(context.GetHeight());
		SetDepthLimit(context.GetDepthLimit());
		SetStride(context.GetStride());
		SetCapacity(context.GetCapacity());
		SetMode(context.GetMode());
		// Starts from 0x14. Bit 0x04 is cleared when the chart is not auto-scaled, then bits 0x01,
		// 0x02 and 0x20 are added as below; for example, a clustered kind that is not auto-scaled
		// ends at 0x12.
		byte b = 20;
		if (!context.IsAutoScaled())
		{
			b = (byte)(b & 0xFB);
		}
		if (!context.HasRightAngleAxes())
		{
			b = (byte)(b | 1);
		}
		FunctionId kind = context.GetFunctionId();
		if (kind == FunctionId.Column3DClustered || kind == FunctionId.Bar3DClustered || kind == FunctionId.ConeClustered || kind == FunctionId.ConeBarClustered || kind == FunctionId.CylinderClustered || kind == FunctionId.CylinderBarClustered || kind == FunctionId.PyramidClustered || kind == FunctionId.PyramidBarClustered)
		{
			b = (byte)(b | 2);
		}
		if (context.HasFlatWalls())
		{
			b = (byte)(b | 0x20);
		}
		data[12] = b;
	}
}
