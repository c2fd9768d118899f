using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace EvolvA
{
    /// <summary>
    /// The skeleton a skinned model carries in Model.Tag, read from XML. Each list has one entry
    /// per bone; a bone's parent comes before it, and the root's parent is -1.
    /// </summary>
    public class EvSkinningData
    {
        /// <summary>
        /// Bind pose of each bone, relative to its parent.
        /// </summary>
        public List<Matrix> BindPose = new List<Matrix>();

        /// <summary>
        /// Inverse of each bone's bind pose in model space.
        /// </summary>
        public List<Matrix> InverseBindPose = new List<Matrix>();

        /// <summary>
        /// Index of each bone's parent.
        /// </summary>
        public List<int> SkeletonHierarchy = new List<int>();
    }
}
