// Stand-in for XNA 3.1: Ray.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Ray
    {
        public Vector3 Position;
        public Vector3 Direction;

        public Ray(Vector3 position, Vector3 direction)
        {
            Position = position;
            Direction = direction;
        }

        // Distance t along the ray (point = Position + t * Direction) to where it enters the
        // sphere; 0 when it starts inside; null when it misses or the sphere is behind it.
        public float? Intersects(BoundingSphere sphere)
        {
            Vector3 toCenter = sphere.Center - Position;
            float radiusSquared = sphere.Radius * sphere.Radius;
            float distanceSquared = Vector3.Dot(toCenter, toCenter);
            if (distanceSquared <= radiusSquared)
            {
                return 0f;
            }
            float a = Vector3.Dot(Direction, Direction);
            float b = Vector3.Dot(toCenter, Direction);
            if (b < 0f)
            {
                return null;
            }
            float discriminant = b * b - a * (distanceSquared - radiusSquared);
            if (discriminant < 0f)
            {
                return null;
            }
            return (b - (float)Math.Sqrt(discriminant)) / a;
        }
    }
}
