/*
 * Packs a conjoint project into one archive file and reopens it as a project. Create copies the
 * chosen exercises into archive entries, along with their utility runs, scenarios, price tables,
 * holdout tasks, prohibitions, demographics and branding, and describes them in a projectinfo.xml
 * record. Open reads that record back and wraps each exercise in an ExerciseSource whose
 * UtilityRunManagerSource opens run files from the archive on demand. Save rebuilds the record
 * from the objects in memory and writes it over the old one. Every run manager reaches the archive
 * through its SimulatorArchive, so the archive must stay open until Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Analysis;
using BRASATEC.Analysis.Conjoint;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;
using System.IO;
using BRASATEC.Application;
using System.Windows.Media.Imaging;
using BRASATEC.Data.IO;
using System.Windows.Media;


namespace BRASATEC.Analysis.Simulation.Conjoint
{
    internal class SimulatorArchive : IConjointProject, IDisposable
    {
        /// <summary>
        /// Entry name of the demographic data; Create, Open and Save all use it, so the three agree
        /// on where demographics live.
        /// </summary>
        public const string DemographicsInternalFile = "demographics.sdf";

        /// <summary>
        /// Archive backing an opened instance. Only Open assigns it, and the nested run manager
        /// reads it on every call. Dispose sets it to null, after which run access fails.
        /// </summary>
        BRASATECArchive archive;

        /// <summary>
        /// These four properties are filled from projectinfo.xml in Open and written back to it in
        /// Save.
        /// </summary>
        public SimulatorPermissionsManager Permissions { get; set; }

        public BitmapImage BrandingImage { get; set; }

        public Color BrandingColor { get; set; }

        public string ClientLicense { get; set; }

        /// <summary>
        /// Instances come only from Open, which assigns archive before it builds any exercise.
        /// </summary>
        private SimulatorArchive()
        {
            
        }

        /// <summary>
        /// Calls Dispose, which does nothing once archive is null, so an earlier explicit Dispose
        /// leaves the finalizer no work.
        /// </summary>
        ~SimulatorArchive()
        {
            this.Dispose();
        }

        /// <summary>
        /// Writes a new archive at strFile from project. A null filter keeps everything; otherwise
        /// only labels the filter contains are kept: exercises by exercise label, runs by run label
        /// in every kept exercise, and scenarios by scenario label. The archive is saved and closed
        /// before Create returns, so the result is read later through Open.
        /// </summary>
        public static void Create(string strFile, IConjointProject project,
            IEnumerable<string> exercisefilter = null,
            IEnumerable<string> utilitiesfilter = null,
            IEnumerable<string> scenariosfilter = null,
            ISimulatorPermissions permissions = null,
            BitmapImage brandimage = null,
            Color? brandcolor = null,
            string clientlicense = null)
        {
            UniqueLabelManager ulm = new UniqueLabelManager();
            ulm.Add("projectinfo.xml", true);
            ulm.Add(DemographicsInternalFile, true);
            
            // The using block disposes the archive even when an unsupported utility type aborts
            // Create partway through.
            using (BRASATECArchive archive = BRASATECArchive.Create(strFile))
            {
                List<SimArchiveProjectInfo_v100.SimArchiveExerciseInfo> explist = new List<SimArchiveProjectInfo_v100.SimArchiveExerciseInfo>();

                foreach(string exlabel in project.ExerciseLabels)
                {
                    if (exercisefilter == null || exercisefilter.Contains(exlabel))
                    {
                        IConjointExerciseInfo exinfo = project.GetExercise(exlabel);

                        SimArchiveProjectInfo_v100.SimArchiveExerciseInfo exparams = new SimArchiveProjectInfo_v100.SimArchiveExerciseInfo();
                        exparams.Label = exlabel;
                        exparams.AttributeInfo = AttributeTable.Create(exinfo.AttributeInfo);
                        exparams.NoneParameter = exinfo.NoneParameter;

                        // With no scenarios the field stays unset. With a filter, scenarios whose
                        // labels are not listed are dropped: a filter of {"Base"} over Base and
                        // Alt keeps only Base.
                        if (exinfo.Scenarios != null)
                        {
                            if (scenariosfilter != null)
                                exparams.Scenarios = exinfo.Scenarios.Where(x => scenariosfilter.Contains(x.Label)).ToArray();
                            else
                                exparams.Scenarios = exinfo.Scenarios.ToArray();
                        }

                        List<SimArchiveProjectInfo_v100.SimArchiveUtilityRunInfo> runlist = new List<SimArchiveProjectInfo_v100.SimArchiveUtilityRunInfo>();

                        foreach(string runlabel in exinfo.UtilityManager.RunLabels)
                        {
                            if (utilitiesfilter == null || utilitiesfilter.Contains(runlabel))
                            {
                                // The entry name comes from the run label, so run "HB" is stored
                                // as "HB.bin". ToArchiveInfo and UtilityRunManagerSource.Add
                                // derive the name the same way.
                                string utilfilename = runlabel + ".bin";
                                IUtilityDataProvider prov = exinfo.UtilityManager.GetRun(runlabel);

                                // Each run is written to a temp file in the binary format for its
                                // type and then added under its entry name. Any other type throws
                                // and stops the whole Create.
                                if (prov.UtilityType == UtilityType.Individual)
                                {
                                    string strTempPath = Path.GetTempFileName();
                                    BinaryIndividualUtilityProvider.Create(strTempPath, (IIndividualUtilities)prov);
                                    archive.AddFile(strTempPath, utilfilename);
                                }
                                else if (prov.UtilityType == UtilityType.Aggregate)
                                {
                                    string strTempPath = Path.GetTempFileName();
                                    BinaryAggregateUtilityProvider.Create(strTempPath, (IAggregateUtilities)prov);
                                    archive.AddFile(strTempPath, utilfilename);
                                }
                                else
                                { 
                                    throw new Exception("Unsupported utility type");
                                }

                                // The stored type later tells GetRun which binary reader to open
                                // the file with.
                                runlist.Add(new SimArchiveProjectInfo_v100.SimArchiveUtilityRunInfo { File = utilfilename, Type = prov.UtilityType, Label = runlabel });

                                // The provider is released once its data has been written.
                                if (prov is IDisposable)
                                    ((IDisposable)prov).Dispose();
                            }
                        }

                        exparams.UtilityRuns = runlist.ToArray();

                        // Shared and local price tables are merged into this one object, shared
                        // first. With 2 shared tables and 1 local one, the result holds tables 0
                        // and 1 from the shared set and table 2 from the local set.
                        exparams.ConditionalPriceInfo = new ConditionalPriceInfo();

                        if (exinfo.ConditionalPriceInfo != null)
                        {
                            for (int i = 0; i < exinfo.ConditionalPriceInfo.TableCount; i++)
                            {
                                int priceidx = -1;
                                int[] attidx = null;
                                int[][] attlvl = null;
                                double[] price = null;
                                string[] descr = null;
                                exinfo.ConditionalPriceInfo.GetTable(i, out priceidx, out attidx, out attlvl, out price, out descr);
                                // Shared tables copy their enabled and missings flags the same way
                                // local tables do.
                                exparams.ConditionalPriceInfo.AddTable(priceidx, attidx, attlvl, price, descr);
                                // AddTable appends, so TableCount - 1 is the index of the table
                                // just added; its flags come from index i of the source.
                                exparams.ConditionalPriceInfo.SetTableEnabled(exparams.ConditionalPriceInfo.TableCount - 1, exinfo.ConditionalPriceInfo.IsTableEnabled(i));
                                exparams.ConditionalPriceInfo.SetMissingsIncluded(exparams.ConditionalPriceInfo.TableCount - 1, exinfo.ConditionalPriceInfo.IsMissingsIncluded(i));
                            }
                        }

                        if (exinfo.LocalConditionalPriceInfo != null)
                        {
                            for (int i = 0; i < exinfo.LocalConditionalPriceInfo.TableCount; i++)
                            {
                                int priceidx = -1;
                                int[] attidx = null;
                                int[][] attlvl = null;
                                double[] price = null;
                                string[] descr = null;

                                exinfo.LocalConditionalPriceInfo.GetTable(i, out priceidx, out attidx, out attlvl, out price, out descr);
                                exparams.ConditionalPriceInfo.AddTable(priceidx, attidx, attlvl, price, descr);
                                exparams.ConditionalPriceInfo.SetTableEnabled(exparams.ConditionalPriceInfo.TableCount - 1, exinfo.LocalConditionalPriceInfo.IsTableEnabled(i));
                                exparams.ConditionalPriceInfo.SetMissingsIncluded(exparams.ConditionalPriceInfo.TableCount - 1, exinfo.LocalConditionalPriceInfo.IsMissingsIncluded(i));
                            }
                        }

                        // Holdout tasks are pooled the same way, shared ones before local ones,
                        // into a single HoldoutTaskInfo.
                        exparams.HoldoutTasks = new HoldoutTaskInfo();

                        if (exinfo.HoldoutTaskInfo != null)
                        {
                            for (int i = 0; i < exinfo.HoldoutTaskInfo.TaskCount; i++)
                            {
                                string descr = null;
                                bool enabled = true;
                                string[][] alts = null;
                                double[] parameters = null;
                                bool noneincl = false;
                                double noneparam = 0d;
                                exinfo.HoldoutTaskInfo.GetTask(i, out descr, out enabled, out alts, out parameters, out noneincl, out noneparam);
                                exparams.HoldoutTasks.AddTask(descr, enabled, alts, parameters, noneincl, noneparam);
                            }
                        }

                        if (exinfo.LocalHoldoutTaskInfo != null)
                        {
                            for (int i = 0; i < exinfo.LocalHoldoutTaskInfo.TaskCount; i++)
                            {
                                string descr = null;
                                bool enabled = true;
                                string[][] alts = null;
                                double[] parameters = null;
                                bool noneincl = false;
                                double noneparam = 0d;
                                exinfo.LocalHoldoutTaskInfo.GetTask(i, out descr, out enabled, out alts, out parameters, out noneincl, out noneparam);
                                exparams.HoldoutTasks.AddTask(descr, enabled, alts, parameters, noneincl, noneparam);
                            }
                        }

                        // Prohibitions are pooled likewise, shared before local.
                        exparams.Prohibitions = new ProhibitionsManager(); 

                        if (exinfo.ProhibitionInfo != null)
                        {
                            for (int i = 0; i < exinfo.ProhibitionInfo.Count; i++)
                            {
                                ProhibitedCombination pcmb = exinfo.ProhibitionInfo.GetProhibition(i);
                                exparams.Prohibitions.AddProhibition(pcmb);
                            }
                        }

                        if (exinfo.LocalProhibitionInfo != null)
                        {
                            for (int i = 0; i < exinfo.LocalProhibitionInfo.Count; i++)
                            {
                                ProhibitedCombination pcmb = exinfo.LocalProhibitionInfo.GetProhibition(i);
                                exparams.Prohibitions.AddProhibition(pcmb);
                            }
                        }

                        // These settings are copied unchanged; ExerciseSource carries them back on
                        // Open.
                        exparams.ShareRFCSettings = exinfo.ShareRFCSettings;
                        exparams.ShareSoPSettings = exinfo.ShareSoPSettings;
                        exparams.ShareExponent = exinfo.ShareExponent;
                        exparams.ShowRFCAttributeCorrelatedErrorWarning = exinfo.ShowRFCAttributeCorrelatedErrorWarning;
                        exparams.ShowErrorForProhibitions = exinfo.ShowErrorForProhibitions;
                        exparams.ExcludeProhibitionsFromSearch = exinfo.ExcludeProhibitionsFromSearch;

                        explist.Add(exparams);
                    }
                }

                SimArchiveProjectInfo_v100 info = new SimArchiveProjectInfo_v100();
                // The project label is the archive's file name without its extension, so
                // "Study.sim" gives "Study".
                info.ProjectLabel = System.IO.Path.GetFileNameWithoutExtension(strFile);

                // Demographics are written only when a provider exists and has at least one
                // variable. Otherwise HasDemographics is false, and Open then creates an empty
                // demographics entry.
                if (project.DemographicProvider != null && project.DemographicProvider.DemographicVariables.Count() > 0)
                {
                    string strTempPath = Path.GetTempFileName();
                    SDFDemographicFileWriter.CreateFromSource(strTempPath, project.DemographicProvider);
                    archive.AddFile(strTempPath, DemographicsInternalFile);
                    info.HasDemographics = true;
                }
                else
                    info.HasDemographics = false;
                info.Exercises = explist.ToArray();

                // Permissions are wrapped in a new manager; when none are given the record leaves
                // them unset.
                if (permissions != null)
                {
                    info.Permissions = new SimulatorPermissionsManager(permissions);
                }

                if (brandimage != null)
                {
                    // The image is stored as PNG bytes inside the XML record.
                    info.BrandingImage = brandimage.ToByteArray();
                }

                // A missing color defaults to Black, so the record always carries a color.
                if (brandcolor != null)
                {
                    info.BrandingColor = brandcolor.Value;
                }
                else
                {
                    info.BrandingColor = Colors.Black;
                }

                // The license is written only when it is non-empty.
                if (!string.IsNullOrEmpty(clientlicense))
                {
                    info.ClientLicense = clientlicense;
                }

                // The record is written after all exercise and run data has been gathered.
                archive.AddFile("projectinfo.xml", BRASATEC.Data.XmlSerializer<SimArchiveProjectInfo_v100>.WriteToString(info, ""), System.Text.Encoding.UTF8);

                // Save commits every added entry to the archive file.
                archive.Save();
            }
        }





        /// <summary>
        /// Exercise view over one archived record. Every table comes back in the Local properties.
        /// ConditionalPriceInfo and HoldoutTaskInfo return null, and ProhibitionInfo returns an
        /// empty manager, so the merged lists Create wrote are treated as local data after Open.
        /// </summary>
        private class ExerciseSource : IConjointExerciseInfo
        {
            /// <summary>
            /// Record this exercise was built from; ToArchiveInfo reads its Label, so it must be
            /// set by FromArchiveInfo first.
            /// </summary>
            SimArchiveProjectInfo_v100.SimArchiveExerciseInfo info;

            /// <summary>
            /// Backs ProhibitionInfo and is never filled in this class, so that property always
            /// reports no shared prohibitions.
            /// </summary>
            private ProhibitionsManager prohibitions = new ProhibitionsManager();

            public string ExerciseLabel
            {
                get;
                set;
            }

            public BRASATEC.Data.Conjoint.IAttributeInfo AttributeInfo
            {
                get;
                set;
            }

            public bool NoneParameter
            {
                get;
                set;
            }

            public IConditionalPriceInfo ConditionalPriceInfo
            {
                get { return null; }
            }

            public IConditionalPriceInfo LocalConditionalPriceInfo
            {
                get;
                set;
            }

            public IProhibitedCombinationInfo ProhibitionInfo
            {
                get { return this.prohibitions; }
            }

            public IProhibitedCombinationInfo LocalProhibitionInfo
            {
                get;
                set;
            }

            public IHoldoutTaskInfo HoldoutTaskInfo
            {
                get { return null; }
            }

            public IHoldoutTaskInfo LocalHoldoutTaskInfo
            {
                get;
                set;
            }

            public IUtilityRunManager UtilityManager
            {
                get;
                set;
            }

            public IEnumerable<ConjointScenario> Scenarios
            {
                get;
                set;
            }

            public bool ShareRFCSettings
            {
                get;
                set;
            }

            public bool ShareSoPSettings
            {
                get;
                set;
            }

            public bool ShareExponent
            {
                get;
                set;
            }

            public bool ShowErrorForProhibitions
            {
                get;
                set;
            }

            public bool ExcludeProhibitionsFromSearch
            {
                get;
                set;
            }

            public bool ShowRFCAttributeCorrelatedErrorWarning
            {
                get;
                set;
            }

            /// <summary>
            /// Assigns the record's attribute table, price tables, prohibitions, holdout tasks and
            /// scenarios directly to the exercise. The utility runs get a manager bound to the
            /// owning archive.
            /// </summary>
            public static ExerciseSource FromArchiveInfo(SimArchiveProjectInfo_v100.SimArchiveExerciseInfo info, SimulatorArchive project)
            {
                ExerciseSource ret = new ExerciseSource();
                ret.info = info;
                ret.ExerciseLabel = info.Label;
                ret.AttributeInfo = info.AttributeInfo;
                // Reapplies each attribute's stored VariableType through SetAttributeVariableType,
                // so the interface reports the type held in Attributes[i].
                for (int i = 0; i < info.AttributeInfo.AttributeCount; i++)
                {
                    ret.AttributeInfo.SetAttributeVariableType(i, info.AttributeInfo.Attributes[i].VariableType);
                }
                ret.NoneParameter = info.NoneParameter;
                ret.LocalConditionalPriceInfo = info.ConditionalPriceInfo;
                ret.LocalProhibitionInfo = info.Prohibitions;
                ret.LocalHoldoutTaskInfo = info.HoldoutTasks;
                ret.Scenarios = info.Scenarios;
                // The manager keeps project rather than the archive itself, so it reads
                // project.archive each time it opens a run.
                ret.UtilityManager = new UtilityRunManagerSource(project, info.UtilityRuns);
                ret.ShareRFCSettings = info.ShareRFCSettings;
                ret.ShareSoPSettings = info.ShareSoPSettings;
                ret.ShareExponent = info.ShareExponent;
                ret.ShowErrorForProhibitions = info.ShowErrorForProhibitions;
                ret.ExcludeProhibitionsFromSearch = info.ExcludeProhibitionsFromSearch;
                ret.ShowRFCAttributeCorrelatedErrorWarning = info.ShowRFCAttributeCorrelatedErrorWarning;

                return ret;
            }

            /// <summary>
            /// Builds a fresh record for Save from the current state. The label comes from the
            /// loaded record, not from ExerciseLabel.
            /// </summary>
            public SimArchiveProjectInfo_v100.SimArchiveExerciseInfo ToArchiveInfo()
            {
                SimArchiveProjectInfo_v100.SimArchiveExerciseInfo ret = new SimArchiveProjectInfo_v100.SimArchiveExerciseInfo();

                ret.Label = this.info.Label;
                ret.AttributeInfo = AttributeTable.Create(this.AttributeInfo);
                // Variable types are copied onto the new table after it is created, the reverse of
                // FromArchiveInfo.
                for (int i = 0; i < this.AttributeInfo.AttributeCount; i++)
                {
                    ret.AttributeInfo.Attributes[i].VariableType = this.AttributeInfo.GetAttributeVariableType(i);
                }
                ret.NoneParameter = this.NoneParameter;
                if (this.Scenarios != null)
                {
                    ret.Scenarios = this.Scenarios.ToArray();
                }

                List<SimArchiveProjectInfo_v100.SimArchiveUtilityRunInfo> runlist = new List<SimArchiveProjectInfo_v100.SimArchiveUtilityRunInfo>();

                // Each run is opened only to read its type, and finally releases it even if
                // building the record throws. The file name is rebuilt from the current label.
                foreach (string label in this.UtilityManager.RunLabels)
                {
                    IUtilityDataProvider prov = this.UtilityManager.GetRun(label);
                    try
                    {
                        SimArchiveProjectInfo_v100.SimArchiveUtilityRunInfo summ = new SimArchiveProjectInfo_v100.SimArchiveUtilityRunInfo();
                        summ.Label = label;
                        summ.Type = prov.UtilityType;
                        summ.File = label + ".bin";

                        runlist.Add(summ);
                    }
                    finally
                    {
                        if (prov is IDisposable)
                            ((IDisposable)prov).Dispose();
                    }
                }

                // ConditionalPriceInfo
                ret.ConditionalPriceInfo = new ConditionalPriceInfo();
                // For an ExerciseSource this branch adds nothing because the property returns
                // null; the local tables below supply every table.
                if (this.ConditionalPriceInfo != null)
                {
                    for (int i = 0; i < this.ConditionalPriceInfo.TableCount; i++)
                    {
                        int priceidx = -1;
                        int[] attidx = null;
                        int[][] attlvl = null;
                        double[] price = null;
                        string[] descr = null;
                        this.ConditionalPriceInfo.GetTable(i, out priceidx, out attidx, out attlvl, out price, out descr);
                        ret.ConditionalPriceInfo.AddTable(priceidx, attidx, attlvl, price, descr);
                        ret.ConditionalPriceInfo.SetTableEnabled(ret.ConditionalPriceInfo.TableCount - 1, this.ConditionalPriceInfo.IsTableEnabled(i));
                        ret.ConditionalPriceInfo.SetMissingsIncluded(ret.ConditionalPriceInfo.TableCount - 1, this.ConditionalPriceInfo.IsMissingsIncluded(i));
                    }
                }
                if (this.LocalConditionalPriceInfo != null)
                {
                    for (int i = 0; i < this.LocalConditionalPriceInfo.TableCount; i++)
                    {
                        int priceidx = -1;
                        int[] attidx = null;
                        int[][] attlvl = null;
                        double[] price = null;
                        string[] descr = null;
                        this.LocalConditionalPriceInfo.GetTable(i, out priceidx, out attidx, out attlvl, out price, out descr);
                        ret.ConditionalPriceInfo.AddTable(priceidx, attidx, attlvl, price, descr);
                        ret.ConditionalPriceInfo.SetTableEnabled(ret.ConditionalPriceInfo.TableCount - 1, this.LocalConditionalPriceInfo.IsTableEnabled(i));
                        ret.ConditionalPriceInfo.SetMissingsIncluded(ret.ConditionalPriceInfo.TableCount - 1, this.LocalConditionalPriceInfo.IsMissingsIncluded(i));
                    }
                }

                // HoldoutTasks
                ret.HoldoutTasks = new HoldoutTaskInfo();
                // Null here as well, so every holdout task comes from LocalHoldoutTaskInfo.
                if (this.HoldoutTaskInfo != null)
                {
                    for (int i = 0; i < this.HoldoutTaskInfo.TaskCount; i++)
                    {
                        string descr = null;
                        bool enabled = true;
                        string[][] alts = null;
                        double[] parameters = null;
                        bool noneincl = false;
                        double noneparam = 0d;
                        this.HoldoutTaskInfo.GetTask(i, out descr, out enabled, out alts, out parameters, out noneincl, out noneparam);
                        ret.HoldoutTasks.AddTask(descr, enabled, alts, parameters, noneincl, noneparam);
                    }
                }
                if (this.LocalHoldoutTaskInfo != null)
                {
                    for (int i = 0; i < this.LocalHoldoutTaskInfo.TaskCount; i++)
                    {
                        string descr = null;
                        bool enabled = true;
                        string[][] alts = null;
                        double[] parameters = null;
                        bool noneincl = false;
                        double noneparam = 0d;
                        this.LocalHoldoutTaskInfo.GetTask(i, out descr, out enabled, out alts, out parameters, out noneincl, out noneparam);
                        ret.HoldoutTasks.AddTask(descr, enabled, alts, parameters, noneincl, noneparam);
                    }
                }

                ret.Prohibitions = new ProhibitionsManager();
                // The shared manager is always empty here, so only the local prohibitions are
                // copied.
                if (this.ProhibitionInfo != null)
                {
                    for (int i = 0; i < this.ProhibitionInfo.Count; i++)
                    {
                        ProhibitedCombination pcmb = this.ProhibitionInfo.GetProhibition(i);
                        ret.Prohibitions.AddProhibition(pcmb);
                    }
                }
                if (this.LocalProhibitionInfo != null)
                {
                    for (int i = 0; i < this.LocalProhibitionInfo.Count; i++)
                    {
                        ProhibitedCombination pcmb = this.LocalProhibitionInfo.GetProhibition(i);
                        ret.Prohibitions.AddProhibition(pcmb);
                    }
                }

                // Runs and settings are set last; the record is complete only after these
                // assignments.
                ret.UtilityRuns = runlist.ToArray();
                ret.ShareRFCSettings = this.ShareRFCSettings;
                ret.ShareSoPSettings = this.ShareSoPSettings;
                ret.ShareExponent = this.ShareExponent;
                ret.ShowRFCAttributeCorrelatedErrorWarning = this.ShowRFCAttributeCorrelatedErrorWarning;
                ret.ShowErrorForProhibitions = this.ShowErrorForProhibitions;
                ret.ExcludeProhibitionsFromSearch = this.ExcludeProhibitionsFromSearch;
                return ret;
            }
        }

        /// <summary>
        /// Utility runs of one archived exercise. labels and providers are parallel lists: position
        /// i in each describes the same run. Run data stays in the archive and is opened on each
        /// GetRun.
        /// </summary>
        public class UtilityRunManagerSource : IUtilityRunManager
        {
            SimulatorArchive project;

            /// <summary>
            /// Kept in the same order as providers; the two must stay aligned by index.
            /// </summary>
            List<string> labels = new List<string>();
            List<SimArchiveProjectInfo_v100.SimArchiveUtilityRunInfo> providers = new List<SimArchiveProjectInfo_v100.SimArchiveUtilityRunInfo>();

            public UtilityRunManagerSource(SimulatorArchive project, SimArchiveProjectInfo_v100.SimArchiveUtilityRunInfo[] utilityruns)
            {
                this.project = project;

                foreach (var info in utilityruns)
                {
                    labels.Add(info.Label);
                    providers.Add(info);
                }
            }

            /// <summary>
            /// Writes the run to a temp file and adds it to the archive as runlabel.bin before
            /// appending to the lists. An unsupported type throws before either list changes. The
            /// run reaches projectinfo.xml only when the project is saved.
            /// </summary>
            public void Add(IUtilityDataProvider provider, string runlabel)
            {
                string utilfilename = runlabel + ".bin";

                if (provider.UtilityType == UtilityType.Individual)
                {
                    string strTempPath = Path.GetTempFileName();
                    BinaryIndividualUtilityProvider.Create(strTempPath, (IIndividualUtilities)provider);
                    project.archive.AddFile(strTempPath, utilfilename);
                }
                else if (provider.UtilityType == UtilityType.Aggregate)
                {
                    string strTempPath = Path.GetTempFileName();
                    BinaryAggregateUtilityProvider.Create(strTempPath, (IAggregateUtilities)provider);
                    project.archive.AddFile(strTempPath, utilfilename);
                }
                else
                    throw new Exception("Unsupported utility type");

                // Both lists grow together, so the new run has the same index in each.
                labels.Add(runlabel);
                providers.Add(new SimArchiveProjectInfo_v100.SimArchiveUtilityRunInfo { File = utilfilename, Type = provider.UtilityType, Label = runlabel });
            }

            /// <summary>
            /// A label that is not present gives -1, which RemoveAt turns into an exception.
            /// </summary>
            public void Remove(string runName)
            {
                int idx = labels.IndexOf(runName);
                RemoveAt(idx);
            }

            /// <summary>
            /// Only -1 is checked; any other out-of-range index fails at the providers indexer.
            /// </summary>
            public void RemoveAt(int idx)
            {
                if (idx == -1)
                    throw new Exception("Utility Run not found.");
                else
                {
                    // The archive entry is deleted first, then both lists at the same index, which
                    // keeps them aligned.
                    project.archive.DeleteFile(providers[idx].File);

                    labels.RemoveAt(idx);
                    providers.RemoveAt(idx);
                }
            }

            /// <summary>
            /// Replaces only the label list. The run records keep their stored Label and File and
            /// still pair with labels by position.
            /// </summary>
            public void ReplaceLabels(IEnumerable<string> newLabels)
            {
                labels = new List<string>(newLabels);
            }

            /// <summary>
            /// Counts run records, which matches labels as long as the lists stay aligned.
            /// </summary>
            public int RunCount
            {
                get { return providers.Count; }
            }

            /// <summary>
            /// Returns the live list, so a caller sees later Add and Remove changes.
            /// </summary>
            public IEnumerable<string> RunLabels
            {
                get { return labels; }
            }

            public string GetLabel(int idx)
            {
                return labels[idx];
            }

            /// <summary>
            /// Each call opens a new provider from the entry's working path; callers dispose it
            /// when it is IDisposable, as ToArchiveInfo does. Aggregate picks the aggregate reader,
            /// and any other type is read as individual.
            /// </summary>
            public IUtilityDataProvider GetRun(int idx)
            {
                var source = providers[idx];

                if (source.Type == UtilityType.Aggregate)
                {
                    return BinaryAggregateUtilityProvider.Open(project.archive.GetWorkingPath(source.File));
                }
                else /* Individual */
                {
                    return BinaryIndividualUtilityProvider.Open(project.archive.GetWorkingPath(source.File));
                }
            }

            /// <summary>
            /// The label must be present; IndexOf gives -1 otherwise, and that index fails in
            /// GetRun.
            /// </summary>
            public IUtilityDataProvider GetRun(string label)
            {
                return GetRun(labels.IndexOf(label));
            }
        }

        /// <summary>
        /// Opens strFile, reads projectinfo.xml, then loads demographics, permissions, branding and
        /// the exercises in that order. Each exercise receives ret, so archive is assigned before
        /// any of them is built.
        /// </summary>
        public static SimulatorArchive Open(string strFile)
        {
            SimulatorArchive ret = new SimulatorArchive();

            ret.archive = BRASATECArchive.Open(strFile);

            string projectdata = ret.archive.ExtractFile("projectinfo.xml");
            // The cast requires the stored record to be a SimArchiveProjectInfo_v100; any other
            // versioned type throws an InvalidCastException here.
            SimArchiveProjectInfo_v100 info = (SimArchiveProjectInfo_v100)XmlSerialization.ReadVersionedObjectFromString(projectdata);
            ret.ProjectLabel = info.ProjectLabel;
            // With demographics, the provider opens the archived entry in place.
            if (info.HasDemographics)
                ret.DemographicProvider = SDFDemographicProvider.Open(ret.archive.GetWorkingPath(DemographicsInternalFile));
            else
            {
                // Without demographics, an empty entry is added and a new provider is created on
                // its working path, so Save later finds a non-null provider and writes the entry.
                ret.archive.AddFile(DemographicsInternalFile, string.Empty, System.Text.Encoding.UTF8);
                ret.DemographicProvider = SDFDemographicProvider.CreateNew(ret.archive.GetWorkingPath(DemographicsInternalFile), null);
            }

            ret.Permissions = info.Permissions;

            // A failed decode gives null, because ToBitmapImage catches its own exceptions.
            if (info.BrandingImage != null)
            {
                ret.BrandingImage = info.BrandingImage.ToBitmapImage();
            }

            ret.BrandingColor = info.BrandingColor;

            ret.ClientLicense = info.ClientLicense;

            // Exercises keep the order of the record, which ExerciseLabels and GetExercise(int)
            // rely on.
            foreach (var entry in info.Exercises)
            {
                ExerciseSource es = ExerciseSource.FromArchiveInfo(entry, ret);
                ret.lstExercises.Add(es);
            }

            return ret;
        }

        /// <summary>
        /// Rebuilds the record from the current state, replaces the demographics entry, then
        /// rewrites projectinfo.xml and commits. Run files are not rewritten here; Add and RemoveAt
        /// already changed those entries directly.
        /// </summary>
        public void Save()
        {
            SimArchiveProjectInfo_v100 info = new SimArchiveProjectInfo_v100();

            info.ProjectLabel = this.ProjectLabel;
            // True whenever a provider is set, which after Open holds in both of its branches.
            info.HasDemographics = this.DemographicProvider != null;
            info.Permissions = this.Permissions;

            if (this.BrandingImage != null)
            {
                info.BrandingImage = BrandingImage.ToByteArray();
            }

            info.BrandingColor = BrandingColor;
            info.ClientLicense = ClientLicense;

            info.Exercises = this.lstExercises.Select(e => e.ToArchiveInfo()).ToArray();

            if (info.HasDemographics)
            {

                // Any existing entry is deleted before the regenerated file is added under the
                // same name.
                string strTempPath = Path.GetTempFileName();
                if (this.archive.FileList.Contains(DemographicsInternalFile))
                    this.archive.DeleteFile(DemographicsInternalFile);
                SDFDemographicFileWriter.CreateFromSource(strTempPath, this.DemographicProvider);
                this.archive.AddFile(strTempPath, DemographicsInternalFile);
            }

            // The record goes in after the demographics, and archive.Save then commits both.
            this.archive.AddFile("projectinfo.xml",
                BRASATEC.Data.XmlSerializer<SimArchiveProjectInfo_v100>.WriteToString(info, ""), Encoding.UTF8);

            this.archive.Save();
        }

        /// <summary>
        /// Exercises in record order; only Open fills this list.
        /// </summary>
        List<ExerciseSource> lstExercises = new List<ExerciseSource>();


        #region IConjointProject Members

        public string ProjectLabel
        {
            get;
            set;
        }

        public BRASATEC.Data.IDemographicProvider DemographicProvider
        {
            get;
            set;
        }

        public int ExerciseCount
        {
            get { return lstExercises.Count; }
        }

        public IEnumerable<string> ExerciseLabels
        {
            // Projects lstExercises in order, so a label's position matches its index for
            // GetExercise(int).
            get { return lstExercises.Select(e => e.ExerciseLabel); ; }
        }

        public IConjointExerciseInfo GetExercise(int idx)
        {
            return lstExercises[idx];
        }

        /// <summary>
        /// Uses the position of the matching label as an index into lstExercises; the label must
        /// exist.
        /// </summary>
        public IConjointExerciseInfo GetExercise(string label)
        {
            return lstExercises[ExerciseLabels.IndexOf(e => e == label)];
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Calling Dispose again, for example from the finalizer, does nothing, because archive is
        /// set to null on the first call.
        /// </summary>
        public void Dispose()
        {
            if (archive != null)
            {
                archive.Dispose();
                archive = null;
            }
        }

        #endregion
    }
}
