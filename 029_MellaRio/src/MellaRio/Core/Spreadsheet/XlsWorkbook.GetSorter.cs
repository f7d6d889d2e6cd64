using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Spire.CompoundFile.XLS;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;
namespace MellaRio.Core.Spreadsheet
{
	public partial class XlsWorkbook : XlsObject, IWorkbook
	{
#if MELLARIO_SORTER_UNUSED // the workbook sorter: GetSorter is called by no file; DataSorter is held nowhere
		internal DataSorter GetSorter()
		{
			if (this.dataSorter == null)
			{
				this.dataSorter = new DataSorter(this);
			}
			return this.dataSorter;
		}
#endif

        // called by nothing built; the application context has no range clipboard (the clipboard writers are out of the build)
#if MELLARIO_CLIPBOARD_UNUSED
        /// <summary>
		/// Pass all the Workbook content to the clipboard buffer so it can be used for cut/copy paste operations
        /// </summary>
		public void CopyToClipboard()
		{
			this.CopyToClipboard(null);
		}
#endif

        /// <summary>
        /// Activates the workbook it turns the workbook into the active workbook within the application.
        /// </summary>
		public void Activate()
		{
			((AppHost)this.ReservedHandle).SetActiveWorkbook(this);
		}

		public void Close(string Filename)
		{
			this.Close(Filename != null && Filename.Length > 0, Filename);
		}

		public void Close(bool SaveChanges, string Filename)
		{
			if (SaveChanges)
			{
				if (Filename != null)
				{
					this.SaveAs(Filename);
				}
				else if (this.mFullFileName != null)
				{
					this.Save();
				}
			}
			if (this.Parent is System.Collections.IList)
			{
				IList list = (IList)this.Parent;
				int num = list.IndexOf(this);
				if (num >= 0)
				{
					list.RemoveAt(num);
				}
			}
			this.DisposeAll();
			GC.SuppressFinalize(this);
		}

        /// <summary>
        /// Closes the workbook and saves changes if needed.
        /// </summary>
        /// <param name="saveChanges">if true saves changes.</param>
		public void Close(bool saveChanges)
		{
			this.Close(saveChanges, null);
		}

		public void Close()
		{
			this.Close(false);
		}

		// called by nothing built; the application context makes no template-markers processor (IMarkersDesigner has no implementation)
#if MELLARIO_MARKERSDESIGNER_UNUSED
		public IMarkersDesigner CreateTemplateMarkersProcessor()
		{
			return AppImplementation.CreateTemplateMarkersProcessor(this);
		}
#endif

		public void MarkAsFinal()
		{
			XlsDocumentProperty xlsDocumentProperty = null;
			xlsDocumentProperty = (XlsDocumentProperty)(object)this.fDocumentSummary.CreateProperty(RecordTableEnumerator.b("\u0010IU%", 1));
			xlsDocumentProperty.Boolean = true;
		}

		public void Save()
		{
			if ((this.mFullFileName == null) || (this.mFullFileName.Length == 0))
			{
				throw new ApplicationException(RecordTableEnumerator.b("\u0010IU!\u001fx:2!\u007f_!'\u0011<80", 8));
			}
			this.SaveAs(this.mFullFileName);
		}

		public void SaveAs(string FileName)
		{
			this.SaveAs(FileName, ExcelSaveType.SaveAsXLS, this.Version);
		}

        /// <summary>
        /// Saves document as a file with a specified type.
        /// </summary>
        /// <param name="fileName">File name.</param>
        /// <param name="saveType">Type of file to save.</param>
		public void SaveAs(string fileName, ExcelSaveType saveType)
		{
			this.SaveAs(fileName, saveType, this.Version);
		}

        /// <summary>
        /// Save document as xlsb format.
        /// </summary>
        /// <param name="fileName">xlsb file name.</param>
        /// <param name="saveType">Excel save type.</param>
		public void SaveAsXlsb(string fileName, ExcelSaveType saveType)
		{
			this.SaveFileWithFormat(fileName, BuiltinFormat.Xlsb);
		}

        /// <summary>
        /// Save document as Ods format.
        /// </summary>
        /// <param name="fileName">Ods file name.</param>
        /// <param name="saveType">Excel save type.</param>
		public void SaveAsODS(string fileName, ExcelSaveType saveType)
		{
			this.SaveFileWithFormat(fileName, BuiltinFormat.Ods);
		}

        /// <summary>
        /// Saves workbook to specified file.
        /// </summary>
        /// <param name="fileName">
        /// File name to save.
        /// </param>
        /// <param name="format">
        /// Format to save workbook.
        /// </param>
		internal void SaveFileWithFormat(string fileName, BuiltinFormat format)
		{
			int n = 0;
			if (fileName == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b(")G=@/jM<n", n));
			}
			if (fileName.Length == 0)
			{
				throw new ArgumentException(RecordTableEnumerator.b(")G=@/jM<n", n));
			}
			string fullPath = System.IO.Path.GetFullPath(fileName);
			string directoryName = System.IO.Path.GetDirectoryName(fullPath);
			this.fSaving = true;
			if (System.IO.File.Exists(fullPath))
			{
				FileAttributes attributes = System.IO.File.GetAttributes(fullPath);
				if ((attributes & FileAttributes.ReadOnly) != (FileAttributes)0)
				{
					this.ClearReadOnly(fullPath);
				}
				if (this.ReservedHandle.CanOverwrite() && fullPath != this.mFullFileName)
				{
					System.IO.File.Delete(fullPath);
				}
			}
			if (directoryName.Length > 0 && !System.IO.Directory.Exists(directoryName))
			{
				System.IO.Directory.CreateDirectory(directoryName);
			}
			using (MemoryStream memoryStream = new MemoryStream())
			{
				this.SaveAs(memoryStream, ExcelSaveType.SaveAsXLS, ExcelVersion.Version2010);
				memoryStream.Position = 0L;
				LoadOptions xlsPasswordProvider = new LoadOptions(FileFormat2.Xlsx);
				if (!string.IsNullOrEmpty(this.PasswordToOpen))
				{
					xlsPasswordProvider.SetPassword(this.PasswordToOpen);
				}
				using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
				{
					Workbook2 workbook = new Workbook2(memoryStream, xlsPasswordProvider);
					workbook.Save(fileStream, format);
				}
			}
			this.mFullFileName = fullPath;
			this.fSaving = false;
			this.savedFlag = true;
			this.RaiseChanged();
		}

		internal int GetPageCount()
		{
			int result;
			using (MemoryStream memoryStream = new MemoryStream())
			{
				if (this.documentCache == null)
				{
					this.SaveAs(memoryStream, ExcelSaveType.SaveAsXLS, ExcelVersion.Version2010);
					memoryStream.Position = 0L;
					LoadOptions xlsPasswordProvider = new LoadOptions(FileFormat2.Xlsx);
					if (!string.IsNullOrEmpty(this.PasswordToOpen))
					{
						xlsPasswordProvider.SetPassword(this.PasswordToOpen);
					}
					this.documentCache = new Workbook2(memoryStream, xlsPasswordProvider);
				}
				if (this.imageExporter == null)
				{
					ConverterSetting converterSetting = new ConverterSetting();
					this.imageExporter = new PageExporter(this.documentCache, converterSetting);
				}
				result = this.imageExporter.TotalPages;
			}
			return result;
		}

		internal List<ImageRenderer> GetPages()
		{
			List<ImageRenderer> images;
			using (MemoryStream memoryStream = new MemoryStream())
			{
				if (this.documentCache == null)
				{
					this.SaveAs(memoryStream, ExcelSaveType.SaveAsXLS, ExcelVersion.Version2010);
					memoryStream.Position = 0L;
					LoadOptions xlsPasswordProvider = new LoadOptions(FileFormat2.Xlsx);
					if (!string.IsNullOrEmpty(this.PasswordToOpen))
					{
						xlsPasswordProvider.SetPassword(this.PasswordToOpen);
					}
					this.documentCache = new Workbook2(memoryStream, xlsPasswordProvider);
				}
				if (this.imageExporter == null)
				{
					ConverterSetting converterSetting = new ConverterSetting();
					this.imageExporter = new PageExporter(this.documentCache, converterSetting);
				}
				images = this.imageExporter.CollectPages;
			}
			return images;
		}

		internal void ExportToStream(int pageIndex, System.IO.Stream stream, ConverterSetting settings)
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				if (this.documentCache == null)
				{
					this.SaveAs(memoryStream, ExcelSaveType.SaveAsXLS, ExcelVersion.Version2010);
					memoryStream.Position = 0L;
					LoadOptions xlsPasswordProvider = new LoadOptions(FileFormat2.Xlsx);
					if (!string.IsNullOrEmpty(this.PasswordToOpen))
					{
						xlsPasswordProvider.SetPassword(this.PasswordToOpen);
					}
					this.documentCache = new Workbook2(memoryStream, xlsPasswordProvider);
				}
				if (this.imageExporter == null)
				{
					this.imageExporter = new PageExporter(this.documentCache, settings);
				}
				this.imageExporter.ApplyLicense(this.InternalLicense);
				this.imageExporter.RenderToStream(pageIndex, stream, settings);
			}
		}

        /// <summary>
        /// Save the document image with the specified dpiX and dpiY. 
        /// </summary>
        /// <param name="dpiX">X-axis dpi of the result image.</param>
        /// <param name="dpiY">Y-axis dpi of the result image.</param>
        public System.Drawing.Image[] SaveAsImages(float dpiX, float dpiY)
        {
            System.Drawing.Image[] images = null;
            using (System.IO.MemoryStream stm = new System.IO.MemoryStream())
            {
                SaveAs(stm, ExcelSaveType.SaveAsXLS, ExcelVersion.Version2010);
                stm.Position = 0;
                LoadOptions saveToImageProvider = new LoadOptions(FileFormat2.Xlsx);
                if (this.PasswordToOpen != null &&this.PasswordToOpen.Length != 0)
                {
                    saveToImageProvider.SetPassword(PasswordToOpen);
                }
                Workbook2 stmFolder = new Workbook2(stm, saveToImageProvider);
                ConverterSetting settings = new ConverterSetting();
                if (this.InnerWorkBook.ConverterSetting != null)
                {
                    settings = this.InnerWorkBook.ConverterSetting;
                }
                settings.SaveFormat = BuiltinFormat.Bitmap;
                settings.ImageFormat = ImageFormat.Tiff;
                PageExporter pageExporter = new PageExporter(stmFolder, settings);
                images = pageExporter.RenderAllPages(dpiX, dpiY);
            }
            this.fSaving = false;
            this.savedFlag = true;
            this.RaiseChanged();
            return images;
        }

        /// <summary>
        /// Saves document as image or xps.
        /// </summary>
        /// <param name="stream">image or xps file.</param>
        /// <param name="fileFormat">file format is bitmap or xps.</param>
        public void SaveAsImageOrXps(System.IO.Stream stream, FileFormat fileFormat)
        {
            ExcelVersion version_temp = this.sourceExcelVersion;
            this.sourceExcelVersion = ExcelVersion.Version2010;
            if (stream == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b(")G=@/jM<n", 3));
            }
            this.fSaving = true;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                LoadOptions xlsPasswordProvider;
                try
                {
                    SaveAs(memoryStream, ExcelSaveType.SaveAsXLS, ExcelVersion.Version2010);
                    memoryStream.Position = 0L;
                    xlsPasswordProvider = new LoadOptions(FileFormat2.Xlsx);
                }
                catch (Exception ex)
                {
                    if (!string.IsNullOrEmpty(this.FullFileName))
                    {
                        if (this.FullFileName.ToLower().Contains(RecordTableEnumerator.b(")G=@/jM<n", 3)))
                        {
                            xlsPasswordProvider = new LoadOptions(FileFormat2.Xlsx);
                        }
                        else
                        {
                            xlsPasswordProvider = new LoadOptions(FileFormat2.Xls);
                        }
                    }
                    else
                    {
                        throw ex;
                    }
                }
                if (!string.IsNullOrEmpty(this.PasswordToOpen))
                {
                    xlsPasswordProvider.SetPassword(this.PasswordToOpen);
                }
                Workbook2 workbook;
                if (memoryStream != null && memoryStream.Capacity != 0)
                {
                    workbook = new Workbook2(memoryStream, xlsPasswordProvider);
                }
                else
                {
                    workbook = new Workbook2(this.FullFileName, xlsPasswordProvider);
                }
                ConverterSetting converterSetting = new ConverterSetting();
                if (fileFormat == FileFormat.Bitmap)
                {
                    converterSetting.SaveFormat = BuiltinFormat.Bitmap;
                    converterSetting.ImageFormat = ImageFormat.Tiff;
                }
                else if (fileFormat == FileFormat.XPS)
                {
                    converterSetting.SaveFormat = BuiltinFormat.XPS;
                }
                PageExporter pageExporter = new PageExporter(workbook, converterSetting);
                pageExporter.Save(stream);
            }
            stream.Flush();
            this.fSaving = false;
            this.savedFlag = true;
            this.RaiseChanged();
            this.sourceExcelVersion = version_temp;
        }

        /// <summary>
        /// Saves document as image or xps.
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <param name="fileFormat">file format is bitmap or xps.</param>
        public void SaveAsImageOrXps(string fileName, FileFormat fileFormat)
        {
            int n = 11;
            if (fileName == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("-/\u0015\u0013\u007fZ7\rv", n));
            }
            if (fileName.Length == 0)
            {
                throw new ArgumentException(RecordTableEnumerator.b("-/\u0015\u0013\u007fZ7\rv", n));
            }
            string fullPath = Path.GetFullPath(fileName);
            string directoryName = Path.GetDirectoryName(fullPath);
            if (File.Exists(fullPath))
            {
                FileAttributes attributes = File.GetAttributes(fullPath);
                if ((attributes & FileAttributes.ReadOnly) != (FileAttributes)0)
                {
                    this.ClearReadOnly(fullPath);
                }
                if (this.ReservedHandle.CanOverwrite() && fullPath != this.mFullFileName)
                {
                    File.Delete(fullPath);
                }
            }
            if (directoryName.Length > 0&& !Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
            using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            {
                this.SaveAsImageOrXps(fileStream, fileFormat);
            }
        }
	}
}
