namespace Evolution.EvPhysics
{
    /// <summary>
    /// A force that EvForceManager applies to a registered body at every physics step.
    /// </summary>
    public interface IEvForce
    {
        void UpdateForce(EvRigidBody a_body, double a_dtime);
    }
}
