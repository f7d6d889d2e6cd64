// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Charts;
using MellaRio.Collections;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Windows;
using System;

namespace MellaRio.Calculation
{
    public interface IFormulaEngine
    {
        event ValueChangedEventHandler CaculateValueChanged;
        // The engine reads a cell's content (a formula with its '=') and writes back what it computed (SpreadsheetFunctions).
        object GetCaculateValue(int row, int column);
        void SetCaculateValue(object value, int row, int column);
    }
}
