/*
 * Wraps an animation clip that is loaded by name from the content animation directory. The
 * constructor loads the clip immediately and registers the wrapper with Evolution when a content
 * manager is given. Loop is write-only and passes straight through to the clip.
 */
#region Usings
using System;
using Microsoft.Xna.Framework.Content;
using System.IO;

using Evolution.EvHelpers;
using EvolvA;
#endregion

namespace Evolution.EvGraphics
{
    /// <summary>
    /// Wrapper class for an animation clip
    /// </summary>
    class EvAnimation : IEvGraphicContent, IDisposable
    {

        #region Fields
        protected EvAnimationClip m_animation;

        protected string m_animation_name = "";
        #endregion

        #region Properties
        public EvAnimationClip Clip
        {
            get { return m_animation; }

        }

        public bool Loop
        {
            set
            {
                m_animation.Loop = value;
            }
        }
        #endregion

        public EvAnimation(string an_animation_name, ContentManager a_content)
        {
            m_animation_name = an_animation_name;

            // Load runs before the null check below. A null content manager therefore throws
            // NullReferenceException from inside Load, and registration is never reached.
            Load(a_content);

            if (a_content != null)
            {
                Evolution.RegisterGraphicContent(this);
            }
        }

        public virtual void Load(ContentManager a_content)
        {
            string animation_path = Path.Combine(EvDirectories.ContentAnimationDirectory, m_animation_name);

            if (a_content == null)
            {
                throw new NullReferenceException();
            }

            m_animation = a_content.Load<EvAnimationClip>(animation_path);
            // The clip's ClipName is overwritten with the name passed to the constructor.
            m_animation.ClipName = m_animation_name;
        }

        /// <summary>
        /// Dispose only drops this wrapper's reference to the clip.
        /// </summary>
        public virtual void Dispose()
        {
            if (m_animation != null)
            {
                m_animation = null;
            }
        }

    }
}
