/*
 * Holds save settings that accept only the Odt and Ott formats. Both constructors and the Format
 * setter pass through SetFileFormat. The ExportAllFields getter and setter pair reads and writes
 * one stored flag.
 */
using System;
using WelriTec.Fields;
using WelriTec.Utilities;
using WelriTec.Documents;
using WelriTec.Reporting;
using WelriTec.Fields.Shape;
using WelriTec.Collections;

namespace WelriTec
{
	internal class OdtSaveOptions : FormatHandler
	{
		public OdtSaveOptions() : this(FileFormat.Odt)
		{
		}

		public OdtSaveOptions(FileFormat A_0)
		{
			this.SetFileFormat(A_0);
		}

		public override FileFormat Format
		{
			get { return this.format; }
			set { this.SetFileFormat(value); }
		}

		/// <summary>
		/// Any format other than Odt or Ott throws ArgumentException and leaves the stored format
		/// unchanged. A constructor given such a value therefore fails outright.
		/// </summary>
		private void SetFileFormat(FileFormat A_0)
		{
			switch (A_0)
			{
			case FileFormat.Odt:
			case FileFormat.Ott:
				this.format = A_0;
				return;
			default:
				throw new ArgumentException(BookmarkStart.b("", 15));
			}
		}

		public bool ExportAllFields()
		{
			return this.exportAllFields;
		}

		public void ExportAllFields(bool A_0)
		{
			this.exportAllFields = A_0;
		}

		private FileFormat format;

		private bool exportAllFields;
	}
}
