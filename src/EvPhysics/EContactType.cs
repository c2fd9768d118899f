namespace Evolution.EvPhysics
{
    /// <summary>
    /// The kind of contact the collision detector found; EvContacts.SetBodyData uses it to pick
    /// the collision event it raises.
    /// </summary>
    public enum EContactType
    {
        SPHERE_BOX_CONTACT,
        SPHERE_SPHERE_CONTACT,
        /// <summary>
        /// The name SetBodyData tests for ball-to-ball contacts; the same value as
        /// SPHERE_SPHERE_CONTACT, which the detector passes.
        /// </summary>
        SPHERE_CONTACT = SPHERE_SPHERE_CONTACT,
    }
}
