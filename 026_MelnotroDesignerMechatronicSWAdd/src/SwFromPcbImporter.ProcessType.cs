/*
 * Names the kinds of import run that the importer tells apart. The first six cases cover checking
 * out or updating a board as a single region or as multiple regions.
 */
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using Newtonsoft.Json;
using SolidWorks.Interop.sldworks;
using System.Collections.Concurrent;
using System.Windows.Forms;
using static Melnotro.Designer.Mechatronic.Core.Server.Net.CommonExceptions;
using Newtonsoft.Json.Linq;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal partial class SwFromPcbImporter
    {
        private enum ProcessType
        {
            CheckoutOneRegional,
            CheckoutMultiRegional,
            UpdateOneRegional,
            UpdateMultiregional,
            /// <summary>
            /// These two cases cover an update where the board switches between one region and many
            /// regions, in either direction.
            /// </summary>
            UpdateOneToMultiRegional,
            UpdateMultiToOneRegional,
            // The rigid-flex 2.0 flow names its cases by the board kind before and after.
            AddFromRigidBoard,
            AddFromInvalid,
            UpdateToRigid,
            UpdateToRF,
            UpdateRigidToRF,
            UpdateRFToRigid
        }
    }
}
