using System;

namespace EvolvA
{
    /// <summary>
    /// Arguments of a clip's end event: SkinnedModel is the owner given to the EvAnimationPlayer
    /// that played the clip to its end.
    /// </summary>
    public class EvAnimationEventArgs : EventArgs
    {
        private object m_skinned_model;

        public object SkinnedModel
        {
            get { return m_skinned_model; }
        }

        public EvAnimationEventArgs(object a_skinned_model)
        {
            m_skinned_model = a_skinned_model;
        }
    }
}
