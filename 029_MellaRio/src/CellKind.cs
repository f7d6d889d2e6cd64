/// <summary>
/// Seven step kinds with consecutive int values 0 through 6.
/// </summary>
internal enum CellKind : int
{
    Step0 = 0,

    Step1 = 1,

    Step2 = 2,

    Step3 = 3,

    Step4 = 4,

    Step5 = 5,

    Step6 = 6
}
