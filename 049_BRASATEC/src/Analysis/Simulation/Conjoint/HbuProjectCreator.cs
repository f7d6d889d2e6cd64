/*
 * Builds a single-exercise conjoint project from one utility file. Create names the project and
 * its only exercise after the file name, opens the file through HbuUtilityManager, and reads the
 * attribute model and the none-parameter flag from utility run 0. The object serves as both
 * project and exercise, so GetExercise hands back itself for any label or index. The shared
 * conditional price and holdout info are null, while the local ones and both prohibition sets are
 * empty instances owned here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;
using BRASATEC.Analysis.Simulation.Conjoint;
using System.IO;
using BRASATEC.Analysis;

namespace BRASATEC.Analysis.Simulation.Conjoint
{
    class HbuProjectCreator : IConjointProject, IConjointExerciseInfo
    {
        ProhibitionsManager localprohibitions = new ProhibitionsManager();
        ProhibitionsManager prohibitions = new ProhibitionsManager();
        ConditionalPriceInfo conditionalprice = new ConditionalPriceInfo();
        HoldoutTaskInfo holdouttasks = new HoldoutTaskInfo();

        private HbuProjectCreator() { }

        public static HbuProjectCreator Create(string file, IAttributeInfo attinfo = null, IDemographicProvider demographics = null)
        {
            HbuProjectCreator c = new HbuProjectCreator();
            c.ProjectLabel = Path.GetFileNameWithoutExtension(file);
            c.ExerciseLabels = new string[] { c.ProjectLabel };
            c.ExerciseLabel = c.ProjectLabel;
            c.UtilityManager = new HbuUtilityManager(file);

            if (attinfo != null)
            {
                c.AttributeInfo = attinfo;
            }
            else
            {
                // Used when attinfo is null. If run 0 does not implement
                // IUtilityAttributeModelProvider, the as-cast yields null and the call throws
                // NullReferenceException.
                c.AttributeInfo = (c.UtilityManager.GetRun(0) as IUtilityAttributeModelProvider).GetAttributeModel();
            }

            // Read from run 0 even when attinfo was supplied.
            c.NoneParameter = (c.UtilityManager.GetRun(0) as IUtilityAttributeModelProvider).ContainsNoneParameter;
            c.ShareRFCSettings = true;
            c.ShareSoPSettings = true;
            c.ShareExponent = true;
            c.ShowErrorForProhibitions = true;
            c.ExcludeProhibitionsFromSearch = true;
            c.ShowRFCAttributeCorrelatedErrorWarning = true;
            // Without a supplied provider, an empty one with no variables or respondents is used.
            c.DemographicProvider = demographics ?? BasicDemographicProvider.CreateNew(null);
            return c;
        }

        public bool ShareRFCSettings { get; set; }
        public bool ShareSoPSettings { get; set; }
        public bool ShareExponent { get; set; }

        public bool ShowErrorForProhibitions { get; set; }
        public bool ExcludeProhibitionsFromSearch { get; set; }
        public bool ShowRFCAttributeCorrelatedErrorWarning { get; set; }

        public string ProjectLabel { get; set; }

        public IDemographicProvider DemographicProvider { get; private set; }

        /// <summary>
        /// Always 1 for objects built by Create, since ExerciseLabels holds only the project label.
        /// </summary>
        public int ExerciseCount
        {
            get { return this.ExerciseLabels.Count(); }
        }

        public IEnumerable<string> ExerciseLabels { get; private set; }

        public IConjointExerciseInfo GetExercise(System.String label)
        {
            return this;
        }

        /// <summary>
        /// The index is ignored too, and there is no range check.
        /// </summary>
        public IConjointExerciseInfo GetExercise(int idx)
        {
            return this;
        }

        public string ExerciseLabel { get; private set; }

        public IAttributeInfo AttributeInfo { get; private set; }

        public bool NoneParameter { get; private set; }

        public IConditionalPriceInfo ConditionalPriceInfo
        {
            get { return null; }
        }

        public IConditionalPriceInfo LocalConditionalPriceInfo
        {
            get { return conditionalprice; }
        }

        public IHoldoutTaskInfo HoldoutTaskInfo
        {
            get { return null; }
        }

        public IHoldoutTaskInfo LocalHoldoutTaskInfo
        {
            get { return holdouttasks; }
        }

        public IProhibitedCombinationInfo ProhibitionInfo
        {
            get { return prohibitions; }
        }

        public IProhibitedCombinationInfo LocalProhibitionInfo
        {
            get { return this.localprohibitions; }
        }

        public IUtilityRunManager UtilityManager { get; private set; }

        /// <summary>
        /// Create does not set this, so it stays null until a caller assigns it.
        /// </summary>
        public IEnumerable<ConjointScenario> Scenarios { get; set; }
    }
}
