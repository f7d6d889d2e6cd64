/// <summary>
/// Keeps a 16-bit value byte-swapped: FromUInt16(0x1234) stores 0x3412, and ToUInt16 returns that
/// swapped value.
/// </summary>
internal struct BigEndianWord
{
		private ushort kgb;

		public static BigEndianWord FromUInt16(ushort value)
		{
			return new BigEndianWord
			{
				kgb = (ushort)(((value & 255) << 8) | (value >> 8))
			};
		}

		public static ushort ToUInt16(BigEndianWord value)
		{
			return value.kgb;
		}
}
