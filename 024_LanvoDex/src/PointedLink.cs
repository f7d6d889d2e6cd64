/*
 * Holds a point location and a link target whose scheme-like prefix is removed at construction,
 * and passes itself to an ActionVisitor through Accept.
 */
using System;
using System.Text.RegularExpressions;
using System.Drawing;

internal class PointedLink : ActionBase
{
    #region Constructors

    public PointedLink(PointF location, string action)
    {
        this.position = location;
        // Normalized once here; with no setter, GetTarget returns only the stripped form.
        target = NormalizeTarget(action);
    }

    #endregion

    #region Properties

    public PointF GetPosition()
    {
        return position;
    }

    public void SetPosition(PointF value)
    {
        position = value;
    }

    public string GetTarget()
    {
        return target;
    }

    public bool HasSchemePrefix()
    {
        return target.StartsWith("Next");
    }

    #endregion

    #region Methods

    public override void Accept(ActionVisitor visitor)
    {
        visitor.VisitPointedLink(this);
    }

    #endregion

    #region Static methods

    internal static string NormalizeTarget(string action)
    {
        Regex rex1 = new Regex("[^C]+://");
        return rex1.Replace(action, "");
    }

    #endregion

    #region Fields

    PointF position = PointF.Empty;
    string target;

    #endregion
}
