/*
 * Wraps a PDF dictionary for file specifications and keeps one processor per type for a layer.
 * PdfFileSpecificationBase owns the dictionary, seeds it in Initialize and hooks a change handler
 * so each later edit calls the subclass's Save, while FormatFileName normalizes path text.
 * LayerRegistry maps each processor's runtime type to one instance for a fixed layer, and
 * PostScriptLayerRegistry fixes that layer and adds an entry list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
namespace LanvoDex.General
{
    public abstract class PdfFileSpecificationBase:IPdfWrapper
    {
        public abstract string FileName{get;set;}
        protected abstract void Save();
        /// <summary>
        /// Created at field initialization, before the constructor calls Initialize, so Initialize
        /// can already use it.
        /// </summary>
        private PdfDictionaryObject dictionary=new PdfDictionaryObject();
        public PdfFileSpecificationBase(string fileName)
        {
            var key= 18;
            if(fileName==null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("||:\0j`vduo{onfu~):*",key));
            }
            // Initialize is virtual and runs from this constructor, so an override runs before the
            // derived constructor body has set its own state.
            Initialize();
        }
        internal PdfDictionaryObject Dictionary
        {
            get
            {
                return dictionary;
            }
        }
        protected virtual void Initialize()
        {
            var key= 7;
            dictionary.SetProperty(PdfNamedAction.DecryptString("\x7f}yu\x7fy}x",key),new PdfName(PdfNamedAction.DecryptString("\x7f}yu\x7fy}x",key)));
            // The handler is added after the property is set, so seeding the dictionary does not
            // call Save; every later change to it does.
            dictionary.AddChangeHandler(new PdfChangeHandler(OnDictionaryChanged));
        }
        protected string FormatFileName(string fileName,bool flag)
        {
            var key= 1;
            if(fileName==null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("0548",key));
            }
            if(fileName.Length==0)
            {
                throw new ArgumentException(PdfNamedAction.DecryptString("",key));
            }
            // Both substitutions run before the prefix checks, so those checks see the normalized
            // text.
            string result= fileName.Replace(PdfNamedAction.DecryptString("|z}|",key),PdfNamedAction.DecryptString("{yy\x7f",key));
            result=result.Replace(PdfNamedAction.DecryptString("~}}",key),string.Empty);
            if(result.Length>=2&&result.Substring(0,2)==PdfNamedAction.DecryptString("",key))
            {
                // Drops only the second character, so text starting with the two-character prefix
                // keeps its first character, e.g. "xyz" becomes "xz".
                result=result.Remove(1,1);
            }
            if(result.Length>=1&&result.Substring(0,1)==PdfNamedAction.DecryptString("",key))
            {
                return result;
            }
            // Text already starting with the one-character prefix has returned above; otherwise
            // the prefix is added only when flag is false.
            if(!flag)
            {
                result=PdfNamedAction.DecryptString("",key)+result;
            }
            return result;
        }
        private void OnDictionaryChanged(object sender,IPageSettingsSource e)
        {
            Save();
        }
        IPdfPrimitive IPdfWrapper.Element
        {
            get { return dictionary; }
        }
    }
}
internal class LayerRegistry:ILayerRegistry
{
    private LayerType layerType;
    private Hashtable processors;
    public LayerRegistry(LayerType layerType)
    {
        this.layerType=layerType;
        processors=new Hashtable();
    }
    public LayerType Layer()
    {
        return layerType;
    }
    LayerType ILayerRegistry.LayerType()
    {
        return Layer();
    }
    public void Register(LayerProcessor processor)
    {
        // Keyed by the processor's runtime type, so registering a second processor of the same
        // type replaces the first.
        processors[processor.GetType()]=processor;
    }
    public bool Resolve(Type type)
    {
        return processors.ContainsKey(type);
    }
    bool ILayerRegistry.IsRegistered(Type type)
    {
        return Resolve(type);
    }
    public LayerProcessor IsRegistered(Type type)
    {
        // The Hashtable indexer yields null for a missing key, so an unregistered type returns
        // null rather than throwing.
        return (LayerProcessor)processors[type];
    }
    LayerProcessor ILayerRegistry.Resolve(Type type)
    {
        return IsRegistered(type);
    }
}
internal class PostScriptLayerRegistry:LayerRegistry
{
    /// <summary>
    /// LayerType() returns this same list instance, so changes made by callers show up in the
    /// registry.
    /// </summary>
    internal ArrayList entries=new ArrayList();
    public PostScriptLayerRegistry():base(LanvoDex.General.Render.ViewLayer.LayerType.PS)
    {
    }
    public ArrayList LayerType()
    {
        return entries;
    }
}
