/*
 * Tracks a page matrix that is changed by GDI transform modes and a world matrix that is set to a
 * uniform scale. Their product is served as a combined matrix that is built lazily and discarded
 * on every change, and Clone returns a copy with its own matrices.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using System.Drawing.Drawing2D;
internal class WorldTransformState
{
    private TransformMatrix combinedMatrix;
    [System.Runtime.CompilerServices.SpecialName]
    public TransformMatrix CombinedMatrix()
    {
        // The cache is rebuilt on a clone of the page matrix, so appending the world matrix leaves
        // pageMatrix itself unchanged.
        if (TransformMatrix.AreEqual(combinedMatrix, null))
        {
            combinedMatrix = pageMatrix.Clone();
            combinedMatrix.Multiply(worldMatrix, MatrixOrder.Append);
        }
        return combinedMatrix;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public TransformMatrix WorldMatrix() => worldMatrix;
    [System.Runtime.CompilerServices.SpecialName]
    public TransformMatrix PageMatrix() => pageMatrix;
    public void ApplyTransform(TransformMatrix matrix, GdiTransformMode transformMode)
    {
        switch (transformMode)
        {
            case GdiTransformMode.Identity:
                pageMatrix = new TransformMatrix();
                break;
            case GdiTransformMode.LeftMultiply:
                // An identity page matrix is replaced by the given matrix instead of being
                // multiplied, which stores the caller's object as pageMatrix.
                if (!pageMatrix.IsIdentity())
                {
                    pageMatrix.Multiply(matrix, MatrixOrder.Prepend);
                }
                else
                {
                    pageMatrix = matrix;
                }
                break;
            case GdiTransformMode.RightMultiply:
                pageMatrix.Multiply(matrix, MatrixOrder.Append);
                break;
            case GdiTransformMode.Set:
                pageMatrix = matrix;
                break;
            default:
                // An unknown mode throws before the cache is cleared, so the state stays as it
                // was.
                throw new ArgumentOutOfRangeException("transformMode");
        }
        combinedMatrix = null;
    }
    public void SetUniformScale(double scale)
    {
        // The world matrix is replaced, not combined with the old one: a scale of 2 doubles x and
        // y whatever scale was set before.
        worldMatrix = new TransformMatrix();
        worldMatrix.Scale((float)scale, (float)scale);
        combinedMatrix = null;
    }
    private TransformMatrix worldMatrix = new TransformMatrix();
    private TransformMatrix pageMatrix = new TransformMatrix();
    public WorldTransformState()
    {
    }
    public WorldTransformState Clone()
    {
        WorldTransformState copy = new WorldTransformState();
        // Where a source matrix is null, the copy keeps its own default; combinedMatrix stays null
        // if it was never built.
        if (TransformMatrix.AreNotEqual(worldMatrix, null))
        {
            copy.worldMatrix = worldMatrix.Clone();
        }
        if (TransformMatrix.AreNotEqual(combinedMatrix, null))
        {
            copy.combinedMatrix = combinedMatrix.Clone();
        }
        if (TransformMatrix.AreNotEqual(pageMatrix, null))
        {
            copy.pageMatrix = pageMatrix.Clone();
        }
        return copy;
    }
}
