// Stand-in for XNA 3.1: ContentManager. Loads assets by the names the game builds (absolute
// under <executable folder>/Content, or relative to the root directory; '\' and '/' alike; any
// letter case) and caches them per manager by that name. No art files are read: textures, fonts,
// effects and models are placeholders. The only files read are these XML files beside the asset
// (<asset>.xml), found whatever their letter case:
//
// - Effect, optional: the parameters the effect has; Parameters[name] is null for any other name.
//   Without the file the effect has a parameter of every name asked for.
//     <Effect>
//       <Parameter>World</Parameter>
//       <Parameter elements="15">SampleWeights</Parameter>   (elements: size of an array parameter)
//     </Effect>
//
// - Model, optional: what the code reads from a model. Without the file: one mesh of radius 1
//   with one untagged part whose effect has every parameter, and a null Model.Tag.
//     <ModelData>
//       <Radius>4</Radius>                       bounding-sphere radius of every mesh (default 1)
//       <Mesh>                                   a mesh; no <Part>: a mesh with no parts
//         <Part tag="partA" effectParameters="World View Projection Bones diffuseMap Specular" />
//       </Mesh>                                  tag: the part's Tag string (none: null);
//                                                effectParameters: its effect's parameters,
//                                                space-separated (none: every name)
//       <Tag type="EvolvA.EvSkinningData, Evolution">   Model.Tag: the type, for Type.GetType,
//         <EvSkinningData>...</EvSkinningData>          and the object as XmlSerializer writes it
//       </Tag>
//     </ModelData>
//   Each part has an effect of its own; ModelMesh.Effects lists the parts' effects.
//
// - Texture2D: no file; a 256x256 SurfaceFormat.Color placeholder whose Name is the asset name
//   relative to Content ('/' separators, the game's letter case), which SpriteBatch records.
// - SpriteFont: no file; fixed-size characters (SpriteFont.cs).
// - Any other type (the game's own content types): required; <asset>.xml read with
//   new XmlSerializer(typeof(T)). A missing file throws ContentLoadException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.StandIn;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager : IDisposable
    {
        const int TextureSize = 256;

        readonly string m_root_directory;
        readonly Dictionary<string, object> m_assets = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public ContentManager(IServiceProvider serviceProvider)
            : this(serviceProvider, "")
        {
        }

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            m_root_directory = rootDirectory;
        }

        public virtual T Load<T>(string assetName)
        {
            // The title folder (StorageContainer.TitleLocation) is the executable's folder.
            string l_path = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory,
                m_root_directory.Replace('\\', '/'), assetName.Replace('\\', '/')));

            object l_asset;
            if (!m_assets.TryGetValue(l_path, out l_asset))
            {
                l_asset = ReadAsset(typeof(T), l_path);
                m_assets[l_path] = l_asset;
            }
            return (T)l_asset;
        }

        public virtual void Unload()
        {
            foreach (object l_asset in m_assets.Values)
            {
                IDisposable l_disposable = l_asset as IDisposable;
                if (l_disposable != null)
                    l_disposable.Dispose();
            }
            m_assets.Clear();
        }

        public void Dispose()
        {
            Unload();
        }

        static object ReadAsset(Type type, string path)
        {
            if (type == typeof(Texture2D))
            {
                Texture2D l_texture = new Texture2D(TextureSize, TextureSize, SurfaceFormat.Color);
                l_texture.Name = ContentName(path);
                return l_texture;
            }
            if (type == typeof(SpriteFont))
                return new SpriteFont();

            string l_file = FindEntry(path + ".xml", false);
            if (type == typeof(Effect))
                return l_file == null ? new Effect(null) : ReadEffect(l_file);
            if (type == typeof(Model))
                return l_file == null ? DefaultModel() : ReadModel(l_file);

            if (l_file == null)
                throw new ContentLoadException("Error loading \"" + ContentName(path) + "\". File not found.");
            return Deserialize(type, l_file);
        }

        static Effect ReadEffect(string file)
        {
            EffectData l_data = (EffectData)Deserialize(typeof(EffectData), file);
            Dictionary<string, int> l_parameters = new Dictionary<string, int>();
            foreach (EffectParameterData l_parameter in l_data.Parameters)
                l_parameters[l_parameter.Name.Trim()] = l_parameter.Elements;
            return new Effect(l_parameters);
        }

        static Model DefaultModel()
        {
            ModelMeshPart l_part = new ModelMeshPart(new Effect(null), null);
            ModelMesh l_mesh = new ModelMesh(new BoundingSphere(Vector3.Zero, 1f), new ModelMeshPart[] { l_part });
            return new Model(new ModelMesh[] { l_mesh }, null);
        }

        static Model ReadModel(string file)
        {
            ModelData l_data = (ModelData)Deserialize(typeof(ModelData), file);
            List<ModelMesh> l_meshes = new List<ModelMesh>();
            foreach (ModelMeshData l_mesh_data in l_data.Meshes)
            {
                List<ModelMeshPart> l_parts = new List<ModelMeshPart>();
                foreach (ModelMeshPartData l_part_data in l_mesh_data.Parts)
                {
                    Dictionary<string, int> l_parameters = null;
                    if (l_part_data.EffectParameters != null)
                    {
                        l_parameters = new Dictionary<string, int>();
                        foreach (string l_name in l_part_data.EffectParameters.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                            l_parameters[l_name] = 0;
                    }
                    l_parts.Add(new ModelMeshPart(new Effect(l_parameters), l_part_data.Tag));
                }
                l_meshes.Add(new ModelMesh(new BoundingSphere(Vector3.Zero, l_data.Radius), l_parts));
            }

            object l_tag = null;
            if (l_data.Tag != null)
            {
                XmlSerializer l_serializer = new XmlSerializer(Type.GetType(l_data.Tag.Type, true));
                l_tag = l_serializer.Deserialize(new XmlNodeReader(l_data.Tag.Value[0]));
            }
            return new Model(l_meshes, l_tag);
        }

        static object Deserialize(Type type, string file)
        {
            using (FileStream l_stream = File.OpenRead(file))
            {
                return new XmlSerializer(type).Deserialize(l_stream);
            }
        }

        /// <summary>The asset name relative to the Content folder (or, outside it, to the title
        /// folder), with '/' separators.</summary>
        static string ContentName(string path)
        {
            string l_content = Path.Combine(AppContext.BaseDirectory, "Content") + "/";
            if (path.StartsWith(l_content, StringComparison.OrdinalIgnoreCase))
                return path.Substring(l_content.Length);
            return Path.GetRelativePath(AppContext.BaseDirectory, path);
        }

        /// <summary>The file or directory at path, matching each name whatever its letter case;
        /// null if there is none.</summary>
        static string FindEntry(string path, bool directory)
        {
            if (directory ? Directory.Exists(path) : File.Exists(path))
                return path;
            string l_parent = Path.GetDirectoryName(path);
            if (l_parent == null)
                return null;
            l_parent = FindEntry(l_parent, true);
            if (l_parent == null)
                return null;
            string l_name = Path.GetFileName(path);
            IEnumerable<string> l_entries = directory ? Directory.EnumerateDirectories(l_parent) : Directory.EnumerateFiles(l_parent);
            foreach (string l_entry in l_entries)
            {
                if (string.Equals(Path.GetFileName(l_entry), l_name, StringComparison.OrdinalIgnoreCase))
                    return l_entry;
            }
            return null;
        }
    }
}
