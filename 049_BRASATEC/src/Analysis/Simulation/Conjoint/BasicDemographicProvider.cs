/*
 * Keeps demographic data in memory as an ordered list of variables plus, for each respondent ID, a
 * map from variable label to a string value. The variable operations keep the respondent maps in
 * step, so renaming, adding or removing a variable rewrites or drops the matching key in every
 * respondent. Instances come only from CreateNew, which starts with no respondents, or from
 * CreateFromObject, which copies variables and respondents from another provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Data;

namespace BRASATEC.Analysis.Simulation.Conjoint
{
    class BasicDemographicProvider : IDemographicProvider, IDemographicVariableInfo
    {
        List<DemographicVariable> variables = new List<DemographicVariable>();
        /// <summary>
        /// Maps each respondent ID to a label-to-value map. The inner keys follow the variable
        /// labels and are kept in step by the variable methods below.
        /// </summary>
        Dictionary<string, Dictionary<String, String>> respondents = new Dictionary<string, Dictionary<string, string>>();

        private BasicDemographicProvider() { }

        public static BasicDemographicProvider CreateNew(IEnumerable<DemographicVariable> variables)
        {
            BasicDemographicProvider p = new BasicDemographicProvider();
            if (variables != null)
                p.DemographicVariables = variables;
            return p;
        }

        /// <summary>
        /// The provider must also implement IDemographicVariableInfo, or the cast throws
        /// InvalidCastException. Each respondent map is stored as GetRespondent returns it.
        /// </summary>
        public static BasicDemographicProvider CreateFromObject(IDemographicProvider provider)
        {
            BasicDemographicProvider p = new BasicDemographicProvider();
            p.DemographicVariables = ((IDemographicVariableInfo)provider).DemographicVariables;

            foreach (string id in provider.RespondentIDs)
            {
                Dictionary<string, string> d = provider.GetRespondent(id);
                p.SetRespondent(id, d); 
            }

            return p;
        }

        #region IDemographicVariableInfo Members

        public IEnumerable<DemographicVariable> DemographicVariables
        {
            get
            {
                return variables;
            }
            set
            {
                // ToList takes a snapshot, so later changes to the passed sequence are not seen. A
                // null value throws.
                variables = value.ToList();
            }
        }

        public DemographicVariable this[string label]
        {
            get
            {
                return this.variables.Where(v => v.Label == label).FirstOrDefault();
            }
            // Replaces the first variable with that label in place and does nothing when none
            // matches. Respondent keys are not renamed, even if the new variable carries a
            // different label.
            set
            {
                int idx = variables.IndexOf(v => v.Label == label);

                if (idx > -1)
                {
                    variables[idx] = value;
                }
            }
        }

        public void RenameVariable(string oldlabel, string newlabel)
        {
            int idx = variables.IndexOf(v => v.Label == oldlabel);

            if (idx > -1)
            {
                this.variables[idx].Label = newlabel;

                // Only the inner maps change here, so enumerating the outer keys is allowed. An
                // existing value under newlabel is overwritten.
                foreach (string id in this.respondents.Keys)
                {
                    if (this.respondents[id].ContainsKey(oldlabel))
                    {
                        this.respondents[id][newlabel] = this.respondents[id][oldlabel];
                        this.respondents[id].Remove(oldlabel);
                    }
                }
            }
        }

        public void AddVariable(DemographicVariable variable)
        {
            this.variables.Add(variable);

            // Every existing respondent gets an empty value under the new label, replacing any
            // value already stored there.
            foreach (string id in this.respondents.Keys)
            {
                this.respondents[id][variable.Label] = string.Empty;
            }
        }

        public void RemoveVariable(string label)
        {
            // Only the first variable with the label is removed, and every respondent's value
            // under that label is dropped with it.
            int idx = variables.IndexOf(v => v.Label == label);

            if (idx > -1)
            {
                this.variables.RemoveAt(idx);

                foreach (string id in this.respondents.Keys)
                {
                    if (this.respondents[id].ContainsKey(label))
                        this.respondents[id].Remove(label);
                }
            }
        }

        #endregion


        #region IDemographicProvider Members

        public IEnumerable<string> RespondentIDs
        {
            get { return this.respondents.Keys; }
        }

        public Dictionary<string, string> GetRespondent(string id)
        {
            // Returns the stored map itself, so a caller's edits change this provider's data.
            // Returns null for an unknown ID.
            if (this.respondents.ContainsKey(id))
                return this.respondents[id];
            return null;
        }

        public void SetRespondent(string id, Dictionary<string, string> demographics)
        {
            this.respondents[id] = demographics;
        }

        public void RenameRespondent(string oldid, string newid)
        {
            Dictionary<string, Dictionary<string,string>> newdic = new Dictionary<string,Dictionary<string,string>>();

            // Builds a new dictionary instead of re-keying in place, because the loop is
            // enumerating the respondents. When oldid is absent, the result holds the same
            // entries.
            foreach (string id in this.respondents.Keys)
            {
                if (id == oldid)
                    newdic[newid] = this.respondents[id];
                else
                    newdic[id] = this.respondents[id];
            }

            this.respondents = newdic;
        }

        public void RemoveRespondent(string id)
        {
            if (this.respondents.ContainsKey(id))
                this.respondents.Remove(id);
        }

        #endregion
    }
}
