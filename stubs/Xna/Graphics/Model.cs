// Stand-in for XNA 3.1: Model, its meshes and mesh parts. A model holds no geometry: each mesh
// has a bounding sphere, parts with a tag and an effect, and the model a tag, as the content
// manager builds them (see Content/ContentManager.cs).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Models hold no vertices, indices or bones, and ModelMesh.Draw draws nothing, unlike XNA,
    /// where it renders every part with its effect; bounding spheres, parts, effects and tags are
    /// kept as the constructors receive them.
    /// </summary>
    public sealed class Model
    {
        readonly ModelMeshCollection m_meshes;
        readonly object m_tag;

        internal Model(IList<ModelMesh> meshes, object tag)
        {
            m_meshes = new ModelMeshCollection(meshes);
            m_tag = tag;
        }

        public ModelMeshCollection Meshes
        {
            get { return m_meshes; }
        }

        public object Tag
        {
            get { return m_tag; }
        }
    }

    public sealed class ModelMesh
    {
        readonly BoundingSphere m_bounding_sphere;
        readonly ModelMeshPartCollection m_mesh_parts;
        readonly ModelEffectCollection m_effects;

        internal ModelMesh(BoundingSphere boundingSphere, IList<ModelMeshPart> parts)
        {
            m_bounding_sphere = boundingSphere;
            m_mesh_parts = new ModelMeshPartCollection(parts);
            List<Effect> l_effects = new List<Effect>();
            foreach (ModelMeshPart l_part in parts)
            {
                if (!l_effects.Contains(l_part.Effect))
                    l_effects.Add(l_part.Effect);
            }
            m_effects = new ModelEffectCollection(l_effects);
        }

        public BoundingSphere BoundingSphere
        {
            get { return m_bounding_sphere; }
        }

        public ModelMeshPartCollection MeshParts
        {
            get { return m_mesh_parts; }
        }

        /// <summary>The distinct effects of the parts.</summary>
        public ModelEffectCollection Effects
        {
            get { return m_effects; }
        }

        public void Draw()
        {
        }
    }

    public sealed class ModelMeshPart
    {
        readonly Effect m_effect;
        readonly object m_tag;

        internal ModelMeshPart(Effect effect, object tag)
        {
            m_effect = effect;
            m_tag = tag;
        }

        public Effect Effect
        {
            get { return m_effect; }
        }

        public object Tag
        {
            get { return m_tag; }
        }
    }

    public sealed class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection(IList<ModelMesh> list)
            : base(list)
        {
        }
    }

    public sealed class ModelMeshPartCollection : ReadOnlyCollection<ModelMeshPart>
    {
        internal ModelMeshPartCollection(IList<ModelMeshPart> list)
            : base(list)
        {
        }
    }

    public sealed class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection(IList<Effect> list)
            : base(list)
        {
        }
    }
}
