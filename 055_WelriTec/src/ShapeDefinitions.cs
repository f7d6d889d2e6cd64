/*
 * Maps shape types to names and to lazily built AttributeSets. The names come from an embedded
 * resource that is Base64-decoded once into a dictionary keyed by line order. GetShapeInfo looks
 * up the name, builds the set through ShapeFactory2 on the first request and caches the result
 * under a lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using WelriTec.Collections;
using WelriTec.Documents;

internal class ShapeDefinitions
{
   private static volatile IDictionary shapeNames;
   private static readonly object shapeNamesLock;
   private static readonly Dictionary<ShapeType, AttributeSet> shapeInfos;
   private static readonly object shapeInfosLock;
   
   private ShapeDefinitions()
   {
      
   }
   
   internal static string GetShapeName(ShapeType shapeType)
   {
      // A shape type that is absent from the dictionary yields null.
      return (string)ShapeNames[shapeType];
   }
   
   internal static AttributeSet GetShapeInfo(ShapeType shapeType)
   {
      AttributeSet info = null;
      lock (shapeInfosLock)
      {
         if (shapeInfos.ContainsKey(shapeType))
            info = shapeInfos[shapeType];
      }
      if (info != null)
         return info;
      // Checks again under the lock, because another thread may have filled the entry since the
      // first lookup.
      lock (shapeInfosLock)
      {
         if (shapeInfos.ContainsKey(shapeType))
            return shapeInfos[shapeType];
         // The null placeholder stays if the name is empty or creation throws, so later calls
         // return null without retrying.
         shapeInfos[shapeType] = null;
         string name = GetShapeName(shapeType);
         if (StringHelper.IsNotEmpty(name))
         {
            info = ShapeFactory2.Create(new ImageStreamLoader(name));
            shapeInfos[shapeType] = info;
         }
      }
      return info;
   }
   
   public static string DecodeBase64(string value)
   {
      return Encoding.ASCII.GetString(Convert.FromBase64String(value));
   }
   
   private static IDictionary LoadShapeNames()
   {
      using (Stream stream = RuntimeHelper.GetEmbeddedResource(ColumnCollection.b("", 1)))
      {
         string text = string.Empty;
         using (StreamReader reader = new StreamReader(stream))
            text = DecodeBase64(ColumnCollection.b("", 1) + reader.ReadToEnd());
         using (TextReader lines = new StringReader(text))
         {
            Dictionary<ShapeType, string> names = new Dictionary<ShapeType, string>();
            // The first line maps to ShapeType -2, the next to -1, and so on in file order.
            int shapeType = -2;
            string line;
            while ((line = lines.ReadLine()) != null)
            {
               names.Add((ShapeType)shapeType, line);
               shapeType++;
            }
            return names;
         }
      }
   }
   
   private static IDictionary ShapeNames
   {
      get
      {
         // Uses double-checked locking on the volatile field, so concurrent first calls load the
         // names only once.
         if (shapeNames == null)
         {
            lock (shapeNamesLock)
            {
               if (shapeNames == null)
                  shapeNames = LoadShapeNames();
            }
         }
         return shapeNames;
      }
   }
   
   static ShapeDefinitions()
   {
      shapeNamesLock = new object();
      shapeInfos = new Dictionary<ShapeType, AttributeSet>();
      shapeInfosLock = new object();
   }
}
