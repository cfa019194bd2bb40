/*
 * Quality levels, from Mobile through Standard to the SM3 variants.
 */
namespace AmplifyMotion
{
    public enum Quality
    {
        Mobile,
        Standard,
        Standard_SM3,
        SoftEdge_SM3
    }
}
