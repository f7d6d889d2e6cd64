/*
 * Serializes an object record: reading checks the stream against a default info block, then loads
 * the header before the body, and writing emits the header and body in that same order.
 */
using System;
using System.IO;

namespace LanvoDex.Actions
{
	internal class ObjectRecord : RecordBase
	{
		internal ObjectRecord()
		{
			whg = new PackedHeader2();
		}

		public static ObjectInfo CreateDefaultInfo()
		{
			ObjectInfo info = new ObjectInfo();
			info.oni(0);
			info.onh(15);
			info.ong((short)0);
			info.ong(61453);
			info.onf(4L);
			return info;
		}

		protected override void ReadFields(BinaryReader br)
		{
			// A false result stops the read with an exception before any field is touched.
			if (!ObjectInfo.onf(CreateDefaultInfo(), br))
			{
				throw new Exception(PdfNamedAction.b("𘁟\udcff\ud9ffƿ", 4));
			}
			this.whg.__n19581e27de7ced00ff1ce50b(br);
			whf = BinaryHelper.fil(br);
		}

		protected override void WriteFields(BinaryWriter bw)
		{
			// Writing skips the info check done in ReadFields.
			whg.__n19581e27de7ced00ff1ce50b(bw);
			BinaryHelper.fik(bw, this.whf);
		}
	}
}
