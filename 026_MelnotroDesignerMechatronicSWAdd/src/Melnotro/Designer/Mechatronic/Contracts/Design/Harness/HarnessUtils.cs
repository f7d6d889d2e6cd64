// Missing part of the program (Melnotro.Designer.Mechatronic.Contracts.Design.Harness), written from the add-in's callers.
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

namespace Melnotro.Designer.Mechatronic.Contracts.Design.Harness
{
    /// <summary>Harness parameter names, length units and the twist rules for cables.</summary>
    public static class HarnessUtils
    {
        public const string ThicknessPropertyName = "Thickness";
        public const string MinBendRadiusPropertyName = "MinBendRadius";
        public const string PartNumberPropertyName = "PartNumber";
        public const string TwistPerLengthPropertyName = "TwistPerLength";
        public const string LengthUnitPropertyName = "UNIT";
        public const string MassPerUnitLengthPropertyName = "MassPerUnitLength";
        public const string MmUnits = "mm";
        public const string InchUnits = "in";

        private static readonly string[] MassPerLengthUnits = { "kg/m", "g/m", "kg/km", "lb/ft", "lb/in" };

        /// <summary>The unit written after the number, such as "mm" in "1.5mm"; empty when there is none.</summary>
        public static string GetUnit(string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            int i = 0;
            while (i < value.Length && (char.IsDigit(value[i]) || value[i] == '.' || value[i] == ',' || value[i] == '-' || value[i] == '+' || value[i] == ' '))
                i++;
            return value.Substring(i).Trim();
        }

        public static bool IsAllowedLengthUnit(string unit, bool allowUnitless)
        {
            if (string.IsNullOrEmpty(unit))
                return allowUnitless;
            return unit.Equals(MmUnits, StringComparison.OrdinalIgnoreCase) || unit.Equals(InchUnits, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsAllowedMassPerLengthUnit(string unit, bool allowUnitless)
        {
            if (string.IsNullOrEmpty(unit))
                return allowUnitless;
            return MassPerLengthUnits.Any(u => u.Equals(unit, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>A twisted pair runs the length of the main-stream cable it follows, when there is one.</summary>
        public static void UpdateTwistLength(Cable twistedPair, List<Cable> singleMainStreams)
        {
            var mainStream = singleMainStreams.FirstOrDefault(c => c.DesignatorFrom == twistedPair.DesignatorFrom && c.DesignatorTo == twistedPair.DesignatorTo);
            if (mainStream != null)
                twistedPair.Length = mainStream.Length;
        }

        /// <summary>
        /// The cores of a twisted cable are longer than the cable: a helix of the cable's thickness with the given
        /// twists per unit length, so each core is the cable length times sqrt(1 + (pi * thickness * twists)^2).
        /// </summary>
        public static void UpdateWiresLengthForTwists(IHarnessDesign design, IErrorHandlingService errorHandlingService)
        {
            foreach (var cable in design.Cables.Where(c => c.Type == CableType.TwistedPair))
            {
                if (!cable.Parameters.TryGetValue(TwistPerLengthPropertyName, out var twistText) || !cable.Parameters.TryGetValue(ThicknessPropertyName, out var thicknessText))
                    continue;
                if (!double.TryParse(twistText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var twists)
                    || !double.TryParse(thicknessText.Replace(GetUnit(thicknessText), ""), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var thickness))
                {
                    errorHandlingService.LogWarning($"Cable '{cable.Designator}' has a twist or thickness that is not a number.");
                    continue;
                }
                double factor = Math.Sqrt(1 + Math.Pow(Math.PI * thickness * twists, 2));
                foreach (var wire in cable.Wires)
                    wire.Length = (long)Math.Round(cable.Length * factor);
            }
        }
    }

}
