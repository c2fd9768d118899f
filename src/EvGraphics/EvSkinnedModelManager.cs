using System;
using System.Collections.Generic;

namespace Evolution.EvGraphics
{
    /// <summary>
    /// A static, process-wide registry; models stay in it until Clear is called.
    /// </summary>
    class EvSkinnedModelManager
    {

        /// <summary>
        /// List of registered skinned models
        /// </summary>
        public static List<EvSkinnedModel> m_skinned_models_list = new List<EvSkinnedModel>();

        /// <summary>
        /// Get the number of registered skinned models
        /// </summary>
        public static int Count { get{ return m_skinned_models_list.Count;}}

        /// <summary>
        /// Add a skinned model the the list of managed skinned models
        /// </summary>
        /// <param name="a_skinned_model">Skinned models to register.</param>
        public static void AddSkinnedModel(EvSkinnedModel a_skinned_model)
        {
            m_skinned_models_list.Add(a_skinned_model);
        }

        /// <summary>
        /// Clear the list of registered skinned models
        /// </summary>
        public static void Clear()
        {
            m_skinned_models_list.Clear();
        }

        /// <summary>
        /// Retrieve a skinned model
        /// </summary>
        /// <param name="a_skinned_model_index">Index of the model to get</param>
        /// <returns>The requested model</returns>
        public static EvSkinnedModel GetSkinnedModel(int a_skinned_model_index)
        {
            // Throws ArgumentOutOfRangeException when the index is outside 0 to Count-1.
            return m_skinned_models_list[a_skinned_model_index];
        }

    }
}
