// Stand-in for the SolidWorks application (SldWorks) that hosts the 026 add-in: it keeps documents in memory (path,
// type, custom properties, components), a command manager whose command callbacks it can run by name as the host
// does, a task pane that creates its control by ProgId, user preferences and attribute definitions, and raises the
// host's notifications. No geometry kernel: the modeler keeps the curves and depth it is given as plain records, and
// a part has only the feature tree StandInBoardPart gives it; other feature, sketch and body calls answer "none".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SolidWorks.Interop.sldworks;

namespace SolidWorksHost
{
    public sealed class StandInSolidWorks
    {
        public const int DocPart = 1;
        public const int DocAssembly = 2;
        public const int CommandAccepted = -2;

        private readonly Dictionary<int, object> preferences = new Dictionary<int, object>();
        private readonly Dictionary<string, StandIn> attributeDefs = new Dictionary<string, StandIn>();

        public StandInSolidWorks()
        {
            App = StandIn.Create("SLDWORKS", typeof(SldWorks));
            App.On("RevisionNumber", a => "30.1.0")
                .On("GetBuildNumbers2", a => { a[0] = "2022"; a[1] = "SP01"; a[2] = "d220105.003"; return null; })
                .On("GetExecutablePath", a => "C:\\Program Files\\SOLIDWORKS Corp\\SOLIDWORKS\\SLDWORKS.exe")
                .On("SetAddinCallbackInfo2", a => { AddinCallbacks = a[1]; return true; })
                .On("Frame", a => null)
                .On("GetCommandManager", a => CommandManager.As<ICommandManager>())
                .On("CreateTaskpaneView3", a => CreateTaskpane())
                .On("RunCommand", a => RunCommand((int)a[0], (string)a[1]))
                .On("get_ActiveDoc", a => Active?.Proxy)
                .On("GetDocumentCount", a => Documents.Count)
                .On("GetDocuments", a => Documents.Select(d => d.Proxy).ToArray())
                .On("GetOpenDocumentByName", a => Find((string)a[0])?.Proxy)
                .On("ActivateDoc3", a => Activate(Find((string)a[0]))?.Proxy)
                .On("CloseDoc", a => { Close(Find((string)a[0])); return null; })
                .On("QuitDoc", a => { Close(Documents.FirstOrDefault(d => d.Title == (string)a[0])); return null; })
                .On("DocumentVisible", a => null)
                .On("DefineAttribute", a => AttributeDef((string)a[0]).Proxy)
                .On("GetUserPreferenceToggle", a => Preference((int)a[0], false))
                .On("SetUserPreferenceToggle", a => { preferences[(int)a[0]] = a[1]; return null; })
                .On("GetUserPreferenceIntegerValue", a => Preference((int)a[0], 0))
                .On("SetUserPreferenceIntegerValue", a => { preferences[(int)a[0]] = a[1]; return true; })
                .On("GetUserPreferenceDoubleValue", a => Preference((int)a[0], 0.0))
                .On("SetUserPreferenceDoubleValue", a => { preferences[(int)a[0]] = a[1]; return true; })
                .On("GetUserPreferenceStringValue", a => Preference((int)a[0], ""));
            CommandManager = CreateCommandManager();
            App.On("GetMathUtility", a => StandIn.Create("MathUtility", typeof(MathUtility))
                    .On("CreateTransform", x => StandIn.Create("MathTransform", typeof(MathTransform)).Set("ArrayData", x[0]).Proxy)
                    .On("CreateVector", x => StandIn.Create("MathVector", typeof(MathVector)).Set("ArrayData", x[0]).Proxy).Proxy)
                .On("GetModeler", a => CreateModeler().Proxy);
        }

        /// <summary>The bodies the add-in had the modeler make, in order.</summary>
        public List<StandInBody> Bodies { get; } = new List<StandInBody>();

        /// <summary>
        /// The host's modeler as plain records: a line is its start and end once trimmed, an arc its start and end, a sheet is the curves it
        /// is bounded by on a plane, an extruded body is that sheet with the depth. No solid is computed.
        /// </summary>
        private StandIn CreateModeler()
        {
            return StandIn.Create("Modeler", typeof(Modeler))
                .On("CreateLine", a => StandIn.Create("Line", typeof(Curve))
                    .On("CreateTrimmedCurve2", x => StandIn.Create("TrimmedLine", typeof(Curve)).Set("Ends", x.Cast<double>().ToArray()).Proxy).Proxy)
                .On("CreateArc", a => StandIn.Create("Arc", typeof(Curve)).Set("Ends", ((double[])a[3]).Concat((double[])a[4]).ToArray()).Proxy)
                .On("CreatePlanarSurface2", a => StandIn.Create("PlanarSurface", typeof(Surface))
                    .On("CreateTrimmedSheet4", x => new StandInBody(((double[])a[0])[2], ((object[])x[0]).Select(c => (double[])StandIn.Of(c).Values["Ends"]).ToList()).Body.Proxy).Proxy)
                .On("CreateExtrudedBody", a =>
                {
                    var sheet = (StandInBody)StandIn.Of(a[0]).Tag;
                    var body = new StandInBody(sheet.Z, sheet.Edges) { Depth = (double)a[2] };
                    Bodies.Add(body);
                    return body.Body.Proxy;
                });
        }

        public StandIn App { get; }

        public SldWorks Application => App.As<SldWorks>();

        public StandIn CommandManager { get; }

        /// <summary>The object the add-in registered for its command callbacks.</summary>
        public object AddinCallbacks { get; private set; }

        /// <summary>The add-in's commands: name, callback method and enable method, in the order added.</summary>
        public List<Tuple<string, string, string>> Commands { get; } = new List<Tuple<string, string, string>>();

        /// <summary>The host commands the add-in ran, with the title it gave.</summary>
        public List<Tuple<int, string>> CommandsRun { get; } = new List<Tuple<int, string>>();

        public List<StandInDocument> Documents { get; } = new List<StandInDocument>();

        public StandInDocument Active { get; private set; }

        public Control TaskpaneControl { get; private set; }

        public StandInDocument Find(string pathOrTitle)
        {
            return Documents.FirstOrDefault(d => string.Equals(d.Path, pathOrTitle, StringComparison.OrdinalIgnoreCase) || d.Title == pathOrTitle);
        }

        /// <summary>Opens the document in the host and makes it the active one.</summary>
        public StandInDocument Open(StandInDocument document)
        {
            if (!Documents.Contains(document))
                Documents.Add(document);
            App.Raise("FileOpenPostNotify", document.Path);
            return Activate(document);
        }

        public StandInDocument Activate(StandInDocument document)
        {
            if (document == null)
                return null;
            Active = document;
            App.Raise("ActiveDocChangeNotify");
            return document;
        }

        public void Close(StandInDocument document)
        {
            if (document == null || !Documents.Remove(document))
                return;
            if (Active == document)
                Active = null;
            App.Raise("ActiveDocChangeNotify");
            App.Raise("OnIdleNotify");
        }

        /// <summary>Runs the add-in command as the host does when the user picks it: enable method first, then the callback, by name.</summary>
        public bool RunAddinCommand(string name)
        {
            var command = Commands.First(c => c.Item1 == name);
            var type = AddinCallbacks.GetType();
            var enabled = (int)type.GetMethod(command.Item3).Invoke(AddinCallbacks, null);
            if (enabled == 0)
                return false;
            type.GetMethod(command.Item2).Invoke(AddinCallbacks, null);
            return true;
        }

        /// <summary>The host shuts down: the add-in is told, and its documents go.</summary>
        public void RaiseDestroy()
        {
            App.Raise("DestroyNotify");
        }

        /// <summary>The attribute definition of that name, one per name as the host keeps them.</summary>
        public StandIn AttributeDef(string name)
        {
            if (attributeDefs.TryGetValue(name, out var definition))
                return definition;
            definition = StandIn.Create("AttributeDef " + name, typeof(SolidWorks.Interop.sldworks.AttributeDef))
                .On("AddParameter", x => true).On("Register", x => true);
            // An instance made on a feature becomes a sub-feature of it, as the host shows it in the tree.
            definition.On("CreateInstance5", x =>
            {
                var attribute = CreateAttribute(name, (string)x[2]);
                var owner = StandIn.Of(x[1]);
                if (owner?.Tag is List<StandIn>)
                    StandInBoardPart.AddSubFeature(owner, StandInBoardPart.Feature(this, (string)x[2], "Attribute", null).On("GetSpecificFeature", y => attribute.Proxy));
                return attribute.Proxy;
            });
            attributeDefs[name] = definition;
            return definition;
        }

        /// <summary>An attribute of the named definition whose parameters keep the values set.</summary>
        public StandIn CreateAttribute(string definitionName, string name)
        {
            var parameters = new Dictionary<string, StandIn>();
            Func<object[], object> parameter = x =>
            {
                if (!parameters.TryGetValue((string)x[0], out var p))
                {
                    var values = new Dictionary<string, object>();
                    p = parameters[(string)x[0]] = StandIn.Create("Parameter " + x[0], typeof(Parameter))
                        .On("SetStringValue", y => { values["s"] = y[0]; return true; })
                        .On("GetStringValue", y => values.TryGetValue("s", out var v) ? v : null)
                        .On("SetDoubleValue", y => { values["d"] = y[0]; return true; })
                        .On("GetDoubleValue", y => values.TryGetValue("d", out var v) ? v : 0.0);
                }
                return p.Proxy;
            };
            return StandIn.Create("Attribute " + name, typeof(SolidWorks.Interop.sldworks.Attribute))
                .On("GetName", x => name).On("GetDefinition", x => AttributeDef(definitionName).Proxy)
                .On("GetParameter", parameter).On("IGetParameter", parameter);
        }

        private object Preference(int id, object defaultValue)
        {
            return preferences.TryGetValue(id, out var value) ? value : defaultValue;
        }

        /// <summary>A host command runs at once and is accepted, as if the user finished it.</summary>
        private bool RunCommand(int command, string title)
        {
            CommandsRun.Add(Tuple.Create(command, title));
            App.Raise("CommandCloseNotify", command, CommandAccepted);
            return true;
        }

        private object CreateTaskpane()
        {
            var pane = StandIn.Create("Taskpane", typeof(TaskpaneView));
            pane.On("AddControl", a => TaskpaneControl = CreateControl((string)a[0]))
                .On("DeleteView", a => { TaskpaneControl?.Dispose(); TaskpaneControl = null; return true; });
            return pane.Proxy;
        }

        /// <summary>The control registered under the ProgId, from the assemblies loaded in the host.</summary>
        private static Control CreateControl(string progId)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(SafeTypes)
                .FirstOrDefault(t => t.GetCustomAttributes(typeof(ProgIdAttribute), false).OfType<ProgIdAttribute>().Any(p => p.Value == progId));
            return type == null ? null : (Control)Activator.CreateInstance(type);
        }

        private static IEnumerable<Type> SafeTypes(System.Reflection.Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        private StandIn CreateCommandManager()
        {
            var groups = new Dictionary<int, StandIn>();
            var tabs = new Dictionary<string, StandIn>();
            var manager = StandIn.Create("CommandManager", typeof(ICommandManager));
            manager.On("GetGroupDataFromRegistry", a => { a[1] = null; return false; })
                .On("CreateCommandGroup2", a =>
                {
                    var ids = new List<int>();
                    var group = StandIn.Create("CommandGroup " + a[1], typeof(ICommandGroup));
                    group.On("AddCommandItem2", x =>
                        {
                            Commands.Add(Tuple.Create((string)x[0], (string)x[5], (string)x[6]));
                            ids.Add(1000 + (int)a[0] * 10 + ids.Count);
                            return ids.Count - 1;
                        })
                        .On("get_CommandID", x => ids.ToArray())
                        .On("Activate", x => true);
                    groups[(int)a[0]] = group;
                    return group.Proxy;
                })
                .On("RemoveCommandGroup", a =>
                {
                    Commands.Clear();
                    return groups.Remove((int)a[0]);
                })
                .On("GetCommandTab", a => tabs.TryGetValue(a[0] + "/" + a[1], out var tab) ? tab.Proxy : null)
                .On("AddCommandTab", a =>
                {
                    var tab = StandIn.Create("CommandTab " + a[1], typeof(ICommandTab));
                    tab.On("AddCommandTabBox", x => StandIn.Create("CommandTabBox", typeof(ICommandTabBox)).On("AddCommands", y => true).Proxy);
                    tabs[a[0] + "/" + a[1]] = tab;
                    return tab.Proxy;
                })
                .On("RemoveCommandTab", a =>
                {
                    var key = tabs.FirstOrDefault(t => ReferenceEquals(t.Value.Proxy, a[0])).Key;
                    return key != null && tabs.Remove(key);
                });
            return manager;
        }
    }

    /// <summary>
    /// A document kept by the stand-in host: a part or an assembly with its path, custom properties (the document's
    /// own, as the host keeps them) and, for an assembly, its components. Selection (components, features), edit target
    /// and the suppression of selected features are remembered.
    /// </summary>
    public sealed class StandInDocument
    {
        private readonly StandIn extension;
        private readonly StandIn properties;
        private object selected;
        private readonly List<StandIn> selectedFeatures = new List<StandIn>();
        private object editTarget;

        public StandInDocument(string path, int type)
        {
            Path = path;
            Type = type;
            var kind = type == StandInSolidWorks.DocAssembly ? typeof(AssemblyDoc) : typeof(PartDoc);
            Doc = StandIn.Create(Title, typeof(ModelDoc2), typeof(IModelDoc2), kind);
            properties = CreateProperties();
            var indexer = StandIn.Create("CustomPropertyManagerIndexer", typeof(CustomPropertyManagerIndexer))
                .On("get_Item", a => properties.Proxy);
            extension = StandIn.Create("Extension", typeof(ModelDocExtension))
                .On("get_CustomPropertyManager", a => indexer.Proxy)
                .On("get_Item", a => properties.Proxy)
                .On("SelectByID2", a => Select((string)a[0], (bool)a[5]));
            var configuration = StandIn.Create("Default", typeof(Configuration)).Set("Name", "Default");
            var selectionManager = StandIn.Create("SelectionManager", typeof(SelectionMgr))
                .On("GetSelectedObject6", a => (int)a[0] == 1 ? selected : null)
                .On("GetSelectedObjectCount2", a => (selected == null ? 0 : 1) + selectedFeatures.Count)
                .On("GetSelectedObjectCount", a => (selected == null ? 0 : 1) + selectedFeatures.Count);
            Doc.On("GetPathName", a => Path)
                .On("GetTitle", a => Title)
                .On("GetType", a => Type)
                .On("get_Extension", a => extension.Proxy)
                .On("get_ISelectionManager", a => selectionManager.Proxy)
                .On("get_SelectionManager", a => selectionManager.Proxy)
                .On("GetComponents", a => Components.Select(c => c.Proxy).ToArray())
                .On("GetActiveConfiguration", a => configuration.Proxy)
                .On("ClearSelection2", a => { selected = null; selectedFeatures.Clear(); return null; })
                .On("ClearSelection", a => { selected = null; selectedFeatures.Clear(); return null; })
                .On("EditSuppress2", a => Suppress(true))
                .On("EditUnsuppress2", a => Suppress(false))
                .On("EditPart", a => { editTarget = selected; return null; })
                .On("EditAssembly", a => { editTarget = null; return null; })
                .On("GetEditTargetComponent", a => editTarget)
                .On("Save", a => null)
                .On("Save3", a => true)
                .On("ForceRebuild3", a => true)
                .On("GraphicsRedraw", a => null);
        }

        public StandIn Doc { get; }

        public object Proxy => Doc.Proxy;

        public string Path { get; }

        public string Title => System.IO.Path.GetFileName(Path);

        public int Type { get; }

        /// <summary>The document's own custom properties.</summary>
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();

        public List<StandInComponent> Components { get; } = new List<StandInComponent>();

        /// <summary>The last selection made through SelectByID2, by name.</summary>
        public string SelectedName { get; private set; }

        /// <summary>Adds a component of the model document to this assembly.</summary>
        public StandInComponent AddComponent(StandInDocument model)
        {
            var component = new StandInComponent(this, model, System.IO.Path.GetFileNameWithoutExtension(model.Path) + "-" + (Components.Count + 1));
            Components.Add(component);
            return component;
        }

        /// <summary>Adds a feature of the part to the selection (or makes it the selection); suppression acts on these.</summary>
        public bool SelectFeature(StandIn feature, bool append)
        {
            if (!append)
                selectedFeatures.Clear();
            selectedFeatures.Add(feature);
            return true;
        }

        private bool Suppress(bool suppress)
        {
            selectedFeatures.ForEach(f => f.Values["Suppressed"] = suppress);
            return selectedFeatures.Count > 0;
        }

        private bool Select(string name, bool append)
        {
            var feature = (Doc.Tag as List<StandIn>)?.FirstOrDefault(f => f.Name == name);
            if (feature != null)
                return SelectFeature(feature, append);
            var component = Components.FirstOrDefault(c => c.SelectByIdString == name || c.Name == name);
            SelectedName = name;
            selected = component?.Proxy;
            return component != null;
        }

        private StandIn CreateProperties()
        {
            return StandIn.Create("CustomPropertyManager", typeof(CustomPropertyManager))
                .On("Get", a => Properties.TryGetValue((string)a[0], out var v) ? v : "")
                .On("Set", a => { Properties[a[0].ToString()] = a[1]?.ToString(); return null; })
                .On("Set2", a =>
                {
                    if (!Properties.ContainsKey((string)a[0]))
                        return 1;
                    Properties[(string)a[0]] = (string)a[1];
                    return 0;
                })
                .On("Add2", a =>
                {
                    if (Properties.ContainsKey((string)a[0]))
                        return 0;
                    Properties[(string)a[0]] = (string)a[2];
                    return 1;
                })
                .On("Delete", a => { Properties.Remove(a[0]?.ToString() ?? ""); return null; })
                .On("Delete2", a => Properties.Remove((string)a[0]) ? 0 : 1)
                .On("GetNames", a => Properties.Keys.ToArray())
                .On("get_Count", a => Properties.Count)
                .On("GetAll3", a =>
                {
                    a[0] = Properties.Keys.ToArray();
                    a[1] = Properties.Keys.Select(k => 30).ToArray();
                    a[2] = Properties.Values.Cast<object>().ToArray();
                    a[3] = Properties.Values.Cast<object>().ToArray();
                    a[4] = Properties.Keys.Select(k => 0).ToArray();
                    return Properties.Count;
                });
        }
    }

    /// <summary>A component of a stand-in assembly: an instance of a model document, named and selectable.</summary>
    public sealed class StandInComponent
    {
        public StandInComponent(StandInDocument assembly, StandInDocument model, string name)
        {
            Model = model;
            Name = name;
            SelectByIdString = name + "@" + System.IO.Path.GetFileNameWithoutExtension(assembly.Path);
            Component = StandIn.Create(name, typeof(Component2))
                .On("get_Name2", a => Name)
                .On("GetPathName", a => Model.Path)
                .On("GetModelDoc2", a => Model.Proxy)
                .On("IGetModelDoc", a => Model.Proxy)
                .On("GetSelectByIDString", a => SelectByIdString)
                .On("Select", a => true)
                .On("Select4", a => true)
                .On("get_Transform2", a => StandIn.Create("MathTransform", typeof(MathTransform))
                    .Set("ArrayData", new[] { 1.0, 0, 0, 0, 1, 0, 0, 0, 1, Offset[0], Offset[1], Offset[2], 1, 0, 0, 0 }).Proxy)
                .On("GetSuppression", a => 2)
                .On("GetSuppression2", a => 2)
                .On("IsFixed", a => false);
        }

        public StandIn Component { get; }

        public object Proxy => Component.Proxy;

        public StandInDocument Model { get; }

        public string Name { get; }

        public string SelectByIdString { get; }

        /// <summary>Where the component is placed in the assembly (metres); it is not rotated.</summary>
        public double[] Offset { get; set; } = { 0, 0, 0 };
    }

    /// <summary>A body the stand-in modeler made: its edges (x1, y1, z1, x2, y2, z2), plane height and depth, and the documents it is shown in.</summary>
    public sealed class StandInBody
    {
        public StandInBody(double z, List<double[]> edges)
        {
            Z = z;
            Edges = edges;
            Body = StandIn.Create("Body", typeof(Body2))
                .On("ApplyTransform", a => { Transform = (double[])StandIn.Of(a[0])?.Values["ArrayData"]; return true; })
                .On("Display3", a => { ShownIn.Add(StandIn.Of(a[0])?.Name); return 0; })
                .On("Hide", a => ShownIn.Remove(StandIn.Of(a[0])?.Name));
            Body.Tag = this;
        }

        public StandIn Body { get; }

        public double Z { get; }

        public double Depth { get; set; }

        /// <summary>The array data of the transform last applied to the body (rotation, translation, scale), or null.</summary>
        public double[] Transform { get; private set; }

        public List<double[]> Edges { get; }

        public List<string> ShownIn { get; } = new List<string>();
    }
}
