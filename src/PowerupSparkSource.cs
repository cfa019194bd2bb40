/*
 * A PoolItem subclass whose only added member is an empty Start.
 */
namespace Oblerio
{
    public class PowerupSparkSource : PoolItem
    {
        void Start()
        {
		
        }
    }
}
