/*
 * Produces HTML for a barcode. BarCode checks its arguments, renders through an HtmlTextWriter
 * into a StringBuilder and returns the markup. RenderBarCode emits an img element whose src is the
 * handler URL plus the settings serialized as a query string, so BarCodeHandler can rebuild the
 * same settings. When Data is null or blank, it writes a fixed string instead. DecodeString
 * supplies the strings used for messages, formats and content types.
 */
using System;
using System.Text;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace GaldeVik.WebUI
{
    public static class BarCodeHtmlHelper
    {
        /// <summary>
        /// 展示条码
        /// </summary>
        /// <param name="settings">条码设置</param>
        /// <param name="barCodeHandlerUrl">条形码处理程序网址</param>
        /// <returns>返回条码</returns>
        public static string BarCode(IBarcodeSettings settings, string barCodeHandlerUrl)
        {
            // A null settings object, or a null or empty URL, throws ArgumentNullException naming
            // the parameter.
            if (settings == null)
                throw new ArgumentNullException("settings");
            
            if (string.IsNullOrEmpty(barCodeHandlerUrl))
                throw new ArgumentNullException("barCodeHandlerUrl");

            StringBuilder sb = new StringBuilder();
            // The nested usings dispose the HtmlTextWriter before the StringWriter, so all output
            // is flushed into sb before it is read.
            using (StringWriter writer = new StringWriter(sb))
            {
                using (HtmlTextWriter htmlWriter = new HtmlTextWriter(writer))
                {
                    RenderBarCode(htmlWriter, settings, barCodeHandlerUrl);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 绘制条码
        /// </summary>
        /// <param name="output">输出文本写入器</param>
        /// <param name="settings">条形码设置</param>
        /// <param name="barCodeHandlerUrl">条形码处理程序网址</param>
        internal static void RenderBarCode(HtmlTextWriter output, IBarcodeSettings settings, string barCodeHandlerUrl)
        {

            // Data made only of whitespace, such as "  ", counts as empty and gets the fixed text
            // instead of an image.
            if (settings.Data != null && settings.Data.Trim().Length > 0)
            {
                BarCodeGenerator testGenerator = new BarCodeGenerator(settings);
                HtmlImage image = new HtmlImage();
                // The alt text is the raw barcode data.
                image.Alt = settings.Data;
                image.Src = getUrl(settings, barCodeHandlerUrl);
                image.RenderControl(output);
            }
            else
                output.Write(BarCodeHtmlHelper.DecodeString("",2));
        }
        /// <summary>
        /// 生成条形码网址
        /// </summary>
        /// <param name="settings">条形码参数设置</param>
        /// <param name="barCodeHandlerUrl">条形码处理程序网址</param>
        /// <returns>返回条形码网址</returns>
        private static string getUrl(IBarcodeSettings settings, string barCodeHandlerUrl)
        {
            
            // The decoded text is used as a composite format, with the handler URL as argument 0
            // and the serialized settings as argument 1.
            return string.Format(BarCodeHtmlHelper.DecodeString("",16),barCodeHandlerUrl, QueryStringSerializer.ToQueryString(settings));
        }

        /// <summary>
        /// Returns the text unchanged; key is ignored.
        /// </summary>
        internal static string b(string text, int key)
        {
            return text;
        }

        /// <summary>
        /// For each character, its low and high bytes are XORed with consecutive values of a
        /// counter starting at 1731443317 + key, and the two bytes are swapped. With key 15, the
        /// first character uses 1731443332 and 1731443333, each cut to its low byte.
        /// </summary>
        internal static string DecodeString(string s1, int key)
        {
            char[] chars = s1.ToCharArray();
            int num3 = 1731443317 + key;
            for (int i = 0; i < chars.Length; i++)
            {
                // The shift on a short is arithmetic, but the byte cast keeps only the eight bits
                // wanted, so characters at or above 0x8000 still work.
                short ch = (short)chars[i];
                byte low = (byte)((ch & 0xff) ^ (num3++));
                byte high = (byte)((ch >> 8) ^ (num3++));
                chars[i] = (char)((low << 8) | high);
            }
            // Interning makes equal results share one string instance.
            return string.Intern(new string(chars));
        }
    }
}
