/*
 * Keeps an in-memory cable library: one list of cable and wire entries, read from the XML file at
 * the context's library path when an instance is built and rewritten in full by Save. If no file
 * exists, one with an empty root is created first. Add brings harness contract cables and wires
 * into the list through SetProperties, which fills in defaults and normalises their colour, size
 * and mass values. GetCable, GetWire and GetCableWire go the other way: they build contract
 * objects from SolidWorks routing cables and wires and fill their parameters from the library
 * entry with the same name. Colours are kept both as a name and as an SW integer that packs blue,
 * green and red into one number, and a custom name has its leading "#" swapped for "ff" on the way
 * in and back on the way out.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Design.Harness;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;

using SolidWorks.Interop.SWRoutingLib;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness
{
    public class CablesLibrary
    {
        /// <summary>
        /// Instance error service, used only for the "Cannot find" warnings in the Get methods;
        /// unit warnings go through the static MechatronicAddin.ErrorHandlingService instead.
        /// </summary>
        private IErrorHandlingService errorHandlingService;

        /// <summary>
        /// Shared by all instances and filled once by FillArgbToColorNameDictionary; maps a 32-bit
        /// ARGB value to the name of the first Color property found with that value.
        /// </summary>
        private static Dictionary<int, string> argbToColorNameDictionary = new Dictionary<int, string>();

        /// <summary>
        /// Starting content for a missing library file: a declaration followed by an empty
        /// CableLibrary root, which Load and Save both reach as the document's last child.
        /// </summary>
        private const string DefaultCablesXML = @"<?xml version=""1.0"" encoding=""UTF-8""?><CableLibrary xmlns=""http://www.solidworks.com/cablelibrary""></CableLibrary>";

        public const string Inches = "in";

        public const string Meters = "m";

        public const string Centimeters = "cm";

        public const string Millimeters = "mm";

        /// <summary>
        /// Prefix that marks a cable description as an encoded twist value; SetProperties writes it
        /// and GetCable looks for it with StartsWith.
        /// </summary>
        private const string TwistPerLengthDescriptionConstant = "Twist per length:";

        /// <summary>
        /// Defaults in millimetres, used by SetProperties when a cable or wire has no thickness or
        /// bend radius parameter; each is written as text with the "mm" suffix, so 3.0 becomes
        /// "3mm".
        /// </summary>
        private const double DefaultCableDiameterMM = 3.0;

        private const double DefaultCableBendRadiusMM = 1.0;

        private const double DefaultWireDiameterMM = 1.0;

        private const double DefaultWireBendRadiusMM = 1.0;

        /// <summary>
        /// Supplies CablesLibraryPath, the one file that Load reads and Save rewrites.
        /// </summary>
        private HarnessContext context;

        private IMeasurementUnitselneTra measurementUnitselneTra;

        /// <summary>
        /// Holds LibraryCable and LibraryWire entries side by side, in file order after Load and
        /// with new ones appended by Add; Save writes them in this order and numbers them by
        /// position.
        /// </summary>
        private List<LibraryEntityBase> cables;

        public static string GreyColor { get; } = "Grey";

        public static string GrayColor { get; } = "Gray";

        /// <summary>
        /// The default is spelled "Grey", while KnownColor spells the same colour "Gray", so the
        /// converters rewrite between the two spellings.
        /// </summary>
        public static string DefaultColorName { get; } = GreyColor;

        /// <summary>
        /// Custom colour names on the harness side are HTML hex strings such as "#FF8000"; in the
        /// library the "#" is replaced by "ff", giving "ffFF8000".
        /// </summary>
        private const string AdCustomColorNamePrefix = "#";

        private const string SwCustomColorNamePrefix = "ff";

        public static string ColorPropertyName { get; } = "Color";

        /// <summary>
        /// Both spellings are accepted as the colour parameter when adding, with "Color" tried
        /// first.
        /// </summary>
        public static string ColourPropertyName { get; } = "Colour";

        /// <summary>
        /// A wire's description is read from and written to a parameter named Comment.
        /// </summary>
        public static string DescriptionPropertyName { get; } = "Comment";

        public static string MassPerUnitLengthPropertyName { get; } = "MassPerUnitLength";

        public static string GaugePropertyName { get; } = "Gauge"; 

        /// <summary>
        /// Maps a UNIT property to "in" when it equals the inch unit, ignoring case, and to "mm" in
        /// every other case, including null or empty. A warning is logged only for a non-empty
        /// value that is neither the inch unit nor the mm unit, and that value still falls back to
        /// millimetres.
        /// </summary>
        private static string GetLengthUnitString(string unitProperty)
        {
            if (!string.IsNullOrEmpty(unitProperty))
            {
                if (unitProperty.Equals(HarnessUtils.InchUnits, StringComparison.OrdinalIgnoreCase))
                {
                    return Inches;
                }
                else if (!unitProperty.Equals(HarnessUtils.MmUnits, StringComparison.OrdinalIgnoreCase))
                {
                    MechatronicAddin.ErrorHandlingService.LogWarning($"Unknown value of UNIT property: '{unitProperty}', supported values are: '{HarnessUtils.MmUnits}', '{HarnessUtils.InchUnits}'");
                }
            }

            return Millimeters;
        }

        /// <summary>
        /// Copies a contract cable into a library cable. Thickness and bend radius fall back to
        /// defaults, and units that are not allowed only raise warnings; the value is still stored.
        /// The core list is rebuilt from scratch, so calling this again on an existing entry
        /// replaces all of its old cores.
        /// </summary>
        public void SetProperties(LibraryCable lc, Melnotro.Designer.Mechatronic.Contracts.Harness.Cable c)
        {
            // Name is the key that FindCable matches on, so two contract cables with the same
            // designator map to one library entry.
            lc.Name = c.Designator;

            lc.Description = c.Comment;
            lc.Color = c.Parameters[ColorPropertyName];
            if (string.IsNullOrEmpty(lc.Color))
            {
                lc.Color = c.Parameters[ColourPropertyName];
                if (string.IsNullOrEmpty(lc.Color))
                {
                    lc.Color = DefaultColorName;
                }
            }

            // The SW value must be computed before the prefix swap below, because
            // ColorNameToSWColor parses only "#"-prefixed names as HTML; "ffFF8000" would go to
            // Color.FromName and give "0".
            lc.SWColor = ColorNameToSWColor(lc.Color);

            // Correct custom color name to SW
            lc.Color = CorrectCustomColorNameToSw(lc.Color);

            // "0" comes back both for Black and for any name Color.FromName does not know. Only an
            // unknown name is reset to the default grey. This check runs after the prefix swap, so
            // a custom "#000000" shows up here as "ff000000" and is kept as a valid black.
            if (lc.SWColor == "0" && lc.Color != "Black" && !lc.Color.StartsWith(SwCustomColorNamePrefix, StringComparison.Ordinal))
            {
                lc.Color = DefaultColorName;
                lc.SWColor = ColorNameToSWColor(lc.Color);
            }

            // The thickness parameter maps to OuterDia here and back again in
            // TransferLengthsAndWeights.
            var th = c.Parameters[HarnessUtils.ThicknessPropertyName];
            // A missing thickness becomes "3mm"; a given one is kept exactly as written, unit and
            // all.
            lc.OuterDia = string.IsNullOrEmpty(th) ? $"{DefaultCableDiameterMM}{Millimeters}" : th;

            string unit = HarnessUtils.GetUnit(lc.OuterDia);
            // A bare number has no unit and fails this check, because unitless values are not
            // allowed here.
            if (!HarnessUtils.IsAllowedLengthUnit(unit, allowUnitless: false))
            {
                string warn = string.Format(Properties.LocalizedStrings.WarningLengthUnitsInvalidMessage, unit, HarnessUtils.LengthUnitPropertyName, lc.Name);
                // A warning whose exact text is already in the service's list is not added again;
                // the text includes the unit and the name, so each pair is reported once.
                if (!MechatronicAddin.ErrorHandlingService.WarningsAndErrors.Any(w => w.Message == warn))
                {
                    MechatronicAddin.ErrorHandlingService.LogWarning(warn);
                }
            }

            var mbr = c.Parameters[HarnessUtils.MinBendRadiusPropertyName];
            lc.MinBendRadius = string.IsNullOrEmpty(mbr) ? $"{DefaultCableBendRadiusMM}{Millimeters}" : mbr;

            unit = HarnessUtils.GetUnit(lc.MinBendRadius);
            if (!HarnessUtils.IsAllowedLengthUnit(unit, allowUnitless: false))
            {
                string warn = string.Format(Properties.LocalizedStrings.WarningLengthUnitsInvalidMessage, unit, HarnessUtils.LengthUnitPropertyName, lc.Name);
                if (!MechatronicAddin.ErrorHandlingService.WarningsAndErrors.Any(w => w.Message == warn))
                {
                    MechatronicAddin.ErrorHandlingService.LogWarning(warn);
                }
            }

            // Unlike thickness, a missing mass per length stays empty and gets no default, and the
            // unit check below is skipped for it.
            lc.MassPerUnitLength = ExtractMassPerUnitLength(c);

            string unitMassPerLength = HarnessUtils.GetUnit(lc.MassPerUnitLength);
            if (!string.IsNullOrEmpty(lc.MassPerUnitLength) && !HarnessUtils.IsAllowedMassPerLengthUnit(unitMassPerLength, allowUnitless: false))
            {
                string warn = string.Format(Properties.LocalizedStrings.WarningMassPerLengthUnitsInvalidMessage, unitMassPerLength, HarnessUtils.MassPerUnitLengthPropertyName, lc.Name);
                if (!MechatronicAddin.ErrorHandlingService.WarningsAndErrors.Any(w => w.Message == warn))
                {
                    MechatronicAddin.ErrorHandlingService.LogWarning(warn);
                }
            }

            lc.PartNumber = c.Designator;

            // Each contract wire becomes a core through the wire overload, so cores get the same
            // colour and size defaults as loose wires.
            lc.Wires = new List<LibraryWire>();
            foreach (var wire in c.Wires)
            {
                var lw = new LibraryWire();
                SetProperties(lw, wire);
                lc.Wires.Add(lw);
            }

            // For a twisted pair, the twist value replaces the whole description; a twist of "20"
            // gives "Twist per length:20", which GetCable decodes back. If the twist parameter is
            // empty, the comment is kept as the description.
            if (c.Type == CableType.TwistedPair)
            {
                var twistPerLength = c.Parameters[HarnessUtils.TwistPerLengthPropertyName];
                if (!string.IsNullOrEmpty(twistPerLength))
                {
                    lc.Description = TwistPerLengthDescriptionConstant + twistPerLength;
                }
            }
        }
        /// <summary>
        /// Same steps as the cable overload, with one more colour fallback (the wire's own Color
        /// before the default grey) and defaults of 1mm for both diameter and bend radius. The
        /// gauge parameter becomes Size, and Seal is always set to an empty string.
        /// </summary>
        public void SetProperties(LibraryWire lw, Melnotro.Designer.Mechatronic.Contracts.Harness.Wire w)
        {
            lw.Name = w.Designator;
            lw.PartNumber = w.Designator;
            lw.Description = w.Parameters[DescriptionPropertyName];
            lw.Color = w.Parameters[ColorPropertyName];
            if (string.IsNullOrEmpty(lw.Color))
            {
                lw.Color = w.Parameters[ColourPropertyName];
                if (string.IsNullOrEmpty(lw.Color))
                {
                    lw.Color = w.Color;
                    if (string.IsNullOrEmpty(lw.Color))
                    {
                        lw.Color = DefaultColorName;
                    }
                }
            }
            
            lw.SWColor = ColorNameToSWColor(lw.Color);

            // Correct custom color name to SW
            lw.Color = CorrectCustomColorNameToSw(lw.Color);

            // This is the same unknown-name fallback as for cables. A custom black, already
            // rewritten to the "ff" prefix, is kept as black here.
            if (lw.SWColor == "0" && lw.Color != "Black" && !lw.Color.StartsWith(SwCustomColorNamePrefix, StringComparison.Ordinal))
            {
                lw.Color = DefaultColorName;
                lw.SWColor = ColorNameToSWColor(lw.Color);
            }

            var th = w.Parameters[HarnessUtils.ThicknessPropertyName];
            lw.OuterDia = string.IsNullOrEmpty(th) ? $"{DefaultWireDiameterMM}{Millimeters}" : th;

            string unit = HarnessUtils.GetUnit(lw.OuterDia);
            if (!HarnessUtils.IsAllowedLengthUnit(unit, allowUnitless: false))
            {
                string warn = string.Format(Properties.LocalizedStrings.WarningLengthUnitsInvalidMessage, unit, HarnessUtils.LengthUnitPropertyName, lw.Name);
                if (!MechatronicAddin.ErrorHandlingService.WarningsAndErrors.Any(e => e.Message == warn))
                {
                    MechatronicAddin.ErrorHandlingService.LogWarning(warn);
                }
            }

            var mbr = w.Parameters[HarnessUtils.MinBendRadiusPropertyName];
            lw.MinBendRadius = string.IsNullOrEmpty(mbr) ? $"{DefaultWireBendRadiusMM}{Millimeters}" : mbr;

            unit = HarnessUtils.GetUnit(lw.MinBendRadius);
            if (!HarnessUtils.IsAllowedLengthUnit(unit, allowUnitless: false))
            {
                string warn = string.Format(Properties.LocalizedStrings.WarningLengthUnitsInvalidMessage, unit, HarnessUtils.LengthUnitPropertyName, lw.Name);
                if (!MechatronicAddin.ErrorHandlingService.WarningsAndErrors.Any(e => e.Message == warn))
                {
                    MechatronicAddin.ErrorHandlingService.LogWarning(warn);
                }
            }

            lw.MassPerUnitLength = ExtractMassPerUnitLength(w);
            string unitMassPerLength = HarnessUtils.GetUnit(lw.MassPerUnitLength);
            if (!string.IsNullOrEmpty(lw.MassPerUnitLength) && !HarnessUtils.IsAllowedMassPerLengthUnit(unitMassPerLength, allowUnitless: false))
            {
                string warn = string.Format(Properties.LocalizedStrings.WarningMassPerLengthUnitsInvalidMessage, unitMassPerLength, HarnessUtils.MassPerUnitLengthPropertyName, lw.Name);
                if (!MechatronicAddin.ErrorHandlingService.WarningsAndErrors.Any(e => e.Message == warn))
                {
                    MechatronicAddin.ErrorHandlingService.LogWarning(warn);
                }
            }

            var size = w.Parameters[GaugePropertyName];
            // A null or empty gauge is stored as an empty string, so Save always has text to
            // write.
            lw.Size = string.IsNullOrEmpty(size) ? "" : size;

            lw.Seal = "";
        }

        /// <summary>
        /// Turns a stored SW colour number back into a name. The integer holds red in the low byte,
        /// green in the next and blue in the third, so "255" is red and "16711680" is blue. Null,
        /// empty or non-numeric text gives an empty string.
        /// </summary>
        public static string SWColorToColorName(string swcolor)
        {
            if (string.IsNullOrEmpty(swcolor))
            {
                return string.Empty;
            }
            
            if (!int.TryParse(swcolor, out int colorargb))
            {
                return string.Empty;
            }
            
            byte blue = (byte)((colorargb >> 16) & 0xFF);
            byte green = (byte)((colorargb >> 8) & 0xFF);
            byte red = (byte)((colorargb >> 0) & 0xFF);
            // For example, "33023" is 0x0080FF, giving red 255, green 128 and blue 0; no known
            // colour has that value, so the method falls through to the hex result "#FF8000".
            var swcol = Color.FromArgb(red, green, blue);
            
            var values = Enum.GetValues(typeof(KnownColor));
            // With two known names for one value, the one earlier in the KnownColor enum is
            // returned; 16776960 (red 0, green 255, blue 255) gives "Aqua" rather than "Cyan".
            foreach (var value in values)
            {
                var c = Color.FromKnownColor((KnownColor)value);
                if (!c.IsSystemColor && c.A == 255 && c.R == red && c.G == green && c.B == blue)
                {
                    // The name is matched on R, G and B against the opaque, non-system KnownColors
                    // in enum order, so the first match wins and is a web colour name. Any "Grey"
                    // is spelled "Gray" to match the spelling
                    // ColorNameToSWColor expects.
                    return c.Name.Replace(GreyColor, GrayColor);
                }
            }
            
            // ToHtml on a colour built from numbers gives a "#RRGGBB" string; the prefix is
            // checked anyway, so the result always starts with "#".
            var hexColor = ColorTranslator.ToHtml(swcol);
            return hexColor.StartsWith(AdCustomColorNamePrefix) ? hexColor : AdCustomColorNamePrefix + hexColor;
        }

        /// <summary>
        /// Packs a colour name into the SW integer: blue is shifted 16 bits, green 8 and red not at
        /// all, and the result is returned as decimal text. "Red" gives "255", "#00FF00" gives
        /// "65280", and "Grey" becomes "Gray" (128, 128, 128) and gives "8421504". Null or empty
        /// input gives an empty string.
        /// </summary>
        public static string ColorNameToSWColor(string colorName)
        {
            if (string.IsNullOrEmpty(colorName))
            {
                return string.Empty;
            }
            Color col;
            if (colorName.StartsWith(AdCustomColorNamePrefix))
            {
                col = ColorTranslator.FromHtml(colorName);
            }
            else
            {
                // The replace works inside longer names too, so "DarkGrey" is looked up as
                // "DarkGray".
                col = Color.FromName(colorName.Replace(GreyColor, GrayColor));
            }

            return ((col.B << 16) + (col.G << 8) + col.R).ToString();
        }

        /// <summary>
        /// Swaps the "#" of a custom name for "ff", so "#FF8000" becomes "ffFF8000"; all other
        /// names pass through unchanged.
        /// </summary>
        private static string CorrectCustomColorNameToSw(string colorName)
        {
            if (!string.IsNullOrEmpty(colorName) && colorName.StartsWith(AdCustomColorNamePrefix))
            {
                return colorName.Replace(AdCustomColorNamePrefix, SwCustomColorNamePrefix);
            }
            return colorName;
        }

        /// <summary>
        /// Reverses that swap for colours read out of the library, so "ffFF8000" becomes "#FF8000"
        /// again; names that do not start with "ff" are returned as they are.
        /// </summary>
        private static string CorrectCustomColorNameToAd(string colorName)
        {
            if (!string.IsNullOrEmpty(colorName) && colorName.StartsWith(SwCustomColorNamePrefix))
            {
                return AdCustomColorNamePrefix + colorName.Substring(SwCustomColorNamePrefix.Length);
            }
            return colorName;
        }

        /// <summary>
        /// Fills the shared map from every static Color property that reflection finds, public or
        /// not. When two properties share a value, the first one enumerated keeps the entry. Once
        /// the map holds anything, the method returns at once.
        /// </summary>
        private static void FillArgbToColorNameDictionary()
        {
            if (argbToColorNameDictionary.Any())
            {
                return;
            }

            foreach (PropertyInfo pi in typeof(Color).GetProperties(BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic)
                                                     .Where(t => t.PropertyType == typeof(Color))
                                                     .ToArray())
            {
                var color = (Color)pi.GetValue(null);
                int argb = color.ToArgb();

                if (!argbToColorNameDictionary.TryGetValue(argb, out _))
                {
                    argbToColorNameDictionary[argb] = pi.Name;
                }
            }
        }

        /// <summary>
        /// Integer overload with the same byte layout as the string overload, but it matches
        /// through the reflection map. A value with no named match returns Color.Name, which for a
        /// colour built from numbers is eight-digit hex ARGB text, so 33023 gives "ffff8000". Names
        /// come back spelled "Grey", the reverse of the string overload.
        /// </summary>
        public static string SWColorToColorName(int swcolor)
        {
            int curcolor = (swcolor & 0x000000FF);
            // get green
            int curcolorg = (swcolor & 0x0000FF00) >> 8;
            // get blue
            int curcolorb = (swcolor & 0x00FF0000) >> 16;
            Color c = Color.FromArgb(curcolor, curcolorg, curcolorb);

            FillArgbToColorNameDictionary();

            if (!argbToColorNameDictionary.TryGetValue(c.ToArgb(), out string name))
            {
                return c.Name;
            }

            return name.Replace(GrayColor, GreyColor);
        }

        /// <summary>
        /// Reads the mass by scanning the parameter pairs for an exact, case-sensitive key rather
        /// than through the indexer; a missing key or an empty value gives an empty string.
        /// </summary>
        private static string ExtractMassPerUnitLength(IWithParameters withParameters)
        {
            var massPerUnitLengthPair = withParameters.Parameters.FirstOrDefault(kvp => kvp.Item1.Equals(HarnessUtils.MassPerUnitLengthPropertyName));
            if (massPerUnitLengthPair != null && !string.IsNullOrEmpty(massPerUnitLengthPair.Item2))
            {
                return massPerUnitLengthPair.Item2;
            }

            return string.Empty;
        }

        /// <summary>
        /// The constructor loads at once, so a missing library file is created on disk as soon as
        /// an instance is built.
        /// </summary>
        public CablesLibrary(HarnessContext context, IMeasurementUnitselneTra measurementUnitselneTra, IErrorHandlingService errorHandlingService)
        {
            this.context = context;
            this.measurementUnitselneTra = measurementUnitselneTra;
            this.errorHandlingService = errorHandlingService;
            Load();
        }

        /// <summary>
        /// Writes the empty default document only when no file exists; an existing file is left as
        /// it is.
        /// </summary>
        private void CreateEmptyAsNeededBase()
        {
            if (!File.Exists(context.CablesLibraryPath))
            {
                File.WriteAllText(context.CablesLibraryPath, DefaultCablesXML);
            }
        }

        /// <summary>
        /// Each property is stored as its own element carrying a single value attribute, such as an
        /// element named cableName with value set to the cable name; GetPropertyValue reads it back
        /// as the first attribute.
        /// </summary>
        private void AddValueNode(XmlDocument doc, XmlElement parent, string nodename, string nodevalue)
        {
            var xe = doc.CreateElement(nodename);
            xe.SetAttribute("value", nodevalue);
            parent.AppendChild(xe);
        }

        /// <summary>
        /// Rebuilds the entry list from the file. doc.LastChild is the CableLibrary root, since the
        /// declaration comes first. Direct children named cable or wire, in any letter case, become
        /// entries in file order; inside a cable, only elements named exactly core become its
        /// wires.
        /// </summary>
        private void Load()
        {
            using (var sl = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                CreateEmptyAsNeededBase();

                XmlDocument doc = new XmlDocument();
                doc.Load(context.CablesLibraryPath);
                XmlNode xmlNode = doc.LastChild;

                cables = new List<LibraryEntityBase>();

                if (xmlNode.HasChildNodes)
                {
                    foreach (XmlElement child in xmlNode.ChildNodes)
                    {
                        if (String.Equals(child.Name, "cable", StringComparison.CurrentCultureIgnoreCase))
                        {
                            var lc = ExtractCable(child);
                            sl.Trace("Cable loaded: " + lc.ID);
                            // Cores are counted from the core elements actually present; the
                            // NoOfCores value that Save writes is not read back.
                            lc.Wires = new List<LibraryWire>();
                            foreach (XmlElement cablechild in child.ChildNodes)
                            {
                                if (cablechild.Name == "core")
                                {
                                    lc.Wires.Add(ExtractCableWire(cablechild));
                                }
                            }
                            cables.Add(lc);
                        }
                        if (String.Equals(child.Name, "wire", StringComparison.CurrentCultureIgnoreCase))
                        {
                            sl.Trace("Cable loaded: " + child.GetAttribute("ID"));
                            cables.Add(ExtractWire(child));
                        }
                    }
                }
            }
        }

        private LibraryCable ExtractCable(XmlElement xmlElt)
        {
            var result = new LibraryCable
            {
                Name = GetPropertyValue(xmlElt, "cableName"),
                PartNumber = GetPropertyValue(xmlElt, "partNumber"),
                Description = GetPropertyValue(xmlElt, "description"),
                OuterDia = GetPropertyValue(xmlElt, "outerDia"),
            };
            // GetElementsByTagName also searches the cores below this cable; the cable's own
            // SWColor, MinBendRadius and MassPerUnitLength are found first only because Save
            // writes the cable's value elements ahead of its core elements.
            TransfertBaseProperties(xmlElt, result);
            return result;
        }

        /// <summary>
        /// Loose wires use different element names from cores, such as WireName and WireOD,
        /// matching what Save writes for wire elements.
        /// </summary>
        private LibraryWire ExtractWire(XmlElement child)
        {
            var wire = new LibraryWire
            {
                Name = GetPropertyValue(child, "WireName"),
                PartNumber = GetPropertyValue(child, "PartNumber"),
                Description = GetPropertyValue(child, "Description"),
                OuterDia = GetPropertyValue(child, "WireOD"),
                Size = GetPropertyValue(child, "Size"),
                Seal = GetPropertyValue(child, "Seal")
            };
            TransfertBaseProperties(child, wire);
            return wire;
        }

        /// <summary>
        /// Cores store no part number or description in the file, so those properties are left at
        /// their defaults here.
        /// </summary>
        private LibraryWire ExtractCableWire(XmlElement cablechild)
        {
            var wire = new LibraryWire
            {
                Name = GetPropertyValue(cablechild, "coreName"),
                OuterDia = GetPropertyValue(cablechild, "conductorOD"),
                Size = GetPropertyValue(cablechild, "conductorSize"),
                Seal = GetPropertyValue(cablechild, "Seal")
            };
            TransfertBaseProperties(cablechild, wire);
            return wire;
        }

        /// <summary>
        /// Reads the values shared by cables, loose wires and cores; each element that is missing
        /// gives an empty string.
        /// </summary>
        private void TransfertBaseProperties(XmlElement from, LibraryEntityBase into)
        {
            into.ID = GetPropertyValue(from, "ID");
            into.Color = GetPropertyValue(from, "Color");
            into.SWColor = GetPropertyValue(from, "SWColor");
            into.MinBendRadius = GetPropertyValue(from, "MinBendRadius");
            into.MassPerUnitLength = GetPropertyValue(from, "MassPerUnitLength");
        }

        /// <summary>
        /// Returns the first attribute of the first descendant element with this exact,
        /// case-sensitive tag name, or an empty string when there is none.
        /// </summary>
        private string GetPropertyValue(XmlElement from, string propertyName)
        {
            var nodes = from.GetElementsByTagName(propertyName);
            if (nodes.Count != 0)
            {
                return nodes[0].Attributes[0].Value;
            }
            return string.Empty;
        }

        /// <summary>
        /// Rewrites the whole file: the old file is deleted, the empty default is recreated and
        /// reloaded, and each entry is appended under the root before saving. IDs are renumbered by
        /// position, with one counter shared by cables and wires, while core IDs restart at 1 in
        /// each cable. A list holding a two-core cable and then a wire gives cable 1 with cores 1
        /// and 2, followed by wire 2.
        /// </summary>
        public void Save()
        {
            using (var sl = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                File.Delete(context.CablesLibraryPath);
                CreateEmptyAsNeededBase();
                XmlDocument doc = new XmlDocument();
                doc.Load(context.CablesLibraryPath);
                XmlNode xmlNode = doc.LastChild;

                var i = 1;
                foreach (var lc in cables)
                {

                    if (lc is LibraryCable)
                    {
                        var cable = lc as LibraryCable;
                        var eCable = doc.CreateElement("cable");
                        eCable.SetAttribute("ID", i.ToString());

                        AddValueNode(doc, eCable, "cableName", cable.Name);
                        AddValueNode(doc, eCable, "partNumber", cable.PartNumber);
                        AddValueNode(doc, eCable, "description", cable.Description);
                        AddValueNode(doc, eCable, "outerDia", cable.OuterDia);
                        AddValueNode(doc, eCable, "Color", cable.Color);
                        AddValueNode(doc, eCable, "SWColor", cable.SWColor);
                        AddValueNode(doc, eCable, "MinBendRadius", cable.MinBendRadius);
                        AddValueNode(doc, eCable, "MassPerUnitLength", cable.MassPerUnitLength);
                        AddValueNode(doc, eCable, "NoOfCores", cable.Wires.Count.ToString());

                        var j = 1;
                        foreach (var w in cable.Wires)
                        {
                            var eWire = doc.CreateElement("core");
                            eWire.SetAttribute("ID", j.ToString());
                            AddValueNode(doc, eWire, "coreName", w.Name);
                            AddValueNode(doc, eWire, "conductorSize", w.Size);
                            AddValueNode(doc, eWire, "conductorOD", w.OuterDia);
                            AddValueNode(doc, eWire, "color", w.Color);
                            AddValueNode(doc, eWire, "SWColor", w.SWColor);
                            AddValueNode(doc, eWire, "MinBendRadius", w.MinBendRadius);
                            AddValueNode(doc, eWire, "Seal", w.Seal);
                            AddValueNode(doc, eWire, "MassPerUnitLength", w.MassPerUnitLength);

                            eCable.AppendChild(eWire);
                            j++;
                        }

                        xmlNode.AppendChild(eCable);
                        i++;
                    }

                    if (lc is LibraryWire)
                    {
                        var wire = lc as LibraryWire;
                        var eWire = doc.CreateElement("wire");
                        eWire.SetAttribute("ID", i.ToString());

                        AddValueNode(doc, eWire, "WireName", wire.Name);
                        AddValueNode(doc, eWire, "PartNumber", wire.PartNumber);
                        AddValueNode(doc, eWire, "Description", wire.Description);
                        AddValueNode(doc, eWire, "WireOD", wire.OuterDia);
                        AddValueNode(doc, eWire, "Color", wire.Color);
                        AddValueNode(doc, eWire, "SWColor", wire.SWColor);
                        AddValueNode(doc, eWire, "Size", wire.Size);
                        AddValueNode(doc, eWire, "MinBendRadius", wire.MinBendRadius);
                        AddValueNode(doc, eWire, "Seal", wire.Seal);
                        AddValueNode(doc, eWire, "MassPerUnitLength", wire.MassPerUnitLength);

                        xmlNode.AppendChild(eWire);
                        i++;
                    }
                }

                doc.Save(context.CablesLibraryPath);
            }
        }
        /// <summary>
        /// Builds a contract wire from a routing wire. Ends, pins and both lengths come from the
        /// routing wire, with the cutting length converted by SwUnitConverter. Colour, description,
        /// thickness, bend radius and mass come from the loose library wire with the same name,
        /// while gauge and part number come from the routing wire's own properties. Without a
        /// matching loose wire, a warning is logged and null is returned.
        /// </summary>
        public Melnotro.Designer.Mechatronic.Contracts.Harness.Wire GetWire(IWire wire)
        {
            var swirprop = wire.GetWireProperty();
            var w = new Melnotro.Designer.Mechatronic.Contracts.Harness.Wire
            {
                Designator = swirprop.Name,
                DesignatorFrom = wire.FromComponentReference,
                DesignatorTo = wire.ToComponentReference,
                PinFrom = wire.FromPinReference,
                PinTo = wire.ToPinReference,
                Length = SwUnitConverter.SwToPcbLong(wire.GetCuttingLength()),
                CalculatedLength = SwUnitConverter.SwToPcbLong(wire.GetCuttingLength()),
            };
            var libwire = this.FindWire(w);
            if (libwire == null)
            {
                this.errorHandlingService.Logger.Warn("Cannot find wire '" + w.Designator + "'");
                return null;
            }
            // Custom colours in the library carry the "ff" prefix and are turned back into "#"
            // form; the result goes both into Color and into the Color parameter.
            w.Color = CorrectCustomColorNameToAd(libwire.Color);
            w.Parameters[CablesLibrary.ColorPropertyName] = w.Color;
            w.Parameters[CablesLibrary.DescriptionPropertyName] = libwire.Description;
            TransferLengthsAndWeights(libwire, w);
            w.Parameters[CablesLibrary.GaugePropertyName] = swirprop.Size;
            w.Parameters[HarnessUtils.PartNumberPropertyName] = swirprop.PartNumber;
            return w;
        }
        /// <summary>
        /// Same as GetWire, except that the entry is looked up only among the cores of the given
        /// cable, so the same core name can appear in several cables. When the stored colour name
        /// is empty, the name is rebuilt from the SW colour number.
        /// </summary>
        public Melnotro.Designer.Mechatronic.Contracts.Harness.Wire GetCableWire(LibraryCable libcable, IWire wire)
        {
            var swirprop = wire.GetWireProperty();
            var w = new Melnotro.Designer.Mechatronic.Contracts.Harness.Wire
            {
                Designator = swirprop.Name,
                DesignatorFrom = wire.FromComponentReference,
                DesignatorTo = wire.ToComponentReference,
                PinFrom = wire.FromPinReference,
                PinTo = wire.ToPinReference,
                Length = SwUnitConverter.SwToPcbLong(wire.GetCuttingLength()),
                CalculatedLength = SwUnitConverter.SwToPcbLong(wire.GetCuttingLength()),
            };
            // Exact, case-sensitive match against the core names stored under this cable.
            var libwire = libcable.Wires.FirstOrDefault(wi => wi.Name == swirprop.Name);

            if (libwire == null)
            {
                this.errorHandlingService.Logger.Warn("Cannot find cable wire '" + w.Designator + "'");
                return null;
            }
            w.Color = CorrectCustomColorNameToAd(libwire.Color);
            if (string.IsNullOrEmpty(w.Color))
            {
                // For example, an SWColor of "255" gives "Red" here.
                w.Color = SWColorToColorName(libwire.SWColor);
            }
            w.Parameters[CablesLibrary.ColorPropertyName] = w.Color;
            w.Parameters[CablesLibrary.DescriptionPropertyName] = libwire.Description;
            TransferLengthsAndWeights(libwire, w);
            w.Parameters[CablesLibrary.GaugePropertyName] = swirprop.Size;
            w.Parameters[HarnessUtils.PartNumberPropertyName] = swirprop.PartNumber;
            return w;
        }
        /// <summary>
        /// Builds a contract cable from a routing cable and its library entry, starting as a single
        /// cable. It returns null with a warning when the cable's name is not in the library. A
        /// core with no match is dropped with a warning, and the rest of the cable is still built.
        /// </summary>
        public Melnotro.Designer.Mechatronic.Contracts.Harness.Cable GetCable(ICable cable, List<string> connected)
        {
            var swcblprop = cable.GetCableProperty();
            var cl = cable.GetCuttingLength();
            var c = new Melnotro.Designer.Mechatronic.Contracts.Harness.Cable
            {
                Designator = swcblprop.Name,
                Type = CableType.SingleCable,
                Length = SwUnitConverter.SwToPcbLong(cable.GetCuttingLength()),
                CalculatedLength = SwUnitConverter.SwToPcbLong(cable.GetCuttingLength()),
            };
            var libcable = this.FindCable(c);
            if (libcable == null)
            {
                this.errorHandlingService.Logger.Warn("Cannot find cable '" + c.Designator + "'");
                return null;
            }
            c.Parameters[DescriptionPropertyName] = libcable.Description;
            // The description goes both into Comment and into the description parameter; for a
            // twisted pair the comment is cleared below, but the parameter keeps the twist text.
            c.Comment = libcable.Description;
            TransferLengthsAndWeights(libcable, c);
            c.Parameters[HarnessUtils.PartNumberPropertyName] = libcable.PartNumber;
            c.Parameters[ColorPropertyName] = CorrectCustomColorNameToAd(libcable.Color);
            // Each core is resolved against this cable's own entry, not through FindCableWire, so
            // a core of the same name in another cable is never used.
            foreach (var swwire in cable.GetCores())
            {
                var w = this.GetCableWire(libcable, swwire);
                if (w != null)
                {
                    c.Wires.Add(w);
                }
            }
            // The connected list is passed on only when at least one core was resolved.
            if (c.Wires.Any())
            {
                c.AssignDesignatorFromToByWires(connected);
            }
            // This decodes the twist value that SetProperties stored in the description. Only the
            // returned cable's comment is cleared; the shared library entry keeps the twist text.
            if (libcable.Description.StartsWith(TwistPerLengthDescriptionConstant))
            {
                var twistPerLength = libcable.Description.Replace(TwistPerLengthDescriptionConstant, "");
                if (!String.IsNullOrEmpty(twistPerLength))
                {
                    c.Type = CableType.TwistedPair;
                    c.Parameters[HarnessUtils.TwistPerLengthPropertyName] = twistPerLength;
                    c.Comment = "";
                }
            }

            return c;
        }

        /// <summary>
        /// Searches only top-level entries, never cores, and takes the first entry with that name;
        /// if that entry is a cable, the cast gives null even when a wire with the same name comes
        /// later.
        /// </summary>
        public LibraryWire FindWire(Melnotro.Designer.Mechatronic.Contracts.Harness.Wire wire)
        {
            return this.FindWire(wire.Designator);
        }
        public LibraryWire FindWire(string wireName)
        {
            return this.cables.FirstOrDefault(c => c.Name == wireName) as LibraryWire;
        }
        public LibraryCable FindCable(Melnotro.Designer.Mechatronic.Contracts.Harness.Cable cable)
        {
            return this.FindCable(cable.Designator);
        }
        /// <summary>
        /// Takes the first top-level entry with that name; if it is a loose wire, the cast gives
        /// null.
        /// </summary>
        public LibraryCable FindCable(string cableName)
        {
            return this.cables.FirstOrDefault(c => c.Name == cableName) as LibraryCable;
        }
        public LibraryWire FindCableWire(Melnotro.Designer.Mechatronic.Contracts.Harness.Wire wire)
        {
            return this.FindCableWire(wire.Designator);
        }
        /// <summary>
        /// Searches cores cable by cable in list order and returns the first core with that name,
        /// or null.
        /// </summary>
        public LibraryWire FindCableWire(string wireName)
        {
            foreach (var lc in this.cables.OfType<LibraryCable>())
            {
                var lw = lc.Wires.FirstOrDefault(c => c.Name == wireName);
                if (lw != null)
                {
                    return lw;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds a library cable built from the contract cable when none with that name exists. An
        /// existing cable is overwritten only when updateasneeded is true; otherwise the call
        /// leaves it untouched. Changes stay in memory until Save.
        /// </summary>
        public void Add(Melnotro.Designer.Mechatronic.Contracts.Harness.Cable cable, bool updateasneeded = false)
        {
            using (var sl = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {

                var libcable = this.FindCable(cable);
                if (libcable == null)
                {
                    libcable = new LibraryCable();
                    this.SetProperties(libcable, cable);
                    cables.Add(libcable);
                }
                else
                {
                    if (updateasneeded)
                    {
                        this.SetProperties(libcable, cable);
                    }
                }
            }
        }
        /// <summary>
        /// The name check uses FindWire, so a core with the same name in some cable does not stop a
        /// new loose wire from being added.
        /// </summary>
        public void Add(Melnotro.Designer.Mechatronic.Contracts.Harness.Wire wire, bool updateasneeded = false)
        {
            using (var sl = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                var libwire = this.FindWire(wire);
                if (libwire == null)
                {
                    libwire = new LibraryWire();
                    this.SetProperties(libwire, wire);
                    cables.Add(libwire);
                }
                else
                {
                    if (updateasneeded)
                    {
                        this.SetProperties(libwire, wire);
                    }
                }
            }
        }
        /// <summary>
        /// Removes the first top-level cable with that name, and returns false when there is none.
        /// </summary>
        public bool RemoveCable(Melnotro.Designer.Mechatronic.Contracts.Harness.Cable cable)
        {
            using (var sl = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                var libcable = this.FindCable(cable);
                if (libcable == null)
                {
                    return false;
                }
                return this.cables.Remove(libcable);
            }
        }
        /// <summary>
        /// A loose wire with that name is removed if one exists. Only otherwise are the cores
        /// searched, and the first matching core of the first cable that has one is removed.
        /// Returns false when neither holds the name.
        /// </summary>
        public bool RemoveWire(Melnotro.Designer.Mechatronic.Contracts.Harness.Wire wire)
        {
            using (var sl = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                var libwire = this.FindWire(wire);

                if (libwire != null)
                {
                    return this.cables.Remove(libwire);
                }
                else
                {
                    foreach (var lc in this.cables.OfType<LibraryCable>())
                    {
                        libwire = lc.Wires.FirstOrDefault(c => c.Name == wire.Designator);
                        if (libwire != null)
                        {
                            return lc.Wires.Remove(libwire);
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Copies library values into the link's parameters, mapping OuterDia to the thickness
        /// parameter; this is the reverse of the mapping SetProperties uses when adding to the
        /// library.
        /// </summary>
        private void TransferLengthsAndWeights(LibraryEntityBase from, Melnotro.Designer.Mechatronic.Contracts.Harness.HarnessLink into)
        {
            into.Parameters[HarnessUtils.ThicknessPropertyName] = from.OuterDia;
            into.Parameters[HarnessUtils.MinBendRadiusPropertyName] = from.MinBendRadius;
            into.Parameters[HarnessUtils.MassPerUnitLengthPropertyName] = from.MassPerUnitLength;
        }
    }
}
