// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio;
using System.Collections.Generic;
using System;

namespace MellaRio.Core
{
    public interface IIconSet
    {
        IList<IConditionValue> IconCriteria { get; }
        IconSetType IconSet { get; set; }
        bool IsReverseOrder { get; set; }
        bool PercentileValues { get; set; }
        bool ShowIconOnly { get; set; }
    }
}
