/*
 * Turns an ActionDescriptor into one line of text. Its name and Next value come first. Then comes
 * either a null destination marker or a header followed by each point's X, Y and kind. All formats
 * except the leading ones come from PdfNamedAction.b.
 */
using System.Text;
using System.Windows.Media;

using Hatch = System.Drawing.Drawing2D.HatchStyle;
using Wrap = System.Drawing.Drawing2D.WrapMode;
using LanvoDex.Actions;

/// <summary>
/// Formats action descriptors as text.
/// </summary>
internal class ActionDescriptorFormatter
{
    #region Static


    /// <summary>
    /// Describes the specified action.
    /// </summary>
    /// <param name="action">The action.</param>
    /// <returns>The text that represents the specified action.</returns>
    public static string Describe(ActionDescriptor action)
    {
        var sb = new StringBuilder();

        sb.AppendFormat(@"/S /{0}", action.Name);
        sb.AppendFormat(@" /Next {0}", action.Next);

        // A null or empty Points array yields the null marker; otherwise every point adds three
        // appended fragments.
        if (action.Points == null || action.Points.Length <= 0)
        {
            sb.AppendFormat(@" /D null");
        }
        else
        {
            sb.AppendFormat(PdfNamedAction.b("", 1));

            foreach (var point in action.Points)
            {
                sb.AppendFormat(PdfNamedAction.b("", 1), point.X);
                sb.AppendFormat(PdfNamedAction.b("", 1), point.Y);

                var format = PdfNamedAction.b("", 1);
                string kind;
                // The kind text depends only on whether the point's Kind is an ActionKindTag; any
                // other value, including null, takes the second branch.
                if (point.Kind is ActionKindTag)
                {
                    kind = PdfNamedAction.b("", 1);
                }
                else
                {
                    kind = PdfNamedAction.b("", 1);
                }

                sb.AppendFormat(format, kind);
            }
        }

        return sb.ToString();
    }
    #endregion
}
