/*
 * Settings contract for the simulator application: a recent-file list, a startup choice, a
 * getting-started flag, a string-keyed map of extra settings and a read-only default project
 * folder. ProjectDataSource lists the kinds of data source, with None as 0.
 */
using System;
using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Windows.Application;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    public interface ISimulatorSettings : IWPFApplicationSettings, IApplicationSettings
    {
        String[] MostRecentlyUsed { get; set; }
        StartupOption StartupOption{ get; set; }
        Boolean ShowGettingStarted { get; set; }
        SerializableDictionary<string,string> AdditionalSettings { get; }
        String DefaultNewProjectDirectory { get; }
    }

    internal enum ProjectDataSource
    {
        None,
        HbuFile,
        SimPackageFile,
        ExternalApplication,
    }
}
