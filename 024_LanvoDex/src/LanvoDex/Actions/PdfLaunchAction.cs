/*
 * Action that launches a file described by the FilePathSpecification held in FieldFilePath.
 * Initialize registers a change handler that writes a reference to that specification. A rename
 * through FileName therefore alters the object the reference points to rather than replacing the
 * entry.
 */
using System;
using LanvoDex.General;

namespace LanvoDex.Actions
{
	public partial class PdfLaunchAction : PdfAction
	{
		/// <summary>
		/// Uses the Absolute path type from the field initializer, which has already run at this
		/// point.
		/// </summary>
		public PdfLaunchAction(string fileName)
		{
			if (fileName == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecodeString("", 5));
			}
			this.FieldFilePath = new FilePathSpecification(fileName, this.pathType);
		}

		public PdfLaunchAction(string fileName, PdfFilePathType path)
		{
			if (fileName == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecodeString("", 19));
			}
			// The path type is set first because it is handed to the specification when that is
			// built.
			this.pathType = path;
			this.FieldFilePath = new FilePathSpecification(fileName, this.pathType);
		}

		public string FileName
		{
			get
			{
				return this.FieldFilePath.FileName;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException(PdfNamedAction.DecodeString("", 2));
				}
				// Null and empty names are rejected, and an equal name leaves the specification
				// untouched.
				if (value.Length == 0)
				{
					throw new ArgumentException(PdfNamedAction.DecodeString("", 2));
				}
				if (this.FieldFilePath.FileName != value)
				{
					this.FieldFilePath.FileName = value;
				}
			}
		}

		protected override void Initialize()
		{
			base.Initialize();
			base.Dictionary.AddChanged(new DocumentEventHandler(this.OnDictionaryChanged));
			base.Dictionary.SetOrRemove(PdfNamedAction.DecodeString("", 2), new PdfName(PdfNamedAction.DecodeString("", 2)));
		}

		private void OnDictionaryChanged(object sender, DocumentEventArgs e)
		{
			// A fresh reference to the same specification is written on each change.
			base.Dictionary.SetOrRemove(PdfNamedAction.DecodeString("", 14), new PdfReference(this.FieldFilePath));
		}

		private PdfFilePathType pathType = PdfFilePathType.Absolute;
	}
}
