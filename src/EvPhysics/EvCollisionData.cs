/*
 * Tracks the contact budget and the running count for one collision pass and writes each contact
 * into EvPhysicWorld.m_contacts at the next index. It also carries the friction and restitution
 * that the half-space tests average with each object's own values.
 */
namespace Evolution.EvPhysics
{
    
    internal class EvCollisionData
    {
        public uint m_contacts_left;
        public uint m_contacts_count;
        public double m_friction;
        public double m_restitution;
        public double m_tolerance;

        public bool HasMoreContacts()
        {
            return (m_contacts_left > 0);
        }

        public void Reset(uint a_max_contacts)
        {
            m_contacts_left = a_max_contacts;
            m_contacts_count = 0;
        }

        public void AddContacts(EvContacts a_contact)
        {
            // Does not check the budget itself; the detector methods test m_contacts_left before
            // adding.
            EvPhysicWorld.m_contacts[m_contacts_count] = a_contact;
            m_contacts_left--;
            m_contacts_count++;
        }
    }
}
