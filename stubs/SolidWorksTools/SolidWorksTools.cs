// Stand-in for SolidWorksTools from the SolidWorks API SDK.
using System;

namespace SolidWorksTools
{
}
