/*
 * Stores StyleContext objects keyed by a DisposableScope's Origin, in one flat table when its
 * Cursor is null and otherwise in a per-Cursor inner table created on first registration.
 * Contains, Register and Get all route the same way.
 */
using System.Collections.Generic;

internal class RuleRegistry
{
   private Dictionary<DomElement, StyleContext> _symbols;
   private Dictionary<CssParent, Dictionary<DomElement, StyleContext>> _namespaces;

   public RuleRegistry()
   {
      this._symbols = new Dictionary<DomElement, StyleContext>();
      this._namespaces = new Dictionary<CssParent, Dictionary<DomElement, StyleContext>>();
   }

   public bool Contains(DisposableScope path)
   {
      if (path.Cursor == null)
      {
         return this._symbols.ContainsKey(path.Origin);
      }
      if (!this._namespaces.ContainsKey(path.Cursor))
      {
         return false;
      }
      return this._namespaces[path.Cursor].ContainsKey(path.Origin);
   }

   public void Register(DisposableScope path, StyleContext context)
   {
      if (path.Cursor == null)
      {
         this._symbols.Add(path.Origin, context);
         return;
      }
      if (!this._namespaces.ContainsKey(path.Cursor))
      {
         this._namespaces.Add(path.Cursor, new Dictionary<DomElement, StyleContext>());
      }
      // Dictionary.Add throws when the key is already present, so registering the same Origin
      // twice under one Cursor fails.
      this._namespaces[path.Cursor].Add(path.Origin, context);
   }

   public StyleContext Get(DisposableScope path)
   {
      if (path.Cursor == null)
      {
         return this._symbols[path.Origin];
      }
      if (!this._namespaces.ContainsKey(path.Cursor))
      {
         return null;
      }
      // An unknown Cursor gives null, but an unknown Origin throws KeyNotFoundException from the
      // indexer.
      return this._namespaces[path.Cursor][path.Origin];
   }
}
