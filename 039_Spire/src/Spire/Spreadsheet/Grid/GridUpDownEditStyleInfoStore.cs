/*
 * Defines the style store for up-down edit settings. Its static constructor builds a StaticData
 * keyed by this store and GridUpDownEditStyleInfo, then registers eight properties: four Brush
 * values and four Double values. Instances return that shared registry through StaticDataStore,
 * and Clone copies values into a new store.
 */
using System;
using Spire.Spreadsheet.Cells;
using System.Windows.Controls;
using Spire.Spreadsheet.Grid;
using Spire.Windows.Styles;
using System.Windows.Media;


namespace Spire.Spreadsheet.Grid
{
    [Serializable()]
    [Tag("sd")]
    internal partial class GridUpDownEditStyleInfoStore : StyleInfoStoreBase
    {
        static GridUpDownEditStyleInfoStore() {
            
            // Passes true as the third StaticData argument, unlike GridStyleInfoStore. None of
            // these registrations use the option or short/bool overloads, so all take the
            // two-argument defaults.
            staticData = new StaticData(typeof(GridUpDownEditStyleInfoStore), typeof(GridUpDownEditStyleInfo), true);

            buttonForegroundTag  = staticData.RegisterProperty(typeof(System.Windows.Media.Brush), "css://ResourcesEx.Images.ButtonForeground.png");
            normalButtonBackgroundTag  = staticData.RegisterProperty(typeof(System.Windows.Media.Brush), "css://ResourcesEx.Images.ButtonBackground.png");
            mouseOverButtonBackgroundTag  = staticData.RegisterProperty(typeof(System.Windows.Media.Brush), "css://ResourcesEx.Images.MouseoverButtonBackground.png");
            mousePressButtonBackgroundTag  = staticData.RegisterProperty(typeof(System.Windows.Media.Brush), "css://ResourcesEx.Images.CticlelBackground.png");
            incrementStepTag  = staticData.RegisterProperty(typeof(System.Double), "css://ResourcesEx.Images.IncrementStep.png");
            maximumTag  = staticData.RegisterProperty(typeof(System.Double), "css://ResourcesEx.Images.Maximum.png");
            minimumTag  = staticData.RegisterProperty(typeof(System.Double), "css://ResourcesEx.Images.Minimum.png");
            hollingTimeTag  = staticData.RegisterProperty(typeof(System.Double), "css://ResourcesEx.Images.HollingTime.png");
		}

        public GridUpDownEditStyleInfoStore()
        {
        }

		protected override StaticData StaticDataStore
		{
			get {	return staticData;	}
		}

		public override object Clone()
		{
			// Builds an empty store through the parameterless constructor, then uses the base
			// class's CopyTo to transfer this store's values.
			StyleInfoStoreBase nisis = new GridUpDownEditStyleInfoStore();
			this.CopyTo(nisis);
			return nisis;
		}
    }


}
