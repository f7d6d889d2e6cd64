/*
 * Holds an empty part of the HarnessDesignService partial class and a LibraryComponent data holder
 * with four settable string properties describing one library component; it has no logic of its
 * own.
 */
#region using
using System.Collections.Concurrent;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows.Media.Media3D;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Design.Harness;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using NLog;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.SWRoutingLib;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
using Los = Melnotro.Designer.Mechatronic.Contracts.Design.Library.ComponentLibrary;
using SwConst = SolidWorks.Interop.swconst;
using Melnotro.Designer.Mechatronic.Contracts.Design.Library;
using Melnotro.Designer.Mechatronic.Contracts.Design;
using Melnotro.Designer.Mechatronic.Core;
#endregion

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness
{
    public partial class HarnessDesignService : IHarnessDesignService, IApplicationSpecific
    {
    }

    #region Libraries

    /// <summary>
    /// отдельный компонент библиотеки
    /// </summary>
    public class LibraryComponent
    {
        /// <summary>
        /// Every property stays null until assigned, as none has an initializer or constructor.
        /// </summary>
        public string Name { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// Pins is one plain string; nothing here parses, splits or checks its format.
        /// </summary>
        public string Pins { get; set; }

        public string Description { get; set; }
    }
    #endregion
}
