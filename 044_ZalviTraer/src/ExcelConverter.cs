// Class missing from the part (ConverterFactory makes it for .xls/.xlsx): written as its sibling converters are, over
// MellaRio's PDF conversion (Workbook.SaveToFile(name, FileFormat.PDF)); output folder and name as HTMLConverter's.
using System;
using System.Configuration;
using System.IO;
using MellaRio;

namespace ZalviTraer
{
    /// <summary>
    /// Excel格式转换器
    /// </summary>
    public class ExcelConverter : BaseConverter, IConvertable
    {
        public void Convert(string fileFullName)
        {
            if (!File.Exists(fileFullName))
                throw new Exception(string.Format(file_can_not_be_found, fileFullName));

            //加载一个Excel工作簿
            Workbook workbook = new Workbook();
            workbook.LoadFromFile(fileFullName);
            //保存Excel至PDF格式
            string fileSavePath = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings[output_folder].Value;
            string fileNameToSave = Path.Combine(fileSavePath, Path.GetFileName(fileFullName) + file_save_format);
            workbook.SaveToFile(fileNameToSave, FileFormat.PDF);
            workbook.Dispose();
        }
    }
}
