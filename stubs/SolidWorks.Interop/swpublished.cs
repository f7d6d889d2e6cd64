// Stand-in for the SolidWorks interop namespace SolidWorks.Interop.swpublished: the add-in interface the host calls on load and unload.
using System;

namespace SolidWorks.Interop.swpublished
{
    public interface ISwAddin
    {
        bool ConnectToSW(object ThisSW, int Cookie);

        bool DisconnectFromSW();
    }
}
