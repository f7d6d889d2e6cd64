/*
 * Serializes four fixed split-menu color values as a record with header type 61726, either through
 * a writer or into a byte buffer at a given offset. Both paths fill the same constant values,
 * write the header through sprhx.a, then append the byte form of the struct. a() reports the
 * struct size plus that of sprfz.
 */
using System;
using System.Runtime.InteropServices;

internal partial class SplitMenuColorsRecord : spraj
{
	private partial struct SplitMenuColors
	{
		public uint FillColor;

		public uint LineColor;

		public uint ShadowColor;

		public uint ThreeDColor;

		[DllImport("kernel32", EntryPoint = "CopyMemory", SetLastError = false)]
		private static extern void CopyMemory(nint destination, nint source, int length);

		public static unsafe int Size
		{
			get
			{
				return sizeof(SplitMenuColors);
			}
		}
	}

	public SplitMenuColorsRecord(ushort type, ushort instance)
		: base(type, instance)
	{
	}

	public unsafe override void a(spref writer)
	{
		SplitMenuColors colors = default(SplitMenuColors);
		colors.FillColor = 134217741u;
		colors.LineColor = 134217740u;
		colors.ShadowColor = 134217751u;
		colors.ThreeDColor = 268435703u;
		// The header length is a() minus sizeof(sprfz), which leaves just sizeof(SplitMenuColors)
		// for the color payload.
		sprhx.a(61726, g(), e(), a() - sizeof(sprfz), writer);
		byte[] array = SplitMenuColors.a(colors);
		writer.b(array, array.Length);
	}

	public unsafe override void a(byte[] buffer, ref int offset)
	{
		SplitMenuColors colors = default(SplitMenuColors);
		colors.FillColor = 134217741u;
		colors.LineColor = 134217740u;
		colors.ShadowColor = 134217751u;
		colors.ThreeDColor = 268435703u;
		sprhx.a(61726, g(), e(), a() - sizeof(sprfz), buffer, ref offset);
		byte[] array = SplitMenuColors.a(colors);
		Array.Copy(array, 0, buffer, offset, array.Length);
		offset += array.Length;
	}

	public unsafe override int a()
	{
		return sizeof(SplitMenuColors) + sizeof(sprfz);
	}
}
