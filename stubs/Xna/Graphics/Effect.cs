// Stand-in for XNA 3.1: Effect and its parameters, techniques and passes. An effect renders
// nothing; it holds the parameters it was given, and Parameters[name] is null for any other name
// (the game branches on that). An effect made without a parameter list answers every name.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public class Effect : GraphicsResource
    {
        readonly EffectParameterCollection m_parameters;
        readonly EffectTechniqueCollection m_techniques = new EffectTechniqueCollection();

        /// <summary>parameterNames: the parameters the effect has, each with its array element
        /// count; null: the effect has a parameter of every name asked for.</summary>
        internal Effect(IDictionary<string, int> parameterNames)
        {
            m_parameters = new EffectParameterCollection(parameterNames == null);
            if (parameterNames != null)
            {
                foreach (KeyValuePair<string, int> l_pair in parameterNames)
                    m_parameters.Add(new EffectParameter(l_pair.Key, l_pair.Value));
            }
            CurrentTechnique = m_techniques[0];
        }

        public EffectParameterCollection Parameters
        {
            get { return m_parameters; }
        }

        public EffectTechniqueCollection Techniques
        {
            get { return m_techniques; }
        }

        public EffectTechnique CurrentTechnique { get; set; }

        public void Begin()
        {
        }

        public void Begin(SaveStateMode saveStateMode)
        {
        }

        public void End()
        {
        }
    }

    public sealed class EffectParameter
    {
        readonly string m_name;
        readonly int m_element_count;
        EffectParameterCollection m_elements;
        object m_value;

        internal EffectParameter(string name, int elementCount)
        {
            m_name = name;
            m_element_count = elementCount;
        }

        public string Name
        {
            get { return m_name; }
        }

        public EffectParameterType ParameterType
        {
            // Reports Int32 only while an int is held and Single otherwise, even for a matrix,
            // vector or texture. XNA gives the type declared by the effect.
            get { return m_value is int ? EffectParameterType.Int32 : EffectParameterType.Single; }
        }

        public int RowCount
        {
            // Fixed at 1, as is ColumnCount. XNA gives the declared dimensions, such as 4 by 4 for
            // a matrix.
            get { return 1; }
        }

        public int ColumnCount
        {
            get { return 1; }
        }

        /// <summary>The elements of an array parameter (none for a plain value).</summary>
        public EffectParameterCollection Elements
        {
            get
            {
                if (m_elements == null)
                {
                    m_elements = new EffectParameterCollection(false);
                    for (int i = 0; i < m_element_count; ++i)
                        m_elements.Add(new EffectParameter(m_name + "[" + i + "]", 0));
                }
                return m_elements;
            }
        }

        public void SetValue(Matrix value) { m_value = value; }
        public void SetValue(Matrix[] value) { m_value = value; }
        public void SetValue(Texture value) { m_value = value; }
        public void SetValue(Vector2 value) { m_value = value; }
        public void SetValue(Vector2[] value) { m_value = value; }
        public void SetValue(Vector3 value) { m_value = value; }
        public void SetValue(Vector4 value) { m_value = value; }
        public void SetValue(float value) { m_value = value; }
        public void SetValue(float[] value) { m_value = value; }
        public void SetValue(int value) { m_value = value; }

        public float GetValueSingle()
        {
            // Gives 0 when no float was set last, where XNA reads the parameter's current value
            // from the effect.
            return m_value is float ? (float)m_value : 0f;
        }

        public float[] GetValueSingleArray(int count)
        {
            return m_value is float[] ? (float[])m_value : new float[count];
        }

        public int[] GetValueInt32Array(int count)
        {
            // Count is ignored when an int is held: SetValue(5) then GetValueInt32Array(3) gives
            // the one-element array {5}, where XNA gives count elements.
            if (m_value is int)
                return new int[] { (int)m_value };
            return new int[count];
        }

        public Vector2 GetValueVector2()
        {
            return m_value is Vector2 ? (Vector2)m_value : new Vector2();
        }

        public Vector3 GetValueVector3()
        {
            return m_value is Vector3 ? (Vector3)m_value : new Vector3();
        }

        public Vector4 GetValueVector4()
        {
            return m_value is Vector4 ? (Vector4)m_value : new Vector4();
        }
    }

    public sealed class EffectParameterCollection : IEnumerable<EffectParameter>
    {
        /// <summary>The element count given to a parameter made on demand: the sample count of a
        /// blur shader's weight array, the only array parameter whose size the game reads.</summary>
        internal const int OpenElementCount = 15;

        readonly bool m_open;
        readonly List<EffectParameter> m_list = new List<EffectParameter>();
        readonly Dictionary<string, EffectParameter> m_by_name = new Dictionary<string, EffectParameter>();

        internal EffectParameterCollection(bool open)
        {
            m_open = open;
        }

        internal void Add(EffectParameter parameter)
        {
            m_list.Add(parameter);
            m_by_name[parameter.Name] = parameter;
        }

        public int Count
        {
            get { return m_list.Count; }
        }

        public EffectParameter this[string name]
        {
            get
            {
                EffectParameter l_parameter;
                if (!m_by_name.TryGetValue(name, out l_parameter) && m_open)
                {
                    // An unknown name adds a parameter here, so Count grows with each new name
                    // asked for.
                    l_parameter = new EffectParameter(name, OpenElementCount);
                    Add(l_parameter);
                }
                return l_parameter;
            }
        }

        public IEnumerator<EffectParameter> GetEnumerator()
        {
            return m_list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class EffectTechnique
    {
        readonly EffectPassCollection m_passes = new EffectPassCollection();

        internal EffectTechnique()
        {
        }

        public EffectPassCollection Passes
        {
            get { return m_passes; }
        }
    }

    /// <summary>Any index or name gives a technique, made on first use.</summary>
    public sealed class EffectTechniqueCollection : IEnumerable<EffectTechnique>
    {
        readonly List<EffectTechnique> m_by_index = new List<EffectTechnique>();
        readonly Dictionary<string, EffectTechnique> m_by_name = new Dictionary<string, EffectTechnique>();

        internal EffectTechniqueCollection()
        {
        }

        public EffectTechnique this[int index]
        {
            get
            {
                while (m_by_index.Count <= index)
                    m_by_index.Add(new EffectTechnique());
                return m_by_index[index];
            }
        }

        public EffectTechnique this[string name]
        {
            get
            {
                EffectTechnique l_technique;
                // An unknown name makes and keeps a new technique, where XNA gives null.
                // Techniques made by name are not enumerated, because GetEnumerator walks only the
                // indexed list.
                if (!m_by_name.TryGetValue(name, out l_technique))
                {
                    l_technique = new EffectTechnique();
                    m_by_name[name] = l_technique;
                }
                return l_technique;
            }
        }

        public IEnumerator<EffectTechnique> GetEnumerator()
        {
            return m_by_index.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class EffectPass
    {
        internal EffectPass()
        {
        }

        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    /// <summary>One pass.</summary>
    public sealed class EffectPassCollection : IEnumerable<EffectPass>
    {
        readonly List<EffectPass> m_passes = new List<EffectPass>();

        internal EffectPassCollection()
        {
            m_passes.Add(new EffectPass());
        }

        public EffectPass this[int index]
        {
            get { return m_passes[index]; }
        }

        public IEnumerator<EffectPass> GetEnumerator()
        {
            return m_passes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
