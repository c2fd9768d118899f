// Stand-in for XNA 3.1: BoundingSphere.
using System;

namespace Microsoft.Xna.Framework
{
    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius)
        {
            Center = center;
            Radius = radius;
        }

        // The smallest sphere holding both spheres.
        public static BoundingSphere CreateMerged(BoundingSphere original, BoundingSphere additional)
        {
            Vector3 offset = additional.Center - original.Center;
            float distance = offset.Length();
            if (distance + additional.Radius <= original.Radius)
            {
                return original;
            }
            if (distance + original.Radius <= additional.Radius)
            {
                return additional;
            }
            // The merged sphere spans from the far side of the original to the far side of the
            // additional sphere along the line through both centres.
            float radius = (distance + original.Radius + additional.Radius) * 0.5f;
            Vector3 direction = offset / distance;
            return new BoundingSphere(original.Center + direction * (radius - original.Radius), radius);
        }
    }
}
