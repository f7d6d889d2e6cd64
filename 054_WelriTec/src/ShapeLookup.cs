/*
 * Maps each ShapeType to a VML text and caches the ShapeAttributes parsed from it, in static state
 * shared across threads. The map is built on first use from an embedded resource holding base64
 * text, and each decoded line becomes the entry for the next shape type value. GetShapeDescriptor
 * gets a type's VML through GetShapeName and parses it at most once, keeping the result in a
 * second dictionary under its own lock.
 */
using WelriTec.Documents;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using WelriTec.Fields.Shape;

internal class ShapeLookup
{
    /// <summary>
    /// volatile lets the unlocked test in AutoShapesMap see a fully built map.
    /// </summary>
    private static volatile IDictionary m_vmlShapeTypesMap;
    private static readonly object m_syncLockVml = new object();

    private static readonly Dictionary<ShapeType, ShapeAttributes> m_shapeCache = new Dictionary<ShapeType, ShapeAttributes>();
    private static readonly object m_syncLockShapeCache = new object();

    private ShapeLookup() { }

		/// <summary>
		/// Gets the default VML for provided shape type.
		/// </summary>
		/// <param name="shapeType">Shape type for which corresponding VML string is required.</param>
		/// <returns>VML for provided shape type.</returns>
		internal static string GetShapeName(ShapeType shapeType)
		{
		    // The non-generic IDictionary indexer returns null, not an exception, for a shape type
		    // with no line in the resource.
		    return (string)AutoShapesMap[shapeType];
		}

        internal static ShapeAttributes GetShapeDescriptor(ShapeType shapeType)
        {
            ShapeAttributes vmlDocument = null;
            // A non-null cached entry is returned after one short lock.
            lock (m_syncLockShapeCache)
            {
                if (m_shapeCache.ContainsKey(shapeType))
                    vmlDocument = m_shapeCache[shapeType];
            }
            if (vmlDocument != null)
                return vmlDocument;

            // Checked again under the lock because another thread may have filled the entry in
            // between.
            lock (m_syncLockShapeCache)
            {
                if (m_shapeCache.ContainsKey(shapeType))
                {
                    vmlDocument = m_shapeCache[shapeType];
                }
                else
                {
                    // A null placeholder is stored before parsing, so a type with empty VML, or
                    // whose parse throws, stays null in the cache and later calls return null
                    // without trying again.
                    m_shapeCache[shapeType] = null;
                    string vmlText = GetShapeName(shapeType);
                    if (Utilities.IsNonEmptyString(vmlText))
                    {
                        vmlDocument = ShapeImporter.CreateShapeProperties(new DocumentPartImporter(vmlText));
                        m_shapeCache[shapeType] = vmlDocument;
                    }
                }
            }
            return vmlDocument;
        }

		/// <summary>
		/// Decode provided base 64 string to ASCII encoded string
		/// </summary>
		public static string DecodeBase64Text(string encoded)
		{
			// ASCII decoding turns any byte above 127 into '?'.
			System.Text.Encoding encoder = System.Text.Encoding.ASCII;
            // Invalid base64 makes FromBase64String throw FormatException.
            byte[] decodedBytes = Convert.FromBase64String(encoded);
			return encoder.GetString(decodedBytes);
		}

        private static IDictionary InitAutoShapesMap()
		{
				using (Stream encoded = CultureHelper.OpenEmbeddedResource(WelriTec.BookmarkStart.b("", 9)))
				{
					string autoShapeDataEncoded = string.Empty;
				    using (StreamReader streamReader = new StreamReader(encoded))
				    {
				        autoShapeDataEncoded = streamReader.ReadToEnd();
				    }
                    // The string from the same helper call is put in front of the resource text,
                    // and the two are decoded as one base64 input.
                    string content = WelriTec.BookmarkStart.b("", 9) + autoShapeDataEncoded;

					string autoShapeData = DecodeBase64Text(content);

					using (StringReader reader = new StringReader(autoShapeData))
					{
                        Dictionary<ShapeType, string> autoShapesMap = new Dictionary<ShapeType, string>();
						// Numbering starts at -2: the first line maps to ShapeType -2, the second
						// to -1, the third to 0, and so on.
						int index = -2;
						string line;
                        while ((line = reader.ReadLine()) != null)
						{
                            autoShapesMap.Add((ShapeType)index, line);
							index++;
						}

                        return autoShapesMap;
					}
                }
		}

		private static IDictionary AutoShapesMap
		{
			get
			{
				// The outer test skips the lock once the map exists, and the inner one keeps two
				// threads from both building it.
				if (m_vmlShapeTypesMap == null)
				{
					lock (m_syncLockVml)
					{
						if (m_vmlShapeTypesMap == null)
							m_vmlShapeTypesMap = InitAutoShapesMap();
					}
				}
				return m_vmlShapeTypesMap;
			}
		}
    }
