/*
 * Origins a hit can come from: player, enemy, explosion or environment laser.
 */
namespace Oblerio
{
    public enum HitSourceType
    {
        PlayerShoot,
        EnemyShoot,
        Explosion,
        EnvironmentLaser
    }
}
