/*
 * Runs the process as a Windows service when it is launched by the service control manager. Run
 * interactively, it instead toggles an installed service of the same name: a stopped service is
 * started, a service in any other state is stopped and waited on until stopped, and if no such
 * service is installed nothing happens.
 */
using OldtimerPrinterService;
using System;
using System.ServiceProcess;

namespace OldtimerPrinterService
{
    static class Program
    {
        static void Main()
        {
            ServiceBase[] services = 
            { 
                new OldtimerPrinterService() 
            };

            // Environment.UserInteractive tells a console or desktop launch apart from a launch by
            // the service control manager.
            if (Environment.UserInteractive)
            {
                var found = false;
                foreach (var service in ServiceController.GetServices())
                {
                    if (service.ServiceName.Equals(services[0].ServiceName))
                    {
                        found = true;
                    }
                }

                if (found && new ServiceController(services[0].ServiceName).Status == ServiceControllerStatus.Stopped)
                {
                    var controller = new ServiceController(services[0].ServiceName);
                    controller.Start();
                }
                else if (found)
                {
                    var controller = new ServiceController(services[0].ServiceName);
                    if (controller.Status != ServiceControllerStatus.Stopped)
                    {
                        controller.Stop();
                        controller.WaitForStatus(ServiceControllerStatus.Stopped);
                    }
                }
            }
            else
            {
                ServiceBase.Run(services);
            }
        }
    }
}
