/*
 * Gathers the contents of a rigid-flex board assembly so that later steps can tell a
 * first-generation multi-region board from a 2.0 board. Initialize must run before the collection
 * properties and SwBoardAssemblyRF20 are read. It classifies the outline part, collects component
 * assemblies, region parts and rigid and flex assemblies from the board assembly, and builds
 * SwBoardAssemblyRF20 only for a 2.0 board. The split-line collections start empty and are
 * publicly writable, so callers fill them. ForceAssembliesRebuild rebuilds the component assembly
 * models.
 */
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using SolidWorks.Interop.sldworks;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    public class SwMultiRegionBoardContext
    {
        public Dictionary<Tuple<SplitLine, string>, PersistentSet<Vertex>> SplitLineVertices { get; } =
            new Dictionary<Tuple<SplitLine, string>, PersistentSet<Vertex>>();

        public Dictionary<SplitLine, Tuple<double[], double[]>> SnappedSplitLines { get; set; } =
            new Dictionary<SplitLine, Tuple<double[], double[]>>();

        public HashSet<SplitLine> FailedSplitLines { get; set; } = new HashSet<SplitLine>();

        public SwMultiRegionBoardContext(SwBoardContext boardContext)
        {
            BoardContext = boardContext;
        }

        public SwBoardAssemblyRF20 SwBoardAssemblyRF20 { get; private set; }

        public SwBoardContext BoardContext { get; }

        public bool IsRF10Board { get; private set; }
        public bool IsRF20Board { get; private set; }

        public Dictionary<string, Component2> ComponentAssemblies { get; private set; }

        public Dictionary<string, Component2> RegionParts20 { get; private set; }
        public Dictionary<string, Component2> RigidAssemblies20 { get; private set; }
        /// <summary>
        /// Region parts are split into rigid and flex by whether a region's key also names a rigid
        /// assembly. Both lists are null until Initialize sets RegionParts20.
        /// </summary>
        public List<Component2> RigidRegionParts20 => RegionParts20?
            .Where(p => RigidAssemblies20.ContainsKey(p.Key))
            .Select(x => x.Value)
            .ToList();
        public List<Component2> FlexRegionParts20 => RegionParts20?
            .Where(p => !RigidAssemblies20.ContainsKey(p.Key))
            .Select(x => x.Value)
            .ToList();

        public void Initialize(IEnumerable<BoardRegion> regions = null)
        {
            var isRF20 = false;
            var branch = BoardContext.BoardOutlinePart;
            var assembly = BoardContext.Assembly;
            // Only the outline part is checked for the first-generation layout; with no outline
            // part the board is never RF10.
            IsRF10Board = branch != null && 
                          RigidFlexHelper.IsMultiRegionBoard(null, (ModelDoc2)branch);
            // Each collection falls back to an empty dictionary when there is no assembly, so
            // nothing read after Initialize is null.
            ComponentAssemblies = assembly != null
                ? Design.RigidFlex.ComponentAssemblies.CollectComponentAssemblies(assembly)
                : new Dictionary<string, Component2>();

            RegionParts20 = assembly != null
                ? Design.RigidFlex.ComponentAssemblies.CollectRegionsPartsRF20(assembly, out isRF20)
                : new Dictionary<string, Component2>();

            RigidAssemblies20  = assembly != null 
                ? Design.RigidFlex.ComponentAssemblies.CollectRigidAssembliesRF20(assembly)
                : new Dictionary<string, Component2>();

            IsRF20Board = isRF20;

            var rigidFlexAssemblies = assembly != null
                ? Design.RigidFlex.ComponentAssemblies.CollectFlexAssembliesRF20(assembly)
                : new Dictionary<string, Component2>();

            // Rigid assemblies are merged into the flex set to give one lookup over all region
            // assemblies; Add throws if a key appears in both.
            RigidAssemblies20.ToList().ForEach(x => rigidFlexAssemblies.Add(x.Key, x.Value));

            if (IsRF20Board)
                SwBoardAssemblyRF20 = new SwBoardAssemblyRF20(ComponentAssemblies, rigidFlexAssemblies, RegionParts20, RigidAssemblies20, regions);
        }

        public bool ForceAssembliesRebuild()
        {
            // Assemblies are collected fresh instead of reading ComponentAssemblies, so this works
            // even before Initialize.
            var dictionary = BoardContext.Assembly != null
                ? Design.RigidFlex.ComponentAssemblies.CollectComponentAssemblies(BoardContext.Assembly)
                : new Dictionary<string, Component2>();

            foreach (var pair in dictionary)
            {
                var part = pair.Value.GetModelDoc2() as IModelDoc2;
                // Components without a loaded model are skipped. The first failed rebuild returns
                // false and leaves the remaining assemblies unrebuilt; passing false for top-only
                // also rebuilds subassemblies.
                if (part != null && !part.ForceRebuild3(false))
                    return false;
            }

            return true;
        }
    }
}
