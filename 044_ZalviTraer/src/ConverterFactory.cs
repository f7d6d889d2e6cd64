using System;
using System.IO;

namespace ZalviTraer
{
	/// <summary>
	/// 转换器工厂类
	/// </summary>
	/// <remarks>返回某文件格式的转换器</remarks>
	public partial class ConverterFactory
	{
		/// <summary>
		/// 获得转换器
		/// </summary>
		/// <param name="fileFullName"></param>
		/// <returns></returns>
		/// <exception cref="System.Exception">The File can not be found.</exception>
		/// <exception cref="System.Exception">The File format can not be supported.</exception>
		public static IConvertable GetConverter(string fileFullName)
		{	
			//检查转换类型是否支持
			FileInfo fi = new FileInfo(fileFullName);
			if(!System.IO.File.Exists(fileFullName))
				throw new Exception(fi.Name+can_not_be_found);

			string strExtendName = null;

			if((strExtendName = Path.GetExtension(fileFullName).ToLower()) == null )
				throw new Exception(fi.Name+format_could_not_be_supported);

			switch(strExtendName)
			{
				case format_doc:
				case format_dot:
				case format_docx:
					return new WordConverter();
				case format_htm:
				case format_html:
					return new HTMLConverter();
				case format_xls:
				case format_xlsx:
					return new ExcelConverter();
				case format_txt:					
					return new TextConverter();
				case format_jpg:
				case format_jpeg:
				case format_png:
				case format_bmp:
				case format_tiff:				
					return new ImageConverter();
				default:
					throw new Exception(fi.Name + format_could_not_be_supported);
			}
		}
  }
}
