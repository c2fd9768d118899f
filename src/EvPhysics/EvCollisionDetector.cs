/*
 * Narrow-phase collision tests between boxes, spheres and planes, each returning how many contacts
 * it added. Every test returns 0 at once when the shared EvCollisionData has no budget left, takes
 * world positions from the primitives' cached transforms (axis vector 3 is the centre), and
 * appends contacts through AddContacts with averaged friction and restitution. A plane has no
 * body, so plane tests pair the object with the values stored in the collision data.
 */
namespace Evolution.EvPhysics
{
    using Microsoft.Xna.Framework;

    internal class EvCollisionDetector
    {
        public static uint BoxAndHalfSpace(EvCollisionBox a_box,
            EvCollisionPlane a_plane,
            ref EvCollisionData a_data)
        {
            if (a_data.m_contacts_left <= 0)
                return 0;

            // The whole-box test runs first, so the eight corner checks are skipped for a box
            // lying entirely in front of the plane.
            if (IsBoxIntersectingHalfSpace(a_box, a_plane) == false)
                return 0;

            uint result = 0;
            for (uint corner_index = 0; corner_index < 8; corner_index++)
            {
                // Each row of m_half_sizes_array gives a corner's signs; multiplying by halfSize
                // and transforming gives that corner in world space.
                EvPhysicVector3 vertex = new EvPhysicVector3(m_half_sizes_array[corner_index][0],
                    m_half_sizes_array[corner_index][1], m_half_sizes_array[corner_index][2]);
                vertex.ComponentProductUpdate(ref a_box.halfSize);

                vertex = a_box.Transform.Transform(ref vertex);

                double vertexDistance = vertex * a_plane.m_normal;

                // A corner at or behind the plane becomes a contact with penetration offset minus
                // distance; with normal (0,1,0) and offset 0, a corner at y = -0.2 penetrates by
                // 0.2.
                if (vertexDistance <= a_plane.m_offset)
                {
                    EvContacts new_contact = new EvContacts();

                    new_contact.m_contact_point = a_plane.m_normal;
                    new_contact.m_contact_point *= (vertexDistance - a_plane.m_offset);
                    new_contact.m_contact_point = vertex;
                    new_contact.m_contact_normal = a_plane.m_normal;
                    new_contact.m_penetration = a_plane.m_offset - vertexDistance;

                    new_contact.SetBodyData(ref a_box.m_body,
                        (a_data.m_friction + a_box.Friction) / 2, (a_data.m_restitution + a_box.Restitution) / 2);

                    a_data.AddContacts(new_contact);
                    result++;

                    // Stops partway through the box once the budget runs out, so only some corners
                    // may be reported.
                    if (a_data.m_contacts_left == 0)
                        return result;
                }
            }

            return result;
        }

        public static uint BoxAndSphere(EvCollisionSphere a_sphere, EvCollisionBox a_box,
            ref EvCollisionData a_data)
        {
            if (a_data.m_contacts_left <= 0)
                return 0;

            EvPhysicVector3 centre = a_sphere.Transform.GetAxisVector(3);

            // In the box's local frame the box is axis-aligned and centred on the origin, and this
            // test rejects spheres that are clearly apart on any single axis.
            EvPhysicVector3 relCenter = a_box.Transform.TransformInverse(ref centre);
            if (System.Math.Abs(relCenter.X) - a_sphere.m_radius > a_box.halfSize.X ||
                    System.Math.Abs(relCenter.Y) - a_sphere.m_radius > a_box.halfSize.Y ||
                    System.Math.Abs(relCenter.Z) - a_sphere.m_radius > a_box.halfSize.Z)
            {
                return 0;
            }

            EvPhysicVector3 closestPt = new EvPhysicVector3();
            double dist;

            // Clamp each coordinate to the box.
            dist = relCenter.X;
            if (dist > a_box.halfSize.X) dist = a_box.halfSize.X;
            if (dist < -a_box.halfSize.X) dist = -a_box.halfSize.X;
            closestPt.X = dist;

            dist = relCenter.Y;
            if (dist > a_box.halfSize.Y) dist = a_box.halfSize.Y;
            if (dist < -a_box.halfSize.Y) dist = -a_box.halfSize.Y;
            closestPt.Y = dist;

            dist = relCenter.Z;
            if (dist > a_box.halfSize.Z) dist = a_box.halfSize.Z;
            if (dist < -a_box.halfSize.Z) dist = -a_box.halfSize.Z;
            closestPt.Z = dist;

            // Check we're in contact
            dist = (closestPt - relCenter).SquareMagnitude();
            // Squared lengths avoid a square root for misses; a distance exactly equal to the
            // radius still counts, with zero penetration.
            if (dist > a_sphere.m_radius * a_sphere.m_radius) return 0;

            // Compile the contact
            EvPhysicVector3 closestPtWorld = a_box.Transform.Transform(ref closestPt);

            EvContacts contact = new EvContacts();
            // The normal points from the closest box point toward the sphere centre.
            contact.m_contact_normal = centre - closestPtWorld;
            contact.m_contact_normal.Normalise();
            contact.m_contact_point = closestPtWorld;
            // Example: half-size 1, local centre (1.5,0,0) and radius 1 clamp to (1,0,0), giving a
            // squared distance of 0.25 and a penetration of 0.5. A centre inside the box clamps to
            // itself, so the penetration equals the radius.
            contact.m_penetration = a_sphere.m_radius - System.Math.Sqrt(dist);
            contact.SetBodyData(ref a_sphere.m_body, ref a_box.m_body,
                (a_box.Friction + a_sphere.Friction) / 2,
                (a_sphere.Restitution + a_box.Restitution) / 2, EContactType.SPHERE_BOX_CONTACT);
            a_data.AddContacts(contact);

            return 1;
        }

        public static uint SphereAndSphere(EvCollisionSphere a_sphere, EvCollisionSphere an_other,
            ref EvCollisionData a_data)
        {
            if (a_data.m_contacts_left <= 0)
                return 0;

            EvPhysicVector3 l_position_a = a_sphere.Transform.GetAxisVector(3);
            EvPhysicVector3 l_position_b = an_other.Transform.GetAxisVector(3);

            EvPhysicVector3 l_midline = l_position_a - l_position_b;
            double l_size = l_midline.Magnitude();

            double l_sizes = a_sphere.m_radius + an_other.m_radius;

            // Coincident centres give no direction and are skipped; spheres whose centre distance
            // equals the sum of the radii give no contact.
            if (l_size <= 0.0f || l_size >= l_sizes)
                return 0;

            EvPhysicVector3 l_normal = l_midline * (1.0f / l_size);

            EvContacts contact = new EvContacts();
            contact.m_contact_normal = l_normal;
            // The normal points from the second sphere toward the first, and the point lies
            // halfway between the centres; radii 1 and 1 with centres 1.5 apart give a penetration
            // of 0.5.
            contact.m_contact_point = l_position_a - (l_midline * 0.5);
            contact.m_penetration = l_sizes - l_size;

            contact.SetBodyData(ref a_sphere.m_body, ref an_other.m_body,
                (a_sphere.Friction + an_other.Friction) / 2,
                (a_sphere.Restitution + an_other.Restitution) / 2, EContactType.SPHERE_SPHERE_CONTACT);
            a_data.AddContacts(contact);

            return 1;
        }

        public static uint SphereAndHalfSpace(EvCollisionSphere a_sphere,
            EvCollisionPlane a_plane, ref EvCollisionData a_data)
        {
            if (a_data.m_contacts_left <= 0)
                return 0;

            EvPhysicVector3 position = a_sphere.Transform.GetAxisVector(3);

            // Height of the sphere's lowest point above the plane along the normal; a negative
            // value is the penetration depth.
            double ballDistance =
                a_plane.m_normal * position -
                a_sphere.m_radius - a_plane.m_offset;

            if (ballDistance >= 0)
                return 0;

            EvContacts contact = new EvContacts();
            contact.m_contact_normal = a_plane.m_normal;
            contact.m_penetration = -ballDistance;
            // ballDistance + radius is the centre's height above the plane, so this projects the
            // centre onto the plane; normal (0,1,0), offset 0, centre at y = 0.5 and radius 1 give
            // a penetration of 0.5 and a contact at y = 0.
            contact.m_contact_point =
                position - a_plane.m_normal * (ballDistance + a_sphere.m_radius);
            contact.SetBodyData(ref a_sphere.m_body, (a_data.m_friction + a_sphere.Friction) / 2,
                (a_data.m_restitution + a_sphere.Restitution) / 2);
            a_data.AddContacts(contact);

            return 1;
        }

        public static double TransformToAxis(EvCollisionBox a_box, EvPhysicVector3 an_axis)
        {
            // The box's half-extent along an_axis: each half-size times the absolute dot product
            // of an_axis with that box axis; when an_axis is box axis 0 and the axes are
            // orthonormal, the result is halfSize.X.
            return a_box.halfSize.X * System.Math.Abs(an_axis * a_box.GetAxisVector(0)) +
                a_box.halfSize.Y * System.Math.Abs(an_axis * a_box.GetAxisVector(1)) +
                a_box.halfSize.Z * System.Math.Abs(an_axis * a_box.GetAxisVector(2));
        }

        public static bool IsBoxIntersectingHalfSpace(EvCollisionBox a_box,
            EvCollisionPlane a_plane)
        {
            double projectedRadius = TransformToAxis(a_box, a_plane.m_normal);
            // True when the box's lowest extent along the normal reaches the offset, meaning some
            // part of the box is on or behind the plane.
            double boxDistance = a_plane.m_normal * a_box.GetAxisVector(3) - projectedRadius;
            return boxDistance <= a_plane.m_offset;
        }

        /// <summary>
        /// Signs of all eight corners of a unit box, one row per corner, with x alternating
        /// fastest.
        /// </summary>
        private static double[][] m_half_sizes_array = new double[][]{
            new double[]{ 1,  1,  1},
            new double[]{-1,  1,  1},
            new double[]{ 1, -1,  1},
            new double[]{-1, -1,  1},
            new double[]{ 1,  1, -1},
            new double[]{-1,  1, -1},
            new double[]{ 1, -1, -1},
            new double[]{-1, -1, -1}};
    }
}
