/*
 * Builds file-safe names: CorrectName runs the shared model-name cleaner, then each invalid
 * file-name character becomes its hex code and @, ^ and ! become underscores; null or empty input
 * comes back unchanged.
 */
using Melnotro.Designer.Mechatronic.Core.Utils;
using System;
using System.IO;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal class SwDesignUtils
    {
        public static string RemoveIllegalPathChars(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                foreach (char invalidChar in Path.GetInvalidFileNameChars())
                    str = str.Replace(invalidChar.ToString(), String.Format("{0:X}", Convert.ToUInt16(invalidChar)));

                str = RemoveSolidWorksInvalidChars(str);
            }
            return str;
        }

        public static string CorrectName(string str)
        {
            return RemoveIllegalPathChars(FileUtils.RemoveIllegalCharactersInModelName(str, false, -1));
        }

        private static string RemoveSolidWorksInvalidChars(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace("@", "_");
                str = str.Replace("^", "_");
                str = str.Replace("!", "_");
            }
            return str;
        }

    }
}
