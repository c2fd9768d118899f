using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace EvolvA
{
    /// <summary>
    /// A keyframed skinned-animation clip, read from XML. Keyframes are listed in time order and
    /// the duration is given in seconds. One clip object is shared by every model instance that
    /// plays it, and so are the handlers of its end event.
    /// </summary>
    public class EvAnimationClip
    {
        [XmlElement("Duration")]
        public double DurationInSeconds;

        public List<EvKeyframe> Keyframes = new List<EvKeyframe>();

        /// <summary>
        /// Set to the asset name after the load.
        /// </summary>
        public string ClipName;

        /// <summary>
        /// True: playback wraps at the end; false: it stops on the last pose.
        /// </summary>
        public bool Loop;

        /// <summary>
        /// Raised by the animation player each time playback reaches the end of the clip.
        /// </summary>
        public event AnimationEventHandler NewAnimationEndedEvents;

        [XmlIgnore]
        public TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(DurationInSeconds); }
        }

        internal void RaiseAnimationEnded(object an_owner)
        {
            if (NewAnimationEndedEvents != null)
            {
                NewAnimationEndedEvents(this, new EvAnimationEventArgs(an_owner));
            }
        }
    }
}
