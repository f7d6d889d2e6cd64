// Enum held by no folder: the error checks a range ignores, written from its users (IXLSRange.IgnoreErrorOptions,
// IErrorIndicator, the xlsx ignoredError reader and writer). Flags: ranges combine them with & and |; None and
// All as the callers use them; the code casts no numbers, so the bits follow the writer's order.
using System;

namespace MellaRio
{
    [Flags]
    public enum IgnoreErrorType
    {
        None = 0,
        EmptyCellReferences = 1,
        EvaluateToError = 2,
        InconsistentFormula = 4,
        NumberAsText = 8,
        OmittedCells = 16,
        TextDate = 32,
        UnlockedFormulaCells = 64,
        All = EmptyCellReferences | EvaluateToError | InconsistentFormula | NumberAsText | OmittedCells | TextDate | UnlockedFormulaCells
    }
}
