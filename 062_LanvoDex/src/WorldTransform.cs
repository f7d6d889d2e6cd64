/*
 * Tracks a world transform and a separate uniform scale, and caches their product as
 * CombinedMatrix, which CanvasState uses for clips and elements. Both methods that replace or
 * change either matrix clear the cache, so the next read rebuilds it.
 */
using System;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class WorldTransform
{
    private TransformMatrix combinedMatrix;
    private TransformMatrix scaleMatrix = new TransformMatrix();
    private TransformMatrix transform = new TransformMatrix();

    public WorldTransform()
    {
    }

    public TransformMatrix CombinedMatrix
    {
        get
        {
            if (combinedMatrix == null)
            {
                // Built from the transform with the scale appended, so the scale acts after the
                // transform: translate (10,0) and then scale 2 sends (1,1) to (11,1) and then to
                // (22,2).
                combinedMatrix = transform.ᜎ();
                combinedMatrix.ᜀ(scaleMatrix, MatrixOrder.Append);
            }
            return combinedMatrix;
        }
    }

    public TransformMatrix UniformScale
    {
        get { return scaleMatrix; }
    }

    public TransformMatrix Transform
    {
        get { return transform; }
    }

    /// <summary>
    /// Changes the world transform according to the given mode.
    /// </summary>
    public void ApplyTransform(TransformMatrix matrix, GdiTransformMode mode)
    {
        switch (mode)
        {
            case GdiTransformMode.Identity:
                transform = new TransformMatrix();
                break;
            case GdiTransformMode.LeftMultiply:
                // An identity transform is replaced by the incoming matrix object itself.
                // Otherwise the matrix is prepended, so it acts before the existing transform.
                if (transform.IsIdentity())
                {
                    transform = matrix;
                }
                else
                {
                    transform.ᜀ(matrix, MatrixOrder.Prepend);
                }
                break;
            case GdiTransformMode.RightMultiply:
                transform.ᜀ(matrix, MatrixOrder.Append);
                break;
            case GdiTransformMode.Set:
                transform = matrix;
                break;
            default:
                throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("\u762b\u7b18\u5243\u9d40\u77c4\ub030\u9cd2\u4a57\udcde\u178c\uc564\u9370", 15));
        }

        // Make sure this gets recalculated the next time we need it
        combinedMatrix = null;
    }

    public void SetUniformScale(double scale)
    {
        scaleMatrix = new TransformMatrix();
        // The double scale is narrowed to float and used for both axes.
        scaleMatrix.ᜁ((float)scale, (float)scale);

        // Make sure this gets recalculated the next time we need it
        combinedMatrix = null;
    }

    public WorldTransform Clone()
    {
        var copy = new WorldTransform();
        // Each non-null matrix is passed through ᜎ for the copy, including a cached combined
        // matrix, which the copy therefore does not rebuild.
        if (scaleMatrix != null)
        {
            copy.scaleMatrix = scaleMatrix.ᜎ();
        }
        if (transform != null)
        {
            copy.transform = transform.ᜎ();
        }
        if (combinedMatrix != null)
        {
            copy.combinedMatrix = combinedMatrix.ᜎ();
        }
        return copy;
    }
}
