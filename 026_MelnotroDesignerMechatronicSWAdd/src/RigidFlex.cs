/*
 * Plain data classes for stored copper-layer data, serialized with Json.NET. A storage object
 * holds layers, and each layer holds models. A model's file extension decides whether it counts as
 * a decal or as geometry. These two flags are computed and kept out of the JSON.
 */
using Newtonsoft.Json;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    public class CopperLayerDM_Model
    {
        public string Name { get; set; }
        public string Hash { get; set; }
        public string FileExt { get; set; }
        public uint? Color { get; set; }
        public float? Opacity { get; set; }
        
        [JsonIgnore]
        public bool IsDecal => FileExt.ToLower().EndsWith("png");
        [JsonIgnore]
        public bool IsGeometry => FileExt.ToLower().EndsWith("svg");
    }

    public class CopperLayerDM_Layer
    {
        public int PlatformLayerId { get; set; }
        public string Name { get; set; }
        public int Thickness { get; set; }
        public int ZOffset { get; set; }

        public CopperLayerDM_Model[] Models { get; set; }
    }

    public class CopperLayerDM_Storage
    {
        public CopperLayerDM_Layer[] Layers { get; set; }
    }
}
