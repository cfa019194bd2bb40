/*
 * Kinds of object, from None through solid, skinned, cloth and particle.
 */
namespace AmplifyMotion
{
    public enum ObjectType
    {
        None,
        Solid,
        Skinned,
        Cloth,
        Particle
    }
}
