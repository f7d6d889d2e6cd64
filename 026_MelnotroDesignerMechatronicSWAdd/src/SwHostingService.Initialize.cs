// Missing part of the hosting service: the start that joins it to the host application.
using Melnotro.Designer.Mechatronic.SolidSDK;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal partial class SwHostingService
    {
        /// <summary>
        /// Keeps the host application for the static helpers, registers the add-in's attributes and
        /// subscribes the host's document, idle, file-open and destroy notifications.
        /// </summary>
        public void Initialize(SolidWorksApp solidWorks)
        {
            SwHostApp = solidWorks;
            Melnotro.Designer.Mechatronic.Core.MeasurementUnitsService.SetHostConversions();
            RegisterAttributes();
            docCount = solidWorks.DocumentCount;
            solidWorks.AttachHostEvents();

            solidWorks.ActiveDocChangeNotify += On_ActiveDocChangeNotifyEventHandler;
            solidWorks.OnIdleNotify += On_IdleNotifyEventHandler;
            solidWorks.FileOpenPostNotify += On_FileOpenEventHandler;
            solidWorks.DestroyNotify += On_HostApp_DestroyNotify;
        }
    }
}
