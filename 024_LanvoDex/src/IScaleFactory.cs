/// <summary>
/// Builds a Scaler for a given float scale factor.
/// </summary>
internal interface IScaleFactory
{
    Scaler Create(float scale);
}
