/*
 * Builds the 24-byte payload of a record typed 175 from a border style's values, each written at a
 * fixed offset.
 */
namespace MellaRio {
	using System;

    internal class HeaderRecord : RecordBase2 {
		internal HeaderRecord()
        {
            iws = 175;
        }

        internal void BuildHeaderRecord(BorderStyle2 A_0) {
            // Bytes 14 to 19 are never written, so they stay zero.
            this.iwr = new byte[24];
            // Each ushort cast keeps only the low 16 bits of its value.
            Array.Copy(BitConverter.GetBytes((ushort)A_0.ogl()), 0, this.iwr, 0, 2);
            Array.Copy(BitConverter.GetBytes((ushort)A_0.ogm()), 0, this.iwr, 2, 2);
            Array.Copy(BitConverter.GetBytes(A_0.ogo()), 0, this.iwr, 4, 4);
            Array.Copy(BitConverter.GetBytes((ushort)A_0.ogp()), 0, this.iwr, 8, 2);
            Array.Copy(BitConverter.GetBytes((ushort)A_0.ogn()), 0, this.iwr, 10, 2);
            Array.Copy(BitConverter.GetBytes((ushort)A_0.ogi()), 0, this.iwr, 12, 2);
            Array.Copy(BitConverter.GetBytes(ValueConverter2.ToCode(A_0.ogk())), 0, this.iwr, 20, 4);
        }
    }
}
