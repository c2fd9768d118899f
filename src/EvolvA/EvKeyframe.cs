using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace EvolvA
{
    /// <summary>
    /// One keyframe of an EvAnimationClip: from Time on, Bone takes Transform, relative to its
    /// parent bone. In XML the time is given in seconds.
    /// </summary>
    public class EvKeyframe
    {
        public int Bone;

        [XmlElement("Time")]
        public double TimeInSeconds;

        public Matrix Transform;

        [XmlIgnore]
        public TimeSpan Time
        {
            get { return TimeSpan.FromSeconds(TimeInSeconds); }
        }
    }
}
