// The view models of DemographicsView and DemographicVariableInfoView, which no part holds,
// written from DemographicVMAggregatorConverter and the two views' bindings.
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BRASATEC.Data;
using BRASATEC.Windows.Application;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    /// <summary>One demographic variable: its label and categories.</summary>
    class DemographicVariableViewModel : ViewModelBase
    {
        public DemographicVariableViewModel(DemographicVariable variable)
        {
            Label = variable.Label;
            Categories = variable.Categories.ToList();
        }

        public string Label { get; private set; }
        public List<DemographicVariable.Category> Categories { get; private set; }
    }

    /// <summary>The demographic variables of a project and one row of values a respondent.</summary>
    class DemographicsViewModel : ViewModelBase
    {
        public DemographicsViewModel(IDemographicProvider provider)
        {
            Variables = provider.DemographicVariables.Select(v => new DemographicVariableViewModel(v)).ToList();
            var table = new DataTable();
            table.Columns.Add("ID");
            foreach (var label in provider.GetVariableLabels()) table.Columns.Add(label);
            foreach (var id in provider.RespondentIDs)
            {
                var values = provider.GetRespondent(id);
                var row = table.NewRow();
                row["ID"] = id;
                foreach (var kv in values.Where(kv => table.Columns.Contains(kv.Key) && kv.Key != "ID")) row[kv.Key] = kv.Value;
                table.Rows.Add(row);
            }
            Respondents = table.DefaultView;
        }

        public bool HasVariables { get { return Variables.Count > 0; } }

        public List<DemographicVariableViewModel> Variables { get; private set; }
        public DataView Respondents { get; private set; }
    }
}
