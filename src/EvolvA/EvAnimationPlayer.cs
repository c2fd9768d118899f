using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace EvolvA
{
    /// <summary>
    /// Plays EvAnimationClips on the skeleton of an EvSkinningData: advances the current time,
    /// wraps a looping clip or holds a finished one on its last pose, and computes the bone
    /// (relative to parent), world and skin matrices. Each time playback reaches the end of the
    /// clip, the clip's NewAnimationEndedEvents is raised with the owner as SkinnedModel.
    /// </summary>
    public class EvAnimationPlayer
    {
        private EvSkinningData m_skinning_data;
        private object m_owner;

        private EvAnimationClip m_current_clip;
        private TimeSpan m_current_time;
        private int m_current_keyframe;

        private Matrix[] m_bone_transforms;
        private Matrix[] m_world_transforms;
        private Matrix[] m_skin_transforms;

        public EvAnimationClip CurrentClip
        {
            get { return m_current_clip; }
        }

        public TimeSpan CurrentTime
        {
            get { return m_current_time; }
        }

        public Matrix[] WorldTransforms
        {
            get { return m_world_transforms; }
        }

        public Matrix[] SkinTransforms
        {
            get { return m_skin_transforms; }
        }

        /// <summary>
        /// Until a clip plays, the skeleton holds its bind pose.
        /// </summary>
        public EvAnimationPlayer(EvSkinningData a_skinning_data, object an_owner)
        {
            m_skinning_data = a_skinning_data;
            m_owner = an_owner;

            int l_bone_count = a_skinning_data.BindPose.Count;
            m_bone_transforms = new Matrix[l_bone_count];
            m_world_transforms = new Matrix[l_bone_count];
            m_skin_transforms = new Matrix[l_bone_count];

            a_skinning_data.BindPose.CopyTo(m_bone_transforms, 0);
            UpdateWorldTransforms(Matrix.Identity);
            UpdateSkinTransforms();
        }

        /// <summary>
        /// Plays a_clip from its start.
        /// </summary>
        public void Start(EvAnimationClip a_clip)
        {
            m_current_clip = a_clip;
            m_current_time = TimeSpan.Zero;
            m_current_keyframe = 0;
            m_skinning_data.BindPose.CopyTo(m_bone_transforms, 0);
        }

        /// <summary>
        /// Plays the current clip again from its start.
        /// </summary>
        public void Restart()
        {
            Start(m_current_clip);
        }

        /// <summary>
        /// Advances the clip by a_time (or moves to a_time when a_relative_to_current_time is
        /// false) and recomputes every matrix with a_root_transform as the root's parent. The end
        /// event is raised last, so its handlers may start another clip.
        /// </summary>
        public void Update(TimeSpan a_time, bool a_relative_to_current_time, Matrix a_root_transform)
        {
            bool l_reached_end = UpdateBoneTransforms(a_time, a_relative_to_current_time);
            UpdateWorldTransforms(a_root_transform);
            UpdateSkinTransforms();

            if (l_reached_end)
            {
                m_current_clip.RaiseAnimationEnded(m_owner);
            }
        }

        /// <summary>
        /// Position of a bone of a_clip at a_time seconds, with a_root_transform as the root's
        /// parent. The player's own state is left unchanged.
        /// </summary>
        public Vector3 GetBoneTransformAtTime(EvAnimationClip a_clip, int a_bone_index, float a_time, Matrix a_root_transform)
        {
            Matrix[] l_bones = m_skinning_data.BindPose.ToArray();
            TimeSpan l_time = TimeSpan.FromSeconds(a_time);

            foreach (EvKeyframe l_keyframe in a_clip.Keyframes)
            {
                if (l_keyframe.Time > l_time)
                {
                    break;
                }
                l_bones[l_keyframe.Bone] = l_keyframe.Transform;
            }

            Matrix[] l_world = new Matrix[l_bones.Length];
            ComputeWorldTransforms(l_bones, l_world, a_root_transform);
            return l_world[a_bone_index].Translation;
        }

        /// <summary>
        /// Moves the current time and applies the keyframes up to it. Returns true when this step
        /// reached the end of the clip.
        /// </summary>
        private bool UpdateBoneTransforms(TimeSpan a_time, bool a_relative_to_current_time)
        {
            if (m_current_clip == null)
            {
                return false;
            }

            TimeSpan l_time = a_time;
            if (a_relative_to_current_time)
            {
                l_time += m_current_time;
            }

            bool l_reached_end = false;
            TimeSpan l_duration = m_current_clip.Duration;
            if (l_time >= l_duration)
            {
                if (m_current_clip.Loop)
                {
                    // A looping clip wraps and ends once per wrap.
                    l_time = (l_duration > TimeSpan.Zero) ? TimeSpan.FromTicks(l_time.Ticks % l_duration.Ticks) : TimeSpan.Zero;
                    l_reached_end = true;
                }
                else
                {
                    // A finished clip holds its last pose and ends only once.
                    l_reached_end = m_current_time < l_duration;
                    l_time = l_duration;
                }
            }

            // Going back in time replays the keyframes from the bind pose.
            if (l_time < m_current_time)
            {
                m_current_keyframe = 0;
                m_skinning_data.BindPose.CopyTo(m_bone_transforms, 0);
            }

            m_current_time = l_time;

            List<EvKeyframe> l_keyframes = m_current_clip.Keyframes;
            while (m_current_keyframe < l_keyframes.Count && l_keyframes[m_current_keyframe].Time <= m_current_time)
            {
                EvKeyframe l_keyframe = l_keyframes[m_current_keyframe];
                m_bone_transforms[l_keyframe.Bone] = l_keyframe.Transform;
                m_current_keyframe++;
            }

            return l_reached_end;
        }

        private void UpdateWorldTransforms(Matrix a_root_transform)
        {
            ComputeWorldTransforms(m_bone_transforms, m_world_transforms, a_root_transform);
        }

        private void UpdateSkinTransforms()
        {
            for (int l_bone = 0; l_bone < m_world_transforms.Length; l_bone++)
            {
                m_skin_transforms[l_bone] = m_skinning_data.InverseBindPose[l_bone] * m_world_transforms[l_bone];
            }
        }

        /// <summary>
        /// World matrix of each bone: its bone matrix times its parent's world matrix; the root's
        /// parent is a_root_transform.
        /// </summary>
        private void ComputeWorldTransforms(Matrix[] a_bones, Matrix[] a_world, Matrix a_root_transform)
        {
            for (int l_bone = 0; l_bone < a_bones.Length; l_bone++)
            {
                int l_parent = m_skinning_data.SkeletonHierarchy[l_bone];
                Matrix l_parent_world = (l_parent < 0) ? a_root_transform : a_world[l_parent];
                a_world[l_bone] = a_bones[l_bone] * l_parent_world;
            }
        }
    }
}
