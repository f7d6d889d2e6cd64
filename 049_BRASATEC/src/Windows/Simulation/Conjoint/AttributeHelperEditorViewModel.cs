// The attribute helper beside the scenario and prohibitions grids, which no part holds, written
// from its callers (ScenarioViewModel, ProhibitionsViewModel and ScenarioView): the exercise whose
// attributes and levels it shows to the grid being edited.
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Data.Conjoint;
using BRASATEC.Windows.Application;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    /// <summary>A view that shows an attribute helper editor.</summary>
    interface IHaveAttributeHelperEditorView
    {
    }

    class AttributeHelperEditorViewModel : ViewModelBase
    {
        public IConjointExerciseInfo Exercise { get; private set; }
        public IAttributeInfo AttributeInfo { get { return Exercise == null ? null : Exercise.AttributeInfo; } }

        /// <summary>What the four flags choose is not shown by the callers; the helper keeps only the exercise.</summary>
        public static AttributeHelperEditorViewModel Create(IConjointExerciseInfo exercise, bool flag1, bool flag2, bool flag3, bool flag4)
        {
            return new AttributeHelperEditorViewModel { Exercise = exercise };
        }
    }
}
