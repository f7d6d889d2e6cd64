/*
 * Turns an existing HTML file into a PDF saved in the output folder named in the application's
 * configuration file.
 */
using System;

namespace ZalviTraer
{
	/// <summary>
	/// HTML格式转换器
	/// </summary>
	public class HTMLConverter : BaseConverter, IConvertable
	{
		#region IConvertable 成员

		/// <summary>
		/// 执行转换
		/// </summary>
		/// <param name="fileFullName"></param>
		public void Convert(string fileFullName)
		{
			// A missing source file throws before any document is created.
			if(!System.IO.File.Exists(fileFullName))			
				throw new Exception(string.Format(file_can_not_be_found, fileFullName));
			
			LanvoDex.PdfDocument doc = new LanvoDex.PdfDocument();

			doc.LoadFromHTML(fileFullName,true,true,true);         
			
			System.IO.FileInfo fi = new System.IO.FileInfo(fileFullName);

			System.Configuration.Configuration cfg = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
			
			// The name keeps the source extension and appends the save suffix, so a.htm becomes
			// a.htm plus that suffix; a missing output_folder setting throws on Value.
			string saveFileName = System.IO.Path.Combine(cfg.AppSettings.Settings[output_folder].Value,System.IO.Path.GetFileName(fileFullName)+file_save_format);
			doc.SaveToFile(saveFileName);
			doc.Close();
		}

		#endregion


	}
}
