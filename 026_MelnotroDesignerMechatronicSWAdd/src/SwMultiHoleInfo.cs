/*
 * Holds the hole and cutout records of one multi-hole cut feature in a dictionary keyed by unique
 * key or designator, and stores them as string parameters of a SolidWorks attribute on that
 * feature. Load parses the hole-ID and plated strings into SwHoleInfo records, reads the cavity
 * flag, and builds a lazy grouping by associated component designator. ComponentHoles and
 * IsContainsComponentHoles read that grouping, so Load must run before either is called. Because
 * the grouping is lazy, it reflects later Add and Remove calls. Save writes the records back in
 * the same text formats that ParseHoleIds reads, and UpdateHoleInfo saves right after changing a
 * record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal class SwMultiHoleInfo
    {
        #region Properties

        private const char sAssociatedSeparator = '-';
        private const string sFreeString = "Free";
        private const string sHolesCavityAttribute = "MelnotroMechatronic_IsCavity";
        public IEnumerable<KeyValuePair<string, SwHoleInfo>> HolesInfo
        {
            get { return designators; }
        }
        public bool ReferencedComponentHoles { get; set; }
        private Dictionary<string, SwHoleInfo> designators = new Dictionary<string, SwHoleInfo>();
        private IEnumerable<IGrouping<string, KeyValuePair<string, SwHoleInfo>>> associatedComponentsHoles;

        public bool IsCavity { get; private set; }
        #endregion

        public SwMultiHoleInfo(bool isCavity = false)
        {
            IsCavity = isCavity;
        }

        /// <summary>
        /// Returns the text before the last '-'. For example, "U3-H2" gives "U3" and "A-B-C" gives
        /// "A-B". A designator with no '-' gives null, and so does one whose prefix is "Free", such
        /// as "Free-H1".
        /// </summary>
        public static string AssociatedComponentDesignator(string holeDesignator)
        {
            var lastSeparator = holeDesignator.LastIndexOf(sAssociatedSeparator);
            string associatedDesignator = null;
            if (lastSeparator >= 0)
            {
                associatedDesignator = holeDesignator.Substring(0, lastSeparator);
            }
            return associatedDesignator == SwMultiHoleInfo.sFreeString ? null : associatedDesignator;
        }

        /// <summary>
        /// Keeps the separator in the result: "U3-H2" gives "-H2". With no '-' the result is null.
        /// </summary>
        public static string HoleShortId(string holeDesignator)
        {
            var lastSeparator = holeDesignator.LastIndexOf(sAssociatedSeparator);

            if (lastSeparator >= 0)
                return holeDesignator.Substring(lastSeparator);

            return null;
        }

        /// <summary>
        /// Only the plating flag is copied, and only when a record is stored under the hole's
        /// UniqueID. When it is, every record in this object is written back to the feature.
        /// </summary>
        public void UpdateHoleInfo(BoardHole hole, Feature feature, ModelDoc2 modelDoc)
        {
            if (!string.IsNullOrEmpty(hole.UniqueID))
            {
                SwHoleInfo holeInfo;
                if (designators.TryGetValue(hole.UniqueID, out holeInfo))
                {
                    holeInfo.IsPlated = hole.IsPlated ? 1 : 0;
                    Save(feature, modelDoc);
                }
            }
        }

        public void Load(SolidWorks.Interop.sldworks.Attribute attribute)
        {
            var holeIds = attribute.GetParameter("MelnotroMechatronic_HoleIDs")?.GetStringValue();
            var holesPlated = attribute.GetParameter("MelnotroMechatronic_PlatedHoles")?.GetStringValue();
            if (!string.IsNullOrEmpty(holeIds))
            {
                ParseHoleIds(holeIds, holesPlated);
            }

            var tmp = attribute.GetParameter(sHolesCavityAttribute)?.GetStringValue();
            // A missing cavity parameter means false. Text that is not a boolean makes
            // Boolean.Parse throw.
            this.IsCavity = tmp != null && Boolean.Parse(tmp);

            // Holes whose ActualDesignator has no '-' or starts with "Free" all fall under the
            // null key.
            this.associatedComponentsHoles = this.designators.GroupBy(p => SwMultiHoleInfo.AssociatedComponentDesignator(p.Value.ActualDesignator));
        }
        

        public void Save(Feature feature, ModelDoc2 outlinePart = null)
        {
            // Picks an attribute on the feature whose definition is not the multi-region cutout
            // definition. If none is found and an outline part is given, a new attribute is
            // created for all configurations. Its name is the feature name with a suffix chosen by
            // ReferencedComponentHoles.
            SolidWorks.Interop.sldworks.Attribute attr = SwDocFeatures.GetSpecificAttribute(feature, (a) => a.GetDefinition() != SwHostingService.RegisteredAttributes.MultiRegionBoardCutoutSketchFeatureAttributeDef.UnsafeObject);
            if (attr == null && outlinePart != null)
            {
                var attrName = feature.Name + (ReferencedComponentHoles ? "ComponentHolesAttribute" : "CutAndHolesAttribute");
                attr = SwHostingService.RegisteredAttributes.HoleExtrudedCutFeatureAttributeDef.UnsafeObject.CreateInstance5(outlinePart, feature, attrName, 0, (int)swInConfigurationOpts_e.swAllConfiguration);
            }
            // Writes one comma-terminated entry per record: the Id, the numeric HoleType, the
            // FullDesignator, and then the separator and associated designator if one is set. For
            // example, Id 4, type 2 and designator H1 with no associated component give "4 2 H1,".
            var sHoleIds = string.Concat(designators.Select(pair => $"{pair.Value.Id} {(int)pair.Value.HoleType} {(pair.Value.FullDesignator)}{ (string.IsNullOrEmpty(pair.Value.AssociatedComponentDesignator) ? string.Empty : DesignConstants.AssociatedDesignatorSeparator + pair.Value.AssociatedComponentDesignator)},"));
            var holeIdsParam = attr.GetParameter("MelnotroMechatronic_HoleIDs");
            if (holeIdsParam != null)
            {
                holeIdsParam.SetStringValue(sHoleIds);
            }
            // Writes one "flag key," entry per record, using UniqueKey or else ActualDesignator as
            // the key, e.g. "1 H1,". ParseHoleIds matches these keys against the dictionary keys.
            var sHolesPlated = string.Concat(designators.Select(p => $"{p.Value.IsPlated} {(string.IsNullOrEmpty(p.Value.UniqueKey) ? p.Value.ActualDesignator : p.Value.UniqueKey)},"));
            var platedHoleIdsParam = attr.GetParameter("MelnotroMechatronic_PlatedHoles");
            if (platedHoleIdsParam != null)
            {
                platedHoleIdsParam.SetStringValue(sHolesPlated);
            }

            var cavityParam = attr.GetParameter(sHolesCavityAttribute);
            if (cavityParam != null)
            {
                cavityParam.SetStringValue(IsCavity.ToString());
            }

        }
       

        
        /// <summary>
        /// A non-empty uniqueID that is present as a key wins. Otherwise the designator key is
        /// used, and the result is null if neither key exists.
        /// </summary>
        public SwHoleInfo GetInfo(string designator, string uniqueID = null)
        {
            SwHoleInfo holeInfo = null;
            designators.TryGetValue(designator, out holeInfo);
            if (string.IsNullOrEmpty(uniqueID) || !designators.TryGetValue(uniqueID, out holeInfo))
            {
                designators.TryGetValue(designator, out holeInfo);
            }
            return holeInfo;
        }
        /// <summary>
        /// Linear scan over all records, matching the sketch entity Id.
        /// </summary>
        public bool IsContainsEntityId(int id)
        {
            return designators.Values.FirstOrDefault(v => v.Id == id) != null;
        }
        public bool IsContains(string designator)
        {
            return designators.ContainsKey(designator);
        }
        public void Clear()
        {
            designators.Clear();
        }

        public void Remove(string designator)
        {
            if (designators.ContainsKey(designator))
                designators.Remove(designator);
        }

        public void Remove(BoardCutAbstruct boardObjectUnique)
        {
            // A hole is removed by its UniqueKey and then by its Designator. Any other cut is
            // removed by its Designator only.
            var h = boardObjectUnique as BoardHole;
            if (h != null)
            {
                Remove(h.UniqueKey);
            }

            Remove(boardObjectUnique.Designator);
        }

        public void RemoveAll()
        {
            designators.Clear();
        }

        public void Add(string designator, SwHoleInfo holeInfo)
        {
            // On a duplicate key the existing record is kept and only a warning is logged. A
            // record whose designator is already a key is still added under the new key, with a
            // warning.
            if (!designators.ContainsKey(designator))
            {
                if (holeInfo.Designator != null && designator != holeInfo.Designator && designators.ContainsKey(holeInfo.Designator))
                    MechatronicAddin.ErrorHandlingService.LogWarning($"The hole with existing designator: '{holeInfo.Designator}' is added under another id: '{designator}' into SwMultiHoleInfo");
                designators.Add(designator, holeInfo);
            }
            else
            {
                MechatronicAddin.ErrorHandlingService.LogWarning($"The key {designator} is existing in SwMultiHoleInfo");
            }
        }

        public void Add(IEnumerable<BoardHole> boardHoles)
        {
            foreach (var hole in boardHoles)
            {
                // Holes are keyed by UniqueKey. Cutouts, below, are keyed by Designator and stored
                // as unplated component-associated laser cutouts.
                Add(hole.UniqueKey, new SwHoleInfo { Designator = hole.Designator, Id = hole.MultiHoleSketchId, HoleType = hole.HoleType, IsPlated = hole.IsPlated ? 1 : 0, OriginalDesignator = hole.OriginalDesignator, UniqueID = hole.UniqueID });
            }
        }

        public void Add(IEnumerable<BoardCutout> boardCutouts)
        {
            foreach (var hole in boardCutouts)
            {
                Add(hole.Designator, new SwHoleInfo { Designator = hole.Designator, AssociatedComponentDesignator = hole.AssociatedComponentDesignator, Id = hole.MultiHoleSketchId, HoleType = HoleType.LaserCutoutComponentAssociated, IsPlated = 0 });
            }
        }

        public IEnumerable<SwHoleInfo> ComponentHoles(string componentDesignator)
        {
            var group = this.associatedComponentsHoles.FirstOrDefault(g => g.Key == componentDesignator);
            // Returns null, not an empty sequence, when no hole is associated with the component.
            return group?.Select(p => p.Value);
        }

        public bool IsContainsComponentHoles(string componentDesignator)
        {
            var group = this.associatedComponentsHoles.FirstOrDefault(g => g.Key == componentDesignator);
            return group != null;
        }
        private void ParseHoleIds(string holeIds, string holesPlated)
        {
            var allIds = holeIds.Split(',');
            foreach (var holePair in allIds)
            {
                if (string.IsNullOrEmpty(holePair))
                    continue;
                var p1 = holePair.IndexOf(' ');
                int id;

                // p1 < 1 rejects an entry that starts with a space or has none. An entry whose id
                // is not an integer is skipped.
                if (p1 < 1 || !int.TryParse(holePair.Substring(0, p1), out id))
                    continue;

                var p2 = holePair.IndexOf(' ', p1 + 1);
                int holeType;
                // Needs a second space after the first. Any found position is greater than p1, so
                // p2 < 1 only catches a missing space.
                if (p2 < 1 || !int.TryParse(holePair.Substring(p1 + 1, p2 - p1 - 1), out holeType))
                    continue;
                string uniqueId = null;
                var name = holePair.Substring(p2 + 1);
                var associatedComponentDesignator = string.Empty;

                var associatedSeparatorIndex = name.IndexOf(DesignConstants.AssociatedDesignatorSeparator);
                // Only a separator found after index 1 splits off the associated designator. A
                // separator at the start of the name, or at index 1, stays part of the name.
                if (associatedSeparatorIndex > 1)
                {
                    associatedComponentDesignator = name.Substring(associatedSeparatorIndex + DesignConstants.AssociatedDesignatorSeparator.Length);
                    name = name.Remove(associatedSeparatorIndex);
                }
                var originalDesignator = name;

                // "name@orig@uid" sets all three fields. "name@uid" reuses name as the original
                // designator. A name with no '@' leaves uniqueId null, and anything after a third
                // '@' is ignored.
                var split = name.Split('@');
                if (split.Count() > 2)
                {
                    name = split[0];
                    originalDesignator = split[1];
                    uniqueId = split[2];
                }
                else if (split.Count() > 1)
                {
                    uniqueId = split[1];
                    name = split[0];
                    originalDesignator = name;
                }

                // Every parsed hole starts out plated, and the plated string below overrides that.
                // A repeated UniqueKey makes Dictionary.Add throw.
                var item = new SwHoleInfo {Designator = name, Id = id, HoleType = (HoleType)holeType, IsPlated = 1, UniqueID = uniqueId, OriginalDesignator = originalDesignator, AssociatedComponentDesignator = associatedComponentDesignator };
                designators.Add(item.UniqueKey, item);
            }

            // Load calls this only with non-empty hole ids; if the plated parameter is missing,
            // holesPlated is null and every hole stays plated.
            var platedHoles = (holesPlated ?? string.Empty).Split(',');
            foreach (var platedPair in platedHoles)
            {
                if (string.IsNullOrEmpty(platedPair))
                    continue;

                var p1 = platedPair.IndexOf(' ');
                int isPlated;

                if (p1 < 1 || !int.TryParse(platedPair.Substring(0, p1), out isPlated))
                    continue;

                var platedDesignator = platedPair.Substring(p1 + 1);
                // Plated entries whose key matches no record are ignored.
                if (designators.ContainsKey(platedDesignator))
                {
                    designators[platedDesignator].IsPlated = isPlated;
                }
            }
        }
    }
}
