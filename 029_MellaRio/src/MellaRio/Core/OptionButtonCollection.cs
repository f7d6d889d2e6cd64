// Written from their callers (RadioButtonShapeParser, SheetShapeCollection and ShapeCollection.2, which add
// each option button read to the sheet's option buttons; XlsShape.SerializeShape, which settles the groups before a
// group's shapes are written; the option-button writers, which write firstButton): an option button as the sheet's
// collection knows it, and that collection; the delegate of SpreadsheetFunctions' change listeners.
using System;

namespace MellaRio.Core
{
    public interface IRadioButton
    {
        // The button starts a group of option buttons (ECMA-376 firstButton; [MS-XLS] FtRboData.fFirstBtn).
        bool IsFirstButton { get; set; }
    }
}

namespace MellaRio.Core.Spreadsheet.Collections
{
    // The option buttons of a sheet, in the order they were read or added; the sheet hands it out as RadioButtons.
    public class OptionButtonCollection : CollectionExtended<IRadioButton>, IRadioButtons
    {
        internal OptionButtonCollection(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        public void AddRadioButton(IRadioButton button)
        {
            if (button == null)
                throw new ArgumentNullException("button");

            Add(button);
        }

        // A button flagged first starts a group and the buttons after it belong to it; the sheet's first button always
        // starts one (buttons not in a group box form one group of the sheet), so buttons added unflagged join it.
        internal void UpdateGroups()
        {
            if (Count == 0)
                return;
            IRadioButton first = InnerList[0];
            if (!first.IsFirstButton)
                first.IsFirstButton = true;
        }
    }
}

// The calc engine's listeners to a formula that names an unknown function (SpreadsheetFunctions.AddChangeHandler; the
// engine gives the name and the cell that holds it before it throws).
internal delegate void ChangeEventHandler(object sender, ReferenceEventArgs e);
