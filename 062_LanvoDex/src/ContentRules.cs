/// <summary>
/// Static checks on whether a ContentNode or PathElement has something to use. A node is accepted
/// if it has a non-identity transform; otherwise it needs non-null content with a non-zero count.
/// </summary>
internal class ContentRules
{
    public static bool IsAccepted(ContentNode node)
    {
        if (!IsTerminal(node))
        {
            return HasContent(node);
        }

        return true;
    }

    public static bool IsTerminal(ContentNode node)
    {
        if (TransformMatrix.IsDifferent(node.Transform(), null))
        {
            return !node.Transform().IsIdentity();
        }

        return false;
    }

    public static bool HasContent(ContentNode node)
    {
        if (node.Content() != null)
        {
            return node.Content().GetCount() != 0;
        }

        return false;
    }

    public static bool HasContent(PathElement element)
    {
        // An element with options always counts; one without options needs a style.
        if (element.Options == null)
        {
            return element.Style != null;
        }

        return true;
    }
}
