/*
 * Global registry of EvAnimation objects held in one static list shared by all callers; each
 * animation is looked up by its insertion index.
 */
using System.Collections.Generic;

namespace Evolution.EvGraphics
{
    internal class EvAnimationManager
    {
        public static int Count { get { return m_animation_list.Count; } }

        public static void Add(EvAnimation an_animation)
        {
            m_animation_list.Add(an_animation);
        }

        public static void Clear()
        {
            m_animation_list.Clear();
        }

        /// <summary>
        /// An out-of-range index throws from the List indexer.
        /// </summary>
        public static EvAnimation GetAnimation(int an_animation_index)
        {
            return m_animation_list[an_animation_index];
        }

        public static List<EvAnimation> m_animation_list = new List<EvAnimation>();
    }
}
