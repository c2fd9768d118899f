/*
 * Rebuilds the skinned model manager's list by clearing it and then adding one EvSkinnedModel for
 * each name, in name-array order.
 */
using Microsoft.Xna.Framework.Content;

namespace Evolution.EvHelpers
{
    public class EvSkinnedModelHelper
    {
        public static string[] m_skinned_model_names_array = {  "LinYao01", "mira01", "patrick01", 
                                                "roxo01", "simba01", "sven01" };

        public enum EvSkinnedModelName
        {
            LINYAO = 0,
            MIRA,
            PATRICK,
            ROXO,
            SIMBA,
            SVEN,
            LAST_ENTRY
        };

        public EvSkinnedModelHelper(ContentManager a_content)
        {
            EvGraphics.EvSkinnedModelManager.Clear();
            
            // Runs over the enum entries before LAST_ENTRY, six here, and indexes the name array
            // by position, so the array and the enum must keep the same order and length.
            for (byte i = 0; i < (int)EvSkinnedModelName.LAST_ENTRY; i++)
            {
                EvGraphics.EvSkinnedModel ea_skinned_model = new EvGraphics.EvSkinnedModel(m_skinned_model_names_array[i],
                    false, a_content);

                EvGraphics.EvSkinnedModelManager.AddSkinnedModel(ea_skinned_model);
            }
        }
    }
}
