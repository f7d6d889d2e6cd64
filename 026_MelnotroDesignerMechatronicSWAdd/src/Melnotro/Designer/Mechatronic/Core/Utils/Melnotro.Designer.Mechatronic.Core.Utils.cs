// Missing part of the program (Melnotro.Designer.Mechatronic.Core.Utils), written from the add-in's callers.
using System.Linq;
using SolidWorks.Interop.sldworks;
using LinearAlgebra.Matricies;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Melnotro.Designer.Mechatronic.SWAddIn;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using System;
using System.Collections.Generic;

namespace Melnotro.Designer.Mechatronic.Core.Utils
{
    public static class ColorUtils
    {
        /// <summary>The copper colour, as 0xRRGGBB.</summary>
        public const uint DefaultCopperColorUint = 0xB87333;

        /// <summary>The colour of a 0xRRGGBB value; no value gives the default copper colour.</summary>
        public static System.Drawing.Color GetColorFromRgb(uint? rgb, int alpha = 255)
        {
            uint value = rgb ?? DefaultCopperColorUint;
            return System.Drawing.Color.FromArgb(alpha, (int)((value >> 16) & 0xFF), (int)((value >> 8) & 0xFF), (int)(value & 0xFF));
        }
    }

}

namespace Melnotro.Designer.Mechatronic.Core.Utils
{
    public static class FileUtils
    {
        private static readonly char[] ModelNameIllegalChars = { '/', '\\', ':', '*', '?', '"', '<', '>', '|', '@' };

        /// <summary>
        /// The name with every character a model file name can not hold made "_"; spaces too with replaceSpaces;
        /// cut to maxLength characters when maxLength is not negative.
        /// </summary>
        public static string RemoveIllegalCharactersInModelName(string name, bool replaceSpaces, int maxLength)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            var chars = name.Select(c => ModelNameIllegalChars.Contains(c) || char.IsControl(c) || replaceSpaces && c ==  ' ' ? '_' : c).ToArray();
            var result = new string(chars);
            return maxLength >= 0 && result.Length > maxLength ? result.Substring(0, maxLength) : result;
        }
    }

}
