/*
 * Keeps a file name as an absolute or relative path, chosen at construction, and on saving passes
 * the formatted name with key "F" to the inherited dictionary.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using System.IO;
using LanvoDex.General;
using System.Web;

namespace LanvoDex
{
    internal class PdfPathFileSpecification : PdfFileSpecificationBase
    {
		private string filePath;

		private PdfFilePathType pathType;

		public PdfPathFileSpecification(string path, PdfFilePathType pathType)
			: base(path)
		{
			this.filePath = string.Empty;
			// Must be set before FileName below, since the setter branches on the path type.
			this.pathType = pathType;
			this.FileName = path;
		}

		public override string FileName
		{
			get
			{
				return this.filePath;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				if (value.Length == 0)
				{
					throw new ArgumentException("!Errors.InvalidArgument");
				}

				if (PdfFilePathType.Absolute == this.pathType)
				{
					// Resolved against the current directory, so "a.pdf" becomes a full path
					// there.
					this.filePath = Path.GetFullPath(value);
					return;
				}
				if (PdfFilePathType.Relative == this.pathType)
				{
					this.filePath = value;
				}
			}
		}

		protected override void Save()
		{
			base.Dictionary.b("F", new PdfString(base.FormatFileName(this.FileName, PdfFilePathType.Absolute == this.pathType)));
		}
    }
}
