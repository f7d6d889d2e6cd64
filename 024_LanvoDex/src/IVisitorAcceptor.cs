/*
 * Accepts an AnnotationStyle path through AddPath.
 */
using Word = System.Drawing;

internal interface IVisitorAcceptor
{
    void AddPath(AnnotationStyle path);
}
