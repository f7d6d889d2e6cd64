/*
 * Holds the merging, opening, licensing and export entry points shared by every PDF document type.
 * The merge helpers load each source as a LoadedPdfDocument, append it to a PdfNewDocument, and
 * then carry XFA and NeedAppearances flags over to the destination form so that merged form fields
 * are rendered. The static PdfNewDocument.IsMergedDocument flag set during merges is shared by all
 * documents, not just the one being built. Save(string, FileFormat) sends work to the HTML, SVG,
 * XPS and Word exporters, which all cover pages 0 through Pages.Count - 1 unless a range is given.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Drawing.Imaging;
using LanvoDex.Fields;
using LanvoDex.Widget;
using LanvoDex.Security;
using LanvoDex.Actions;
using LanvoDex.Exporting;
using LanvoDex.Implementation.Exporting.PdfToHtml;
using Spire.License;

namespace LanvoDex
{
	#region
	/// <summary>
	/// Base of format of pdf.
	/// </summary>
	public abstract partial class PdfDocumentBase : IDisposable
	{
		#region 属性

		/// <summary>
		/// Starts as true for every new document.
		/// </summary>
		[Obsolete("This property may be removed in the future, please use ConverterOptions.SetToXpsOptions method instead.")]
        internal bool LegacyXpsMode = true;
        /// <summary>
        /// Reset to true and then recomputed by CheckLicense each time a document is constructed.
        /// </summary>
        private bool licenseValid = true;
        /// <summary>
        /// Starts at Normal for every new document.
        /// </summary>
        private PdfCompressionLevel compressionLevel = PdfCompressionLevel.Normal;
        #endregion

        #region MergeDocument

        /// <summary>
        /// Merge PdfDocument and one or more file,stream
        /// </summary>
        /// <param name="dest">Pdf document instance</param>
        /// <param name="sourceDocuments">string or stream or byte[] array</param>
        public static PdfDocumentBase Merge(
			PdfDocumentBase dest, params object[] sourceDocuments)
		{
			// Each item may be a LoadedPdfDocument, a path string, a Stream or a byte array; any
			// other type causes an ArgumentException that includes its runtime type.
			object sourceDocument;
			string stringSource;
			Stream streamSource;
			byte[] dataSource;
			LoadedPdfDocument tempDocument;
			if (dest == null)
			{
				// With no destination, a fresh empty document is created and returned, so callers
				// should use the return value rather than their own reference.
				dest = new PdfNewDocument();
			}
			for (int i = 0; i < sourceDocuments.Length; ++i)
			{
				sourceDocument = sourceDocuments[i];
				stringSource = sourceDocument as string;
				streamSource = sourceDocument as Stream;
				dataSource = sourceDocument as byte[];
				// An item that is already loaded is appended as it is; only the other kinds are
				// loaded here.
				tempDocument = sourceDocument as LoadedPdfDocument;
				if (tempDocument == null)
				{
					if (stringSource != null)
						tempDocument = new LoadedPdfDocument(stringSource);
					else
					{
						if (streamSource != null)
							tempDocument = new LoadedPdfDocument(streamSource);
						else
						{
							if (dataSource != null)
								tempDocument = new LoadedPdfDocument(dataSource);
							else
								throw new ArgumentException(PdfNamedAction.DecodeString("", 17) + sourceDocument.GetType());
						}
					}
				}
				// Pages are appended before the form flags are checked, so an exception from a
				// later item leaves the earlier items already appended to dest.
				dest.AppendDocument(tempDocument);
				// Form flags are carried over only when dest is a PdfNewDocument and both sides
				// have a form; otherwise the pages are merged with no flag changes.
				if (dest is PdfNewDocument && (dest as PdfNewDocument).Form != null && tempDocument.Form != null)
				{
					if ((tempDocument.Form as PdfFormWidget).IsXFAForm)
					{
						// The XFA case and the NeedAppearances case set the same three flags, so a
						// source form that needs appearances is handled like an XFA one.
						PdfNewDocument.IsMergedDocument = true;
						(dest as PdfNewDocument).Form.NeedAppearances = true;
						(dest as PdfNewDocument).Form.IsXFA = true;
					}
					else
					{
						if (tempDocument.Form.NeedAppearances)
						{
							PdfNewDocument.IsMergedDocument = true;
							(dest as PdfNewDocument).Form.NeedAppearances = true;
							(dest as PdfNewDocument).Form.IsXFA = true;
						}
					}
				}
			}
			return dest;
		}
		#endregion
		#region 方法

		/// <summary>
		/// Save to stream.
		/// </summary>
		/// <param name="stream">Output stream.</param>
		public abstract void Save(Stream stream);

		/// <summary>
		/// Merge streams.
		/// </summary>
		/// <param name="inputStreams">Input streams.</param>
		/// <returns>Output PdfDocumentBase object.</returns>
		internal static PdfDocumentBase MergeStreams(System.IO.Stream[] inputStreams)
		{
			// Stream merge: any source that reports IsInitialized or has an XFA form marks the
			// result as XFA, and NeedAppearances is set once, after all streams have been
			// appended.
			if (inputStreams == null)
				throw new ArgumentNullException(PdfNamedAction.DecodeString("", 18));
			PdfNewDocument dest = new PdfNewDocument();
			// Static flag: it is set before any stream is read and stays set for later documents.
			PdfNewDocument.IsMergedDocument = true;
			bool isConvertDocument = false;
			for (int i = 0; i < inputStreams.Length; i++)
			{
				Stream stream = inputStreams[i];
				// A null entry throws only when it is reached, after the earlier streams have
				// already been appended to dest.
				if (stream == null)
					throw new ArgumentNullException(PdfNamedAction.DecodeString("", 18));
				LoadedPdfDocument srcDoc = new LoadedPdfDocument(stream);
				if (srcDoc.IsInitialized())
				{
					isConvertDocument = true;
					dest.Form.IsXFA = true;
				}
				else if (srcDoc.Form != null)
				{
					if ((srcDoc.Form as PdfFormWidget).IsXFAForm)
					{
						isConvertDocument = true;
						dest.Form.IsXFA = true;
					}
				}
				dest.AppendDocument(srcDoc);
			}
			// For example, merging one plain stream and one XFA stream sets NeedAppearances on the
			// result; merging only plain streams leaves it unchanged.
			if (dest.Form != null && isConvertDocument)
			{
				dest.Form.NeedAppearances = true;
			}
			return dest;

		}

		/// <summary>
		/// Merge files.
		/// </summary>
		/// <param name="fileNames">Input file names.</param>
		/// <returns>Output PdfDocumentBase object.</returns>
		internal static PdfDocumentBase MergeFiles(string[] fileNames)
		{
			// File merge follows the same steps as MergeStreams but also collects the sources'
			// NeedAppearances values.
			if (fileNames == null)
				throw new ArgumentNullException(PdfNamedAction.DecodeString("", 7));
			PdfNewDocument dest = new PdfNewDocument();
			PdfNewDocument.IsMergedDocument = true;
			bool isConvertXFA = false;
			bool needAppearance = false;
			foreach (string fileName in fileNames)
			{
				if (fileName == null)
					throw new ArgumentNullException(PdfNamedAction.DecodeString("", 7));
				LoadedPdfDocument srcDoc = new LoadedPdfDocument(fileName);
				if (srcDoc.IsInitialized())
				{
					isConvertXFA = true;
					dest.Form.IsXFA = true;
				}
				else if (srcDoc.Form != null)
				{
					if ((srcDoc.Form as PdfFormWidget).IsXFAForm)
					{
						isConvertXFA = true;
						dest.Form.IsXFA = true;
					}
					// Only sources that have a form contribute; once any source reports
					// NeedAppearances, the value stays true.
					needAppearance = needAppearance || srcDoc.Form.NeedAppearances;
				}
				dest.AppendDocument(srcDoc);
			}
			// Both conditions are needed: an XFA file together with an AcroForm file that needs
			// appearances sets the flag, but XFA files that need none do not, unlike MergeStreams.
			if (needAppearance && dest.Form != null && isConvertXFA)
			{
				dest.Form.NeedAppearances = true;
			}
			return dest;
		}
		/// <summary>
		/// Open a password protected file as a new document.
		/// </summary>
		/// <param name="fileName">Input file name.</param>
		/// <param name="password">Password of the file.</param>
		/// <returns>Output PdfDocumentBase object.</returns>
		internal static PdfDocumentBase OpenFileWithPassword(string fileName, string password)
		{
			// Unlike the merge helpers, this does not set the static IsMergedDocument flag.
			PdfNewDocument dest = new PdfNewDocument();
			bool isConvertXFA = false;
			// The password goes to the loader, so a wrong password fails here, before anything is
			// appended.
			LoadedPdfDocument srcDoc = new LoadedPdfDocument(fileName, password);
			if (srcDoc.IsInitialized())
			{
				isConvertXFA = true;
				dest.Form.IsXFA = true;
			}
			else if (srcDoc.Form != null)
			{
				if ((srcDoc.Form as PdfFormWidget).IsXFAForm)
				{
					isConvertXFA = true;
					dest.Form.IsXFA = true;
				}
			}
			dest.AppendDocument(srcDoc);
			if (dest.Form != null && isConvertXFA)
			{
				dest.Form.NeedAppearances = true;
			}
			return dest;
		}


		/// <summary>
		/// Appends one loaded source and marks the destination as XFA with NeedAppearances when the
		/// source reports IsInitialized or has an XFA form; a null dest is replaced by a new
		/// document.
		/// </summary>
		internal static PdfDocumentBase AppendSource(PdfDocumentBase dest, LoadedPdfDocument source)
		{
			if (source != null)
			{
				if (dest == null)
					dest = new PdfNewDocument();
				dest.AppendDocument(source);
				if (dest is PdfNewDocument && (dest as PdfNewDocument).Form != null)
				{
					// The flags change only when dest is a PdfNewDocument with a form.
					if (source.IsInitialized()
						|| (source.Form != null && (source.Form as PdfFormWidget).IsXFAForm))
					{
						(dest as PdfNewDocument).Form.NeedAppearances = true;
						(dest as PdfNewDocument).Form.IsXFA = true;
					}
				}
			}
			else
				throw new ArgumentNullException(PdfNamedAction.DecodeString("", 8));
			return dest;
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Each document gets its own font cache before the license check runs.
		/// </summary>
		internal PdfDocumentBase()
		{
			documentFontCache = new PdfFontCache();
			licenseValid = true;
            CheckLicense();
		}
        /// <summary>
        /// Sets licenseValid from the license type resolved for this class: Permanent and Licensed
        /// give true, Evaluation gives false.
        /// </summary>
        private void CheckLicense()
        {
            // Resetting first means any license type not listed in the switch leaves the field
            // true.
            licenseValid = true;
            System.ComponentModel.License lic = null;
            LicenseManager.IsValid(typeof(PdfDocumentBase), this, out lic);
            LicenseType licType = LicenseResolver.GetLicenseType(lic); 
            switch (licType)
            {
                case LicenseType.Permanent:                
                    licenseValid = true;
                    break;
                case LicenseType.Licensed:
                    licenseValid = true;
                    break;
                case LicenseType.Evaluation:
                    licenseValid = false;
                    break;
            }
        } 
		#endregion
        /// <summary>
        /// Register a resource which will be disposed when the document is closed.
        /// </summary>
        /// <param name="obj">Disposable resource</param>
        public void DisposeOnClose(IDisposable obj)
        {
        	// Null is ignored, so callers may pass an optional resource without checking it first.
        	if (obj != null)
        		DisposeObjects.Add(obj);
        }

        /// <summary>
        /// Save document to file in specified format.
        /// </summary>
        /// <param name="fileName">Filenamme to save</param>
        /// <param name="fileformat">Output file format.</param>
        public void Save(string fileName, FileFormat fileformat)
        {
            // Any format not listed leaves the switch without writing anything; DOC and DOCX share
            // one call that differs only in its boolean argument.
            switch (fileformat)
            {
                case FileFormat.PDF:
                    Save(fileName);
                    break;
                case FileFormat.HTML:
                    SaveToHtml(fileName);
                    break;
                case FileFormat.SVG:
                    SaveWholeToFile(fileName);
                    break;
                case FileFormat.XPS:
                    SaveToXPS(fileName);
                    break;
                case FileFormat.DOC:
                case FileFormat.DOCX:
                    this.SaveToWord(fileName, fileformat == FileFormat.DOCX);
                    break;
            }
        }
        /// <summary>
        /// Convert pdf file to svg file.
        /// </summary>
        /// <param name="filename">File path and name.</param>
        /// <param name="firstPageIndex">First page index. Index of document's first page is 0.</param>
        /// <param name="lastPageIndex">Last page index.</param>
        internal void SaveRangeToFile(string filename, int firstPageIndex, int lastPageIndex)
        {
            ConvertSvg.SavePageRange(this, filename, false, firstPageIndex, lastPageIndex);
        }
		/// <summary>
		/// Covers every page; for a five-page document the range is 0 to 4.
		/// </summary>
		private void SaveWholeToFile(string fileName)
		{
			this.SaveRangeToFile(fileName, 0, Pages.Count - 1);
		}

		/// <summary>
		/// Convert to html.
		/// </summary>
		/// <param name="filename">Filename to save as.</param>
		public void SaveToHtml(string filename)
		{
			// A null name and an empty name both fail before any folder is created.
			if (filename == null)
				throw new ArgumentNullException(PdfNamedAction.DecodeString("", 9));
			if (filename.Length == 0)
				throw new ArgumentException(PdfNamedAction.DecodeString("", 9));
			string fileName = Path.GetFullPath(filename);
			String folderName = Path.GetDirectoryName(fileName);

			// Missing parent folders are created, so a new path in a new folder can be written.
			if (!Directory.Exists(folderName))
				Directory.CreateDirectory(folderName);
			if (File.Exists(fileName))
			{
				// 获取这个文件的访问控制权限
				FileAttributes f = File.GetAttributes(fileName);
				// An existing read-only target is rejected with the full path appended to the
				// message; a writable target is overwritten.
				if ((f & FileAttributes.ReadOnly) != 0)
					throw new ArgumentException(PdfNamedAction.DecodeString("", 9) + fileName);
			}
            PdfToHtmlExporter convertToHtml = new PdfToHtmlExporter();
            // In embedded SVG mode the page-splitting and image parameters below are never built
            // or applied.
            if (ConvertOptions.UseEmbeddedSvgMode)
            {
                convertToHtml.WriteHtmlFile(this, filename);
                return;
            }

            PdfToHtmlParameter convertParameter = new PdfToHtmlParameter();
            convertParameter.IsEmbedImage = ConvertOptions.UseEmbeddedImage;
            // MaxPageInOneFile controls how many pages go into each HTML file written.
            convertParameter.SplitHtmlNumber = ConvertOptions.MaxPageInOneFile;
            convertToHtml.Parameter = convertParameter;
            convertToHtml.Save(this, filename);
		}

        /// <summary> 
        /// Convert partial pdf file to html stream.
        /// </summary>
        /// <param name="firstPageIndex">First page index. Index of document's first page is 0.</param>
        /// <param name="lastPageIndex">Last page index.</param>
        /// <param name="stream">Html stream.</param>
        internal void WriteHtmlRange(int firstPageIndex, int lastPageIndex, Stream stream)
        {
            // A new exporter is created for each call, so no state is kept between conversions.
            PdfToHtmlExporter convertToHtml = new PdfToHtmlExporter();
            convertToHtml.WriteHtmlPages(this, stream, firstPageIndex, lastPageIndex);
        }

        /// <summary>
        /// Convert to html stream.
        /// </summary>
        /// <param name="stream">Html stream.</param>
        public void SaveToHtml(Stream stream)
        {
            // Covers every page from 0 to Pages.Count - 1, written to the caller's stream.
            WriteHtmlRange(0, Pages.Count - 1, stream);
        }

        /// <summary>
        /// Convert partial pdf file to xps stream.
        /// </summary>
        /// <param name="firstPageIndex">First page index. Index of document's first page is 0.</param>
        /// <param name="lastPageIndex">Last page index.</param>
        /// <param name="stream">Xps stream.</param>
        internal void WriteXpsRange(int firstPageIndex, int lastPageIndex, Stream stream)
        {
            // The XPS output is produced by the image converter for the given page range.
            PdfToImageConverter convertToHtml = new PdfToImageConverter();
            convertToHtml.ConvertPageRange(this, stream, firstPageIndex, lastPageIndex);
        }

        /// <summary>
        /// Convert pdf to xps stream.
        /// </summary>
        /// <param name="stream">Stream to be saved.</param>
        public void SaveToXPS(Stream stream)
        {
            // Covers every page from 0 to Pages.Count - 1.
            WriteXpsRange(0, Pages.Count - 1, stream);
        }

        /// <summary>
        /// Convert pdf to xps file.
        /// </summary>
        /// <param name="savefilename">Filename to save as.</param>
        public void SaveToXPS(string savefilename)
        {
            // Checks the name and target the same way as SaveToHtml before opening any file.
            if (savefilename == null)
                throw new ArgumentNullException(PdfNamedAction.DecodeString("", 12));
            if (savefilename.Length == 0)
                throw new ArgumentException(PdfNamedAction.DecodeString("", 12));
            string fileName = Path.GetFullPath(savefilename);
            String folderName = Path.GetDirectoryName(fileName);

            if (!Directory.Exists(folderName))
                Directory.CreateDirectory(folderName);
            if (File.Exists(fileName))
            {
                // 获取这个文件的访问控制权限
                FileAttributes f = File.GetAttributes(fileName);
                if ((f & FileAttributes.ReadOnly) != 0)
                    throw new ArgumentException(PdfNamedAction.DecodeString("", 12) + fileName);
            }
            // FileMode.Create truncates an existing file; FileShare.Read lets other readers open
            // it while it is being written, and the using block closes the stream even if
            // conversion throws.
            using (FileStream stream = new FileStream(savefilename, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
                PdfToImageConverter instance = new PdfToImageConverter();
                instance.ConvertDocument(this, stream);
            }
        }

		#endregion
	}
}
