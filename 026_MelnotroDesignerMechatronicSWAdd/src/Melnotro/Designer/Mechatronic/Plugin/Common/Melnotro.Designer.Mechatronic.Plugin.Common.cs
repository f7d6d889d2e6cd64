// Missing part of the program (Melnotro.Designer.Mechatronic.Plugin.Common), written from the add-in's callers.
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

namespace Melnotro.Designer.Mechatronic.Plugin.Common
{
    public enum McadDecalType
    {
        Bottom,
        BottomCooper,
        BottomSilk,
        CopperBottom,
        CopperTop,
        Top,
        TopCooper,
        TopSilk
    }

}

namespace Melnotro.Designer.Mechatronic.Plugin.Common
{
    public static class McadDecalTypeExtensions
    {
        /// <summary>The name a decal of this kind carries in the part.</summary>
        public static string ToDecalName(this McadDecalType decalType)
        {
            return "Melnotro_" + decalType;
        }

        public static bool IsTop(this McadDecalType decalType)
        {
            return decalType == McadDecalType.Top || decalType == McadDecalType.TopCooper || decalType == McadDecalType.TopSilk || decalType == McadDecalType.CopperTop;
        }
    }
}
