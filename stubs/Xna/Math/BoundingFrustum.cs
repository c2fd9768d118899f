// Stand-in for XNA 3.1: BoundingFrustum (the game only builds and keeps one).
using System;

namespace Microsoft.Xna.Framework
{
    public class BoundingFrustum
    {
        public BoundingFrustum(Matrix value)
        {
        }
    }
}
