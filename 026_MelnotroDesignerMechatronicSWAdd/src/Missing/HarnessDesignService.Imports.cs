// Missing part of the harness design service: the services its partial files use, filled by MEF when the
// add-in composes its parts.
using System.ComponentModel.Composition;
using Melnotro.Designer.Mechatronic.Contracts;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness
{
    public partial class HarnessDesignService
    {
        [Import]
        private IErrorHandlingService errorHandlingService;

        [Import]
        private ISwDocumentService documentServiceSW;

        [Import]
        private IUiService uiService;

        [Import]
        private IServerSettingselneTra serverSettingselneTra;

        [Import]
        private IServerConnectionService serverConnectionService;

        [Import]
        private IRepositoryService repositoryService;
    }
}
