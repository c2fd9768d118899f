// Stand-in for XNA 3.1: not part of the XNA API. The XmlSerializer forms of the optional data
// files that shape a placeholder effect or model (see ContentManager.cs for the file forms).
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Microsoft.Xna.Framework.StandIn
{
    /// <summary>&lt;Effect&gt;&lt;Parameter&gt;World&lt;/Parameter&gt;...&lt;/Effect&gt;</summary>
    [XmlRoot("Effect")]
    public class EffectData
    {
        [XmlElement("Parameter")]
        public List<EffectParameterData> Parameters = new List<EffectParameterData>();
    }

    /// <summary>A parameter name, with the element count of an array parameter
    /// (&lt;Parameter elements="15"&gt;SampleWeights&lt;/Parameter&gt;).</summary>
    public class EffectParameterData
    {
        [XmlAttribute("elements")]
        public int Elements;

        [XmlText]
        public string Name;
    }

    [XmlRoot("ModelData")]
    public class ModelData
    {
        /// <summary>The bounding-sphere radius of every mesh (spheres centred on the origin).</summary>
        public float Radius = 1f;

        [XmlElement("Mesh")]
        public List<ModelMeshData> Meshes = new List<ModelMeshData>();

        public ModelTagData Tag;
    }

    public class ModelMeshData
    {
        [XmlElement("Part")]
        public List<ModelMeshPartData> Parts = new List<ModelMeshPartData>();
    }

    public class ModelMeshPartData
    {
        /// <summary>The part's Tag, a string; none: a null tag.</summary>
        [XmlAttribute("tag")]
        public string Tag;

        /// <summary>The parameter names of the part's effect, separated by spaces; none: the
        /// effect has a parameter of every name asked for.</summary>
        [XmlAttribute("effectParameters")]
        public string EffectParameters;
    }

    /// <summary>The model's Tag: an object of the type named (Type.GetType form), written as
    /// XmlSerializer writes that type.</summary>
    public class ModelTagData
    {
        [XmlAttribute("type")]
        public string Type;

        [XmlAnyElement]
        public XmlElement[] Value;
    }
}
