// Missing part of the program (Melnotro.Designer.Mechatronic), written from the add-in's callers.
using System.Linq;
using SolidWorks.Interop.sldworks;
using LinearAlgebra.Matricies;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Melnotro.Designer.Mechatronic.SWAddIn;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using System;
using System.Collections.Generic;

namespace Melnotro.Designer.Mechatronic
{
    /// <summary>An error whose message is meant for the user as it is.</summary>
    public class InformationMessageException : Exception
    {
        public InformationMessageException(string message) : base(message)
        {
        }

        public InformationMessageException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

}
