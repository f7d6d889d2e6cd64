/*
 * Resolves a requested font name and style to an ActionContext font and caches one FontEntry2 per
 * requested name in LoadedFonts. FindFont tries the exact name first, then the static FontAliases
 * table, then a family derived from the name, and last a serif or base family. CreateBaseFont adds
 * the caller's fallback name, then the default font, then any font that loads from the scanned
 * descriptors. Descriptors are read lazily from the configured sources and from an optional custom
 * source fed by SetFallbackPath and SetFallbackData, and the lazy lists and cache inserts are
 * guarded by syncRoot. The Register methods let callers put entries into the cache directly by
 * value or raw data, and RefreshEntries later rebuilds those entries from their data.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.Actions;

  internal class FontFactory2 : FontFactory, IDisposable {

      /// <summary>
      /// Assigned once in the static constructor; FindFont loads it as the final family only when
      /// InFallbackLookup is set on the calling thread.
      /// </summary>
      internal static readonly string BaseFontFamily;
      /// <summary>
      /// Keyed by the name a caller asked for, not by descriptor names; LoadFont and the Register
      /// methods add to it, and SetFontSources and Dispose clear it.
      /// </summary>
      internal readonly IDictionary LoadedFonts = DictionaryFactory.ᜀ();
      private const string SerifFontName = "FreeSerif";
      private const string ThaiFontName = "Garuda";
      private const string MonoFontName = "FreeMono";
      /// <summary>
      /// Because the field is ThreadStatic, each thread has its own flag, and it starts false on
      /// every thread; FindFont reads it to choose between BaseFontFamily and SerifFontName as the
      /// last family to try.
      /// </summary>
      [ThreadStatic]
      internal static bool InFallbackLookup = false;
      /// <summary>
      /// Static field initializers run in textual order, so this constructor runs before
      /// FontAliases is created and before BaseFontFamily is assigned; the instance constructor
      /// must not touch either of them.
      /// </summary>
      private static readonly FontFactory2 instance = new FontFactory2();
      /// <summary>
      /// Second step of FindFont: maps a requested name to another name that is loaded instead;
      /// filled in the static constructor and emptied by Dispose.
      /// </summary>
      private static readonly IDictionary FontAliases = DictionaryFactory.ᜀ();
      private readonly object syncRoot = new object();
      /// <summary>
      /// The setter maps null to empty, so FontForStyle never passes null to FindFont.
      /// </summary>
      private volatile string defaultFont = string.Empty;
      /// <summary>
      /// A private copy of the array given to SetFontSources; LoadSystemFonts scans it.
      /// </summary>
      private CollectorBase[] fontSources;
      /// <summary>
      /// Created by the first SetFallbackPath or SetFallbackData call; while it is null,
      /// LoadCustomFonts returns null and every custom-font pass is skipped.
      /// </summary>
      private ItemCollector2 customSource;
      /// <summary>
      /// Volatile so the unlocked null check in GetSystemFonts sees a list published by another
      /// thread under the lock.
      /// </summary>
      private volatile ArrayList systemFonts;
      private volatile ArrayList customFonts;
      /// <summary>
      /// Holds only names added by the Register methods, each mapped to its LoadedFonts key;
      /// Dispose and RefreshEntries walk its values.
      /// </summary>
      private volatile Dictionary<string, string> fontNames;
      private volatile ActionContext cachedFont;

      static FontFactory2()
        {
            int key = 1;
            BaseFontFamily = PdfNamedAction.DecodeString("", key);
            // Exactly one of the two alias sets is added: the first branch adds its pairs and
            // returns before the second set is reached.
            if (sprἶ.ᜉ())
            {
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
                return;
            }
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            FontAliases.Add(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
        }

      /// <summary>
      /// Leaves fontSources non-null after construction, so GetFontSources can clone it.
      /// </summary>
      private FontFactory2() {
          UseDefaultSources();
      }

      ~FontFactory2() {
          Dispose();
      }

      /// <summary>
      /// Frees, releases, or resets unmanaged resources.
      /// </summary>
      /// <filterpriority>2</filterpriority>
      public void Dispose() {
          // Disposes the entries reached through registered names; the Clear that follows drops
          // every cached entry, including those created by LoadFont.
          foreach (string name in GetFontNames().Values) {
              FontEntry2 entry = (FontEntry2)LoadedFonts[name];
              entry.Dispose();
          }
          LoadedFonts.Clear();
          // FontAliases is static, so after this the alias step of FindFont finds nothing for any
          // caller of Instance.
          FontAliases.Clear();
          fontSources = null;
          systemFonts = null;
          fontNames = null;
          cachedFont = null;
          customFonts = null;
      }


      private ArrayList GetSystemFonts() {
          // Double-checked locking: the unlocked check avoids the lock once the list exists, and
          // the second check under the lock keeps two racing threads from scanning twice.
          if (systemFonts == null) {
              lock (syncRoot) {
                  if (systemFonts == null) {
                      systemFonts = LoadSystemFonts();
                  }
              }
          }
          return systemFonts;
      }

      private ArrayList GetCustomFonts() {
          if (customFonts == null) {
              lock (syncRoot) {
                  // LoadCustomFonts returns null while there is no custom source, so in that case
                  // this lock is taken again on every call.
                  if (customFonts == null) {
                      customFonts = this.LoadCustomFonts();
                  }
              }
          }
          return customFonts;
      }

      internal Dictionary<string, string> GetFontNames() {
          if (fontNames == null) {
              lock (syncRoot) {
                  if (fontNames == null) {
                      // Starts empty; only RegisterFontValue, RegisterAlias and RegisterFontData
                      // add names.
                      fontNames = new Dictionary<string, string>();
                  }
              }
          }
          return fontNames;
      }
      
      public string DefaultFont {
          get {
              return defaultFont;
          }
          set {
              defaultFont = (value != null ? value : string.Empty);
          }
      }

      public static FontFactory2 Instance {
          get {
              return instance;
          }
      }

      public void SetFontSources(CollectorBase[] sources) {
          if (sources == null) {
              throw new ArgumentNullException("Font catalog can not be null");
          }
          lock (syncRoot) {

              // Clone is a shallow copy, so later changes to the caller's array do not change the
              // sources used here, but the source objects themselves are shared.
              fontSources = (CollectorBase[])sources.Clone();
              // Forces the next lookup to rescan the new sources; customFonts is left as it is.
              systemFonts = null;

              foreach (object key in LoadedFonts.Keys) {
                  FontEntry2 entry = (FontEntry2)LoadedFonts[key];
                  entry.jhx = null;
              }
              LoadedFonts.Clear();
              // Registered names are forgotten as well, so RefreshEntries and Dispose no longer
              // see the entries cleared above.
              GetFontNames().Clear();
          }
      }

      public CollectorBase[] GetFontSources() {
          lock (syncRoot) {
              CollectorBase[] sources = (CollectorBase[])fontSources.Clone();
              return sources;
          }
      }

      public void UseDefaultSources() {
          // Goes through SetFontSources, so it also clears the cache and the registered names.
          SetFontSources(new CollectorBase[] { new sprὃ() });
      }

      /// <summary>
      /// It is used for the TTF font creating.
      /// </summary>
      /// <returns>Returns a ttf font.</returns>
      public override ActionContext CreateBaseFont(string name, FontStyle style, string fallbackName) {
          // FindFont already ends by trying a serif or base family, so the later steps run only
          // when that attempt also fails.
          ActionContext font = FindFont(name, style);
          // The fallback name is tried only when sprḬ.ᜋ accepts it.
          if (font == null && sprḬ.ᜋ(fallbackName)) {
              font = FindFont(fallbackName, style);
          }
          if (font == null) {
              font = this.FontForStyle(style);
          }
          if (font == null) {
              font = FindFallbackFont();
          }
          if (font == null) {
              // Reached only when every step has returned null, including a scan of every system
              // and custom descriptor.
              throw new InvalidOperationException("The FreeSerif ttf font file has been not found.");
          }
          return font;
      }

      public ActionContext FindFont(string name, FontStyle style) {
          string family = null;
          int index = 0;
          // Each LoadFont call caches what it builds under the name it was given, so an alias or
          // derived family becomes its own cache entry.
          ActionContext font = this.LoadFont(name, style);
          if (font != null) {
              return font;
          }
          if (FontAliases.Contains(name)) {
              font = LoadFont((string)FontAliases[name], style);
          }
          if (font != null) {
              return font;
          }
          // Example: "Courier" maps to FreeMono. For "Times New Roman" with no entry and no alias,
          // the default branch finds the last space at index 9 and tries "Times New"; if that
          // fails too, FreeSerif is tried.
          switch (name) {
              case "Courier New":
              case "Courier":
                  family = MonoFontName;
                  break;
              case "TH Niramit AS":
              case "TH Baijam":
                  family = ThaiFontName;
                  break;
              default:
                  // Drops only the last word, and only once; a name without a space leaves family
                  // null, and the derived-family step is skipped.
                  index = name.LastIndexOf(' ');
                  if (index >= 0) {
                      family = name.Substring(0, index);
                  }
                  break;
          }
          if (sprḬ.ᜋ(family)) {
              font = LoadFont(family, style);
          }
          if (font != null) {
              return font;
          }
          // The flag belongs to the calling thread, so two threads can end at different final
          // families for the same name.
          if (InFallbackLookup == true) {
              font = LoadFont(BaseFontFamily, style);
          } else {
              font = LoadFont(SerifFontName, style);
          }
          return font;
      }

      public ActionContext FontForStyle(FontStyle style) {
          // With the default empty string, the name has no space, so the lookup goes straight
          // through the cache and alias steps to the serif or base family.
          return FindFont(defaultFont, style);
      }

      public ActionContext FindFallbackFont() {
          ActionContext font = null;
          // Monitor locks are reentrant, so the LoadFont and GetSystemFonts calls inside can take
          // syncRoot again on the same thread without deadlock.
          lock (syncRoot) {
              // Returns the first descriptor whose name loads in regular style, scanning system
              // fonts before custom fonts in list order.
              foreach (FontDescriptor3 descriptor in GetSystemFonts()) {
                  font = LoadFont(descriptor.ᜁ(), FontStyle.Regular);
                  if (font != null) {
                      return font;
                  }
              }
              // A null list means no custom source was ever set.
              if (GetCustomFonts() == null) {
                  return null;
              }
              foreach (FontDescriptor3 descriptor in GetCustomFonts()) {
                  font = LoadFont(descriptor.ᜁ(), FontStyle.Regular);
                  if (font != null) {
                      return font;
                  }
              }
          }
          return null;
      }

      private ArrayList LoadSystemFonts() {
          return this.ReadFonts(fontSources);
      }

      private ArrayList LoadCustomFonts() {
          if (customSource == null) {
              return null;
          }
          // Wraps the single custom source in an array so it is read the same way as the system
          // sources.
          return this.ReadFonts(new CollectorBase[] { customSource });
      }

      private ArrayList ReadFonts(CollectorBase[] sources) {
          ArrayList result = new ArrayList();
          // Returns an empty list, not null, when there are no sources.
          if (sources == null) {
              return result;
          }
          ActionStreamWriter reader = new ActionStreamWriter();
          ArrayList items = new ArrayList();
          foreach (CollectorBase source in sources) {
              // Collects every item from all sources before reading any of them, and one reader is
              // then used for all items; any exception from a source or the reader propagates to
              // the caller.
              items.AddRange(source.ᜀ());
          }
          foreach (SerializerBase item in items) {
              result.AddRange(reader.ReadFontRecords(item));
          }
          return result;
      }

      private ActionContext LoadFont(string name, FontStyle style) {
          // The first read is done without the lock, so a name already cached needs no locking.
          FontEntry2 entry = (FontEntry2)LoadedFonts[name];
          if (entry != null) {
              return entry.ᜀ(style, false);
          }
          lock (syncRoot) {
              // Checked again under the lock because another thread may have added the entry
              // between the first check and taking the lock.
              entry = (FontEntry2)LoadedFonts[name];
              if (entry == null) {
                  try {
                      entry = CreateEntry(name);
                      LoadedFonts[name] = entry;
                  }
                  catch (Exception) {
                      // A failure is not cached, so the next request for the same name tries to
                      // build the entry again.
                      return null;
                  }
              }
          }
          // The style is resolved outside the lock, on the entry found or just built.
          return entry.ᜀ(style, false);
      }

      private FontEntry2 CreateEntry(string name) {
          // Finds the matching descriptors, keeps one per ᜂ() key and loads each survivor into a
          // new entry.
          ArrayList descriptors = this.FindDescriptors(name);
          Hashtable grouped = GroupByKey(descriptors);
          return BuildEntry(name, grouped);
      }

      /// <summary>
      /// Matching takes two passes: names from ᜃ() first, then names from ᜀ(). In each pass system
      /// fonts are searched, and custom fonts are searched only when the system search found
      /// nothing. The first non-empty result is returned, and the result can be empty.
      /// </summary>
      private ArrayList FindDescriptors(string name) {
          ArrayList result = new ArrayList();
          foreach (FontDescriptor3 descriptor in GetSystemFonts()) {
              if (descriptor.ᜃ().ContainsKey(name)) {
                  result.Add(descriptor);
              }
          }
          if (GetCustomFonts() != null && result.Count == 0) {
              foreach (FontDescriptor3 descriptor in GetCustomFonts()) {
                  if (descriptor.ᜃ().ContainsKey(name)) {
                      result.Add(descriptor);
                  }
              }
          }
          if (result.Count != 0) {
              return result;
          }
          foreach (FontDescriptor3 descriptor in GetSystemFonts()) {
              if (descriptor.ᜀ().ContainsKey(name)) {
                  result.Add(descriptor);
              }
          }
          if (GetCustomFonts() == null) {
              return result;
          }
          if (result.Count != 0) {
              return result;
          }
          foreach (FontDescriptor3 descriptor in GetCustomFonts()) {
              if (descriptor.ᜀ().ContainsKey(name)) {
                  result.Add(descriptor);
              }
          }
          return result;
      }

      /// <summary>
      /// Keeps one descriptor per ᜂ() key; when a key repeats, the incoming descriptor is passed
      /// first and the kept one second to ChooseBetter.
      /// </summary>
      private static Hashtable GroupByKey(ArrayList descriptors) {
          Hashtable result = new Hashtable();
          foreach (FontDescriptor3 descriptor in descriptors) {
              FontDescriptor3 existing = (FontDescriptor3)result[descriptor.ᜂ()];
              if (existing == null) {
                  result[descriptor.ᜂ()] = descriptor;
              } else {
                  result[descriptor.ᜂ()] = ChooseBetter(descriptor, existing);
              }
          }
          return result;
      }

      /// <summary>
      /// Prefers a descriptor whose ᜄ() is true, then one whose ᜇ() is false, then the larger
      /// GetWidth() of ᜅ(). Equal widths favour the first argument, which in GroupByKey is the
      /// descriptor seen later. Example: both ᜄ() true, both ᜇ() false, widths 10 and 10, so first
      /// is returned.
      /// </summary>
      private static FontDescriptor3 ChooseBetter(FontDescriptor3 first, FontDescriptor3 second) {
          if (first.ᜄ() && !second.ᜄ()) {
              return first;
          }
          if (second.ᜄ() && !first.ᜄ()) {
              return second;
          }
          if (!first.ᜇ() && second.ᜇ()) {
              return first;
          }
          if (first.ᜇ() && !second.ᜇ()) {
              return second;
          }
          if (first.ᜅ().GetWidth() >= second.ᜅ().GetWidth()) {
              return first;
          }
          return second;
      }

      private static FontEntry2 BuildEntry(string name, Hashtable descriptors) {
          FontEntry2 entry = new FontEntry2(name);
          // Hashtable enumeration order is not defined, so fonts can be added to the entry in any
          // order; an exception from Load escapes to LoadFont, which then returns null without
          // caching.
          foreach (FontDescriptor3 descriptor in descriptors.Values) {
              ActionStreamWriter reader = new ActionStreamWriter();
              ActionContext font = reader.Load(descriptor.ᜅ(), descriptor.ᜆ());
              entry.ᜀ(font);
          }
          return entry;
      }

      internal void RegisterFontValue(string name, object value) {
          FontEntry2 entry = (FontEntry2)LoadedFonts[name];
          // Does nothing when an entry already exists under the name, so the new value is ignored.
          if (entry == null) {
              entry = new FontEntry2(name);
              entry.ᜀ(true);
              entry.ᜀ(value);
              LoadedFonts[name] = entry;
              GetFontNames().Add(name, name);
          }
      }

      internal void RegisterAlias(string alias, string name, object value) {
          // The entry is stored under the real name only; the alias is recorded in fontNames, not
          // in LoadedFonts, so LoadFont does not find the entry under the alias.
          FontEntry2 entry = (FontEntry2)LoadedFonts[name];
          if (entry == null) {
              entry = new FontEntry2(name);
              entry.ᜀ(true);
              entry.ᜀ(value);
              LoadedFonts[name] = entry;
          }
          // An alias that is already present keeps its first mapping.
          if (!GetFontNames().ContainsKey(alias)) {
              GetFontNames().Add(alias, name);
          }
      }

      internal object GetFontValue(string name) {
          FontEntry2 entry = (FontEntry2)LoadedFonts[name];
          // Returns null for an unknown name.
          return entry != null ? entry.jhw : null;
      }

      internal void RegisterFontData(string name, byte[] data, bool overwrite) {
          FontEntry2 entry = (FontEntry2)LoadedFonts[name];
          if (entry == null) {
              entry = new FontEntry2(name);
              entry.ᜀ(true);
              LoadedFonts[name] = entry;
              GetFontNames().Add(name, name);
          }
          // Example: a first call with overwrite false stores its data; a second call with
          // overwrite false keeps the first data, and a call with overwrite true replaces it.
          if (overwrite || entry.jhx == null) {
              entry.ᜀ(data);
          }
      }

      internal void RefreshEntries() {
          string name;
          FontEntry2 entry;
          ActionStreamWriter reader;
          ActionContext font;
          // Walks values, so a name that is also the target of an alias is rebuilt once for each
          // mapping that points to it.
          foreach (var value in GetFontNames().Values) {
              name = value;
              entry = (FontEntry2)LoadedFonts[name];
              reader = new ActionStreamWriter();
              // Rebuilds the font from the raw data held by the entry, using a fresh reader for
              // each name.
              font = reader.LoadBytes(entry.jhx, name);
              entry.ᜀ(font);
              // Runs after the rebuilt font is set on the entry.
              entry.ᜀ(false);
          }
          return;
      }

      internal void SetFallbackPath(string path) {
          if (customSource == null) {
              customSource = new ItemCollector2();
          }
          // Appends to the custom source, which is read by LoadCustomFonts the first time the
          // custom list is built.
          customSource.AddText(path);
      }

      internal void SetFallbackData(byte[] data) {
          if (customSource == null) {
              customSource = new ItemCollector2();
          }
          // Same as SetFallbackPath but adds raw bytes instead of a path.
          customSource.AddBytes(data);
              
      }
  }
