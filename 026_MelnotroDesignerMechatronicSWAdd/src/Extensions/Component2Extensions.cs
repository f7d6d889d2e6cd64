/*
 * Component helpers for reading properties through the document manager, getting and setting the
 * designator text, and changing suppression in a way that also updates envelope configurations.
 * The designator is read from the component reference, which is either plain text or
 * newline-separated key=value lines.
 */
using Melnotro.Designer.Mechatronic.SolidSDK;
using Newtonsoft.Json;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Extensions
{
    public static class Component2Extensions
    {
        /// <summary>
        /// True when the component's document has a non-empty "Mechatronic Model ID on Server"
        /// property.
        /// </summary>
        public static bool GetIsUses3dModelFromAdLibrary(this Component2 component)
        {
            string modelId = null;
            using (var solidDoc = SolidDocManager.DMApp.GetDocument(component, readOnly: true))
            {
                modelId = solidDoc.GetProperty("Mechatronic Model ID on Server");
            }

            return !string.IsNullOrEmpty(modelId);
        }

        private const string DesignatorKey = "Designator";

        public static string GetDesignator(this Component2 component)
        {
            var properties = ParseComponentReference(component.ComponentReference); 
            // With key=value content, only the Designator entry counts, so "Designator=R1"
            // followed by "Value=10k" gives "R1", and content without that key gives an empty
            // string. Plain "R1" has no pairs and is returned whole.
            if (properties.Any())
                return properties.TryGetValue(DesignatorKey, out var value) ? value : string.Empty;

            return component.ComponentReference;
        }

        public static void SetDesignator(this Component2 component, string designator)
        {
            // Overwrites any key=value content with plain text, which GetDesignator then returns
            // unchanged.
            component.ComponentReference = designator;
        }

        public static bool GetIsBoardOutline(this Component2 component2)
        {
            if (component2.GetModelDoc2() is ModelDoc2 partDoc)
            {
                return partDoc.IsBoardOutline();
            }

            return false;
        }

        public static void SetSuppressionExtended(this Component2 component, bool suppress, AssemblyDoc assembly)
        {
             // Continues only when the current state differs from the request. Any state other
             // than suppressed counts as not suppressed.
             if (!(component.GetSuppression() == (int)swComponentSuppressionState_e.swComponentSuppressed ^ suppress))
             {
                 return;
             }

             var modeldoc = (ModelDoc2)assembly;

             // The assembly is saved before the suppression state changes.
             modeldoc.Save2(true);

             var suppressValue = suppress
                 ? (int)swComponentSuppressionState_e.swComponentSuppressed
                 : (int)swComponentSuppressionState_e.swComponentFullyResolved; 

             component.SetSuppression(suppressValue);

             if (!component.IsEnvelope())
             {
                 return;
             }

             // For envelope components, the same state is also applied through the component
             // configuration properties. The component is selected by its name and the assembly
             // title without the extension.
             if (modeldoc.Extension.SelectByID2(component.Name + "@" + Path.GetFileNameWithoutExtension(modeldoc.GetTitle()), "COMPONENT", 0, 0, 0, false, 0, null, (int)swSelectOption_e.swSelectOptionDefault))
             {
                 assembly.CompConfigProperties4(suppressValue, 0, true, false, "", false);
             }
        }


        private static Dictionary<string, string> ParseComponentReference(string componentReference)
        {
            if (string.IsNullOrEmpty(componentReference))
                return new Dictionary<string, string>();

        
            string[] lines = componentReference.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Dictionary<string, string> properties = new Dictionary<string, string>();

            foreach (var line in lines)
            {
                var equalsIndex = line.IndexOf('=');
                // Lines without '=', or starting with '=', are ignored. The value keeps any
                // further '=' characters. For a duplicate key, the last line wins.
                if (equalsIndex > 0)
                {
                    var key = line.Substring(0, equalsIndex);
                    var value = line.Substring(equalsIndex + 1);
                    properties[key] = value;
                }
            }

            return properties;
        }
    }
}
