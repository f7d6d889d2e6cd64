/*
 * Holds a single horizontal alignment that starts as Center. The setter stores only Left, Center
 * or Right and turns any other value into Center. ShallowCopy returns a memberwise copy.
 */
using WelriTec.Documents;

internal class AlignmentOptions
{
    private HorizontalAlignment alignment = HorizontalAlignment.Center;

    #region Methods

    internal AlignmentOptions ShallowCopy()
    {
        return (AlignmentOptions)MemberwiseClone();
    }

    internal HorizontalAlignment Alignment
    {
        get
        {
            return alignment;
        }
        set
        {
            switch (value)
            {
                case HorizontalAlignment.Left:
                case HorizontalAlignment.Center:
                case HorizontalAlignment.Right:
                    alignment = value;
                    break;
                // An out-of-range value, such as an integer cast to the enum, becomes Center
                // instead of being stored.
                default:
                    alignment = HorizontalAlignment.Center;
                    break;
            }
        }
    }
    #endregion
}
