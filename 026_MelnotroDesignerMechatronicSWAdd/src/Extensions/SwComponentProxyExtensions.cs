// Missing part of the program (Melnotro.Designer.Mechatronic.SWAddIn.Extensions), written from the add-in's callers.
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

namespace Melnotro.Designer.Mechatronic.SWAddIn.Extensions
{
    public static class SwComponentProxyExtensions
    {
        /// <summary>The document's own custom property, or null when it is not set.</summary>
        public static string GetDocumentCustomProperty(this ModelDoc2 modelDoc, string property)
        {
            return SwDocumentService.GetDocumentCustomProperty(modelDoc, property);
        }

        /// <summary>The first face that carries an attribute of the definition, or null.</summary>
        public static Face2 TryFindFaceWithAttribute(this IEnumerable<Face2> faces, AttributeDef attributeDef)
        {
            return faces.FirstOrDefault(f => f.FindAttribute(attributeDef, 0) != null);
        }

        /// <summary>The features that carry an attribute of the definition.</summary>
        public static IEnumerable<KeyValuePair<Feature, SolidWorks.Interop.sldworks.Attribute>> TryFindFeaturesWithAttribute(this IEnumerable<Feature> features, AttributeDef attributeDef)
        {
            return features.Select(f => new KeyValuePair<Feature, SolidWorks.Interop.sldworks.Attribute>(f, f.FindAttribute(attributeDef, 0) as SolidWorks.Interop.sldworks.Attribute))
                .Where(pair => pair.Value != null);
        }
    }

}
