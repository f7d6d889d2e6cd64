// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System;

namespace MellaRio.Core
{
    public interface IErrorIndicator
    {
        MellaRio.IgnoreErrorType IgnoreOptions { get; set; }
    }
}
