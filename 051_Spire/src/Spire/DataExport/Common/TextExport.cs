// Base of the text-stream export components (no folder holds it), written from the writers'
// calls: they take its CurrentEncoding for the text they write.
using System.IO;
using System.Text;

namespace Spire.DataExport.Common
{
	public abstract class TextExport : ExportBase
	{
		private EncodingType encoding = EncodingType.ASCII;

		public EncodingType Encoding
		{
			get { return encoding; }
			set { encoding = value; }
		}

		public System.Text.Encoding CurrentEncoding
		{
			get
			{
				switch (encoding)
				{
					case EncodingType.OEM:
						return System.Text.Encoding.GetEncoding(Culture.TextInfo.OEMCodePage);
					case EncodingType.UTF8:
						return new UTF8Encoding(false);
					case EncodingType.UTF16:
						return new UnicodeEncoding(false, false);
					default:
						return System.Text.Encoding.ASCII;
				}
			}
		}

		internal TextWriter CreateWriter(Stream stream)
		{
			return new StreamWriter(stream, CurrentEncoding);
		}
	}
}
