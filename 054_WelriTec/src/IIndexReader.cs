/*
 * Returns the object held at an integer index, typed only as object, so callers must cast it.
 */
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using Spire.Layouting.Shapes;
using Spire.Layouting;
using Spire.Layouting.Layout;
using Spire.Layouting.Intefaces;

internal interface IIndexReader
{
    #region Methods

    object Read(int index);

    #endregion
}
