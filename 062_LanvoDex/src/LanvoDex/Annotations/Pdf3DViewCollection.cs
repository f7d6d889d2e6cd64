// Written from its one caller, 024 Pdf3DStreamObject (new(), Count, this[i] taken as the view's reference target): the 3D stream's view list, written as its VA array.
using System.Collections;

namespace LanvoDex.Annotations
{
    internal class Pdf3DViewCollection : CollectionBase
    {
        internal object this[int index]
        {
            get { return List[index]; }
        }
    }
}
