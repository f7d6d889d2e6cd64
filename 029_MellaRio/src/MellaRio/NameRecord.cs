namespace MellaRio {
    using System;
    using System.Text;

    internal class NameRecord : RecordBase2 {
		internal NameRecord()
        {
            iws = 48;
        }

#if MELLARIO_NAMERECORD_UNUSED // called by no file; its font entry type is LanvoDex-internal
		internal void BuildNameRecord(FontEntry A_0) {
            string name = A_0.agnm;
            iwr = new byte[12 + name.Length * 2];
            int number = 0;
            int separator = name.LastIndexOf('_');
            if (separator != -1 && separator != 0) {
                string suffix = name.Substring(separator + 1);
                if (NameValidator.adjx(suffix)) {
                    if (suffix.IndexOf('.') == -1) {
                        number = int.Parse(suffix);
                        name = name.Substring(0, separator);
                    }
                }
            }
            int nameIndex = ValueConverter2.IndexOfName(name);
            Array.Copy(BitConverter.GetBytes(A_0.agnn), 0, iwr, 0, 4);
            int flags = 0;
            if (nameIndex != -1) {
                flags |= 1;
            }
            iwr[4] = (byte)flags;
            if (nameIndex != -1) {
                iwr[6] = (byte)nameIndex;
            }
            iwr[7] = (byte)number;
            int offset = 8;
            BinaryCodec.WriteString(iwr, ref offset, A_0.agnm);
        }
#endif
    }
}
