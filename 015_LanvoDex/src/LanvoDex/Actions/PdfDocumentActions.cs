using System;
using LanvoDex.Exceptions;

namespace LanvoDex.Actions
{
	/// <summary>
	/// Document actions which triggered by different events.
	/// </summary>
	public class PdfDocumentActions : IDictionaryProvider
	{
		//Fields
		PdfAction afterOpenAction;
		PdfJavaScriptAction beforeCloseAction;
		PdfJavaScriptAction beforeSaveAction;
		PdfJavaScriptAction afterSaveAction;		
		PdfJavaScriptAction beforePrintAction;
		PdfJavaScriptAction afterPrintAction;
		PdfDictionary	dictionary = new PdfDictionary();
		PdfNorvoTor document;

		internal PdfDocumentActions(PdfNorvoTor document)
		{
			if(document == null)
			{
				throw new ArgumentNullException("doc");
			}
			if(PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
			{
				throw new PdfConformanceException(SR.GetString(SR.NotSupportActionInPDFA));
			}

			this.document = document;
		}		

		/// <summary>
		/// Gets/Sets the action to be performed after the document has been opened.
		/// </summary>
		public PdfAction AfterOpenAction
		{
			get
			{
				return this.afterOpenAction;
			}
			set
			{
				if(this.afterOpenAction != value)
				{
					this.afterOpenAction = value;
					PdfDictionary.SetEntryOrRemove(this.document, SR.GetString(SR.SetInFilewithPDFName), this.afterOpenAction);					
				}				
			}
		}

		/// <summary>
		/// Gets/Sets the action to be performed before the document is closed.
		/// </summary>
		public PdfJavaScriptAction BeforeCloseAction
		{
			get
			{
				return this.beforeCloseAction;
			}
			set
			{
				if(this.beforeCloseAction != value)
				{
					this.beforeCloseAction = value;
					dictionary.PutEntryOrRemove(SR.GetString(SR.SetInWCwithPDFC), beforeCloseAction);					
				}				
			}
		}

		/// <summary>
		/// Gets/Sets the action to be performed before the document is saved.
		/// </summary>
		public PdfJavaScriptAction BeforeSaveAction
		{
			get
			{
				return this.beforeSaveAction;
			}
			set
			{
				if(this.beforeSaveAction != value)
				{
					this.beforeSaveAction = value;
					dictionary.PutEntryOrRemove(
						SR.GetString(SR.SetInWSwithPDFS),beforeSaveAction);					
				}				
			}
		}

		/// <summary>
		/// Gets/Sets the action to be performed after the document is saved.
		/// </summary>
		public PdfJavaScriptAction AfterSaveAction
		{
			get
			{
				return this.afterSaveAction;
			}
			set
			{
				if(this.afterSaveAction != value)
				{
					this.afterSaveAction = value;
					dictionary.PutEntryOrRemove(
						SR.GetString(SR.SetInWSwithPDFS),afterSaveAction);					
				}				
			}
		}

		/// <summary>
		/// Gets/Sets the action to be performed before the document is printed.
		/// </summary>
		public PdfJavaScriptAction BeforePrintAction
		{
			get
			{
				return this.beforePrintAction;
			}
			set
			{
				if(this.beforePrintAction != value)
				{
					this.beforePrintAction = value;
					dictionary.PutEntryOrRemove(
						SR.GetString(SR.SetInWWwithPDFW),beforePrintAction);					
				}				
			}
		}

		/// <summary>
		/// Gets/Sets the action to be performed after the document is printed.
		/// </summary>
		public PdfJavaScriptAction AfterPrintAction
		{
			get
			{
				return this.afterPrintAction;
			}
			set
			{
				if(this.afterPrintAction != value)
				{
					this.afterPrintAction = value;
					dictionary.PutEntryOrRemove(
						SR.GetString(SR.SetInDPwithPDFD),afterPrintAction);					
				}				
			}
		}

		#region IDictionaryProvider Members
		[System.Runtime.CompilerServices.SpecialName]
		IPdfPrimitive IDictionaryProvider.Dictionary2()
		{
			return this.dictionary;
		}
		#endregion
	}
}
