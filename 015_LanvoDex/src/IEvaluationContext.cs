/// <summary>
/// Exposes an evaluation context: a readiness flag, a current EvaluationStack and an
/// EvaluationResult, plus numeric bounds and dimensions. Only Index, Threshold and Maximum can be
/// set through the interface, while Minimum, Offset, Width and Height are read-only. Evaluate
/// reduces one or two GlyphRun values to a double, and Convert turns a GlyphRun into an
/// EvaluationStack. Floor, Ceiling, Round, Truncate and Absolute each map a double to a double. The
/// interface fixes no call order; implementations decide how IsReady relates to the other members.
/// </summary>
internal interface IEvaluationContext
{
    #region Свойства

    bool IsReady
    {
        [System.Runtime.CompilerServices.SpecialName]
        get;
    }

    EvaluationStack CurrentStack
    {
        [System.Runtime.CompilerServices.SpecialName]
        get;
    }
    EvaluationResult Result
    {
        [System.Runtime.CompilerServices.SpecialName]
        get;
    }

    uint Index
    {
        [System.Runtime.CompilerServices.SpecialName]
        get;
        [System.Runtime.CompilerServices.SpecialName]
        set;
    }

    double Threshold
    {
        [System.Runtime.CompilerServices.SpecialName]
        get;
        [System.Runtime.CompilerServices.SpecialName]
        set;
    }

    double Minimum
    {
        [System.Runtime.CompilerServices.SpecialName]
        get;
    }
    double Maximum
    {
        [System.Runtime.CompilerServices.SpecialName]
        get;
        [System.Runtime.CompilerServices.SpecialName]
        set;
    }

    double Offset
    {
        [System.Runtime.CompilerServices.SpecialName]
        get;
    }
    double Width
    {
        [System.Runtime.CompilerServices.SpecialName]
        get;
    }
    double Height
    {
        [System.Runtime.CompilerServices.SpecialName]
        get;
    }
    #endregion Свойства

    #region Методы
    double Evaluate (GlyphRun lineEndPosition, GlyphRun lineCapEndPosition);

    double Evaluate (GlyphRun arrowPoint);
    EvaluationStack Convert (GlyphRun arrowPoint);

    double Floor (double trasformWidth);

    double Ceiling (double markerHeight);

    double Round (double markerHalfSize);
    double Truncate (double markerHeigth);
    double Absolute (double markerHalfSize);

    #endregion Методы
}
