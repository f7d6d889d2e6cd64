/*
 * Reads and writes a fixed five-value header in which only the second value varies. That value is
 * kept as the version, and the other four must be 0, 64, 0 and 10 in that order. ReadHeader and
 * WriteHeader use the same BinaryHelper layout, so a header written by one is accepted by the
 * other.
 */
using System;
using System.IO;

    internal partial class HeaderRecord : SerializableBase
    {
        internal int GetVersion()
        {
            return this.gfj;
        }

        internal void SetVersion(int value)
        {
            this.gfj = value;
        }

        protected override void ReadHeader(System.IO.BinaryReader reader)
        {
            int stringKey = 18;
            // Each fixed value is checked as soon as it is read, so reading stops at the first
            // mismatch and throws; gfj is replaced only after the first value has passed.
            if (BinaryHelper.esq(reader) != 0)
            {
                throw new Exception(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
            }
            this.gfj = BinaryHelper.esq(reader);
            if (BinaryHelper.esq(reader) != 64)
            {
                throw new Exception(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
            }
            if (BinaryHelper.esq(reader) != 0)
            {
                throw new Exception(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
            }
            if (BinaryHelper.esq(reader) != 10)
            {
                throw new Exception(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
            }
        }

        protected override void WriteHeader(System.IO.BinaryWriter writer)
        {
            BinaryHelper.eso(writer, 0);
            BinaryHelper.eso(writer, this.gfj);
            BinaryHelper.eso(writer, 64);
            BinaryHelper.eso(writer, 0);
            BinaryHelper.eso(writer, 10);
        }

        public HeaderRecord()
        {
        }
    }
