// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio;
using System.Collections.Generic;
using System.Drawing;
using System;

namespace MellaRio.Core
{
    public interface IDataValidation : MellaRio.Core.Interfaces.IOptimizedUpdate
    {
        AlertStyleType AlertStyle { get; set; }
        CellDataType AllowType { get; set; }
        ValidationComparisonOperator CompareOperator { get; set; }
        IXLSRange DataRange { get; set; }
        DateTime DateTime1 { get; set; }
        DateTime DateTime2 { get; set; }
        string ErrorMessage { get; set; }
        string ErrorTitle { get; set; }
        string Formula1 { get; set; }
        string Formula2 { get; set; }
        bool IgnoreBlank { get; set; }
        string InputMessage { get; set; }
        string InputTitle { get; set; }
        bool IsInputPositionFixed { get; set; }
        bool IsInputVisible { get; set; }
        bool IsListInFormula { get; set; }
        bool IsSuppressDropDownArrow { get; set; }
        int PromptBoxHPosition { get; set; }
        int PromptBoxVPosition { get; set; }
        bool ShowError { get; set; }
        bool ShowInput { get; set; }
        string[] Values { get; set; }
    }
}
