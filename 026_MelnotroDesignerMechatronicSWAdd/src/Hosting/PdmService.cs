/*
 * Exported through MEF as the IPdmService implementation, exposing a constant PdmName string.
 */
using Melnotro.Designer.Mechatronic.Contracts.Pdm;
using System.ComponentModel.Composition;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Hosting
{
    [Export(typeof(IPdmService))]
    public class PdmService : IPdmService
    {
        public string PdmName => "";
    }
}
