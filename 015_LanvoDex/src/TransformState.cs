/*
 * Holds a page matrix changed by ApplyTransform and a world matrix set by SetScale, and derives
 * their combination on demand. CombinedMatrix builds it from the page matrix's agyx result with
 * the world matrix appended, then caches it. Every mutator clears the cache so that the next read
 * rebuilds it. Clone passes each non-null matrix through agyx into a new state.
 */
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class TransformState
{
    private TransformMatrix worldMatrix = new TransformMatrix();
    private TransformMatrix combinedMatrix;
    private TransformMatrix pageMatrix = new TransformMatrix();

    public TransformMatrix CombinedMatrix()
    {
        if (combinedMatrix == null)
        {
            combinedMatrix = pageMatrix.agyx();
            // Append order applies the world matrix after the page matrix.
            combinedMatrix.agyn(worldMatrix, MatrixOrder.Append);
        }
        return combinedMatrix;
    }

    public TransformMatrix WorldMatrix()
    {
        return worldMatrix;
    }

    public TransformMatrix PageMatrix()
    {
        return pageMatrix;
    }

    public void ApplyTransform(TransformMatrix matrix, GdiTransformMode mode)
    {
        switch (mode)
        {
            case GdiTransformMode.Identity:
                pageMatrix = new TransformMatrix();
                break;
            case GdiTransformMode.LeftMultiply:
                if (pageMatrix.agye())
                {
                    // The passed matrix object itself becomes the page matrix, so it is shared
                    // with the caller, just as in the Set case.
                    pageMatrix = matrix;
                }
                else
                {
                    pageMatrix.agyn(matrix, MatrixOrder.Prepend);
                }
                break;
            case GdiTransformMode.RightMultiply:
                pageMatrix.agyn(matrix, MatrixOrder.Append);
                break;
            case GdiTransformMode.Set:
                pageMatrix = matrix;
                break;
            default:
                // An unknown mode throws before the cache is cleared, leaving the state untouched.
                throw new System.ArgumentOutOfRangeException("mode");
        }
        combinedMatrix = null;
    }

    public void SetScale(double scale)
    {
        // The world matrix is replaced outright, so earlier scales are not kept; a scale of 2
        // passes 2 for both axes to agyp.
        worldMatrix = new TransformMatrix();
        worldMatrix.agyp((float)scale, (float)scale);
        combinedMatrix = null;
    }

    public TransformState Clone()
    {
        TransformState retVal = new TransformState();
        if (worldMatrix != null)
        {
            retVal.worldMatrix = worldMatrix.agyx();
        }
        // A cleared cache stays null in the clone and is rebuilt on its first CombinedMatrix call.
        if (combinedMatrix != null)
        {
            retVal.combinedMatrix = combinedMatrix.agyx();
        }
        if (pageMatrix != null)
        {
            retVal.pageMatrix = pageMatrix.agyx();
        }
        return retVal;
    }
}
