// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core;
using MellaRio;
using System.Collections.Generic;
using System.Linq;
using System;

namespace MellaRio.Core
{
    public interface IColorScale
    {
        IList<IColorConditionValue> Criteria { get; }
        void SetConditionCount(int count);
    }
}
