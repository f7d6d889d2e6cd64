using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex.EditInPlaceImportStreamers;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex.EditInPlaceSameDocImportStreamers;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex.MultiRegionAssemblyStreamers;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex.Streamer;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.Validate;
using Melnotro.Designer.Mechatronic.SWAddIn.ExportToPcb;
using Melnotro.Designer.Mechatronic.SWAddIn.ExportToPcb.Export;
using Melnotro.Designer.Mechatronic.SWAddIn.ExportToPcb.Export.MultiRegionAssembly;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using Newtonsoft.Json;
using SolidWorks.Interop.sldworks;
using MellaRio;
using System.Collections.Concurrent;
using System.Windows.Forms;
using static Melnotro.Designer.Mechatronic.Core.Server.Net.CommonExceptions;
using Newtonsoft.Json.Linq;
using FlexStreamer = Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex.Streamer.FlexStreamer;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal partial class SwFromPcbImporter
    {
        /// <summary>
        /// Selects the import flow by what is done (checkout or update) and whether the source and
        /// target boards have one region or several.
        /// </summary>
        private enum ProcessType
        {
            CheckoutOneRegional,
            CheckoutMultiRegional,
            UpdateOneRegional,
            UpdateMultiregional,
            /// <summary>
            /// The two cross cases cover an update that changes the region count of an existing
            /// board, in either direction.
            /// </summary>
            UpdateOneToMultiRegional,
            UpdateMultiToOneRegional
        }
    }
}
