/*
 * Enemy kinds; KamikazeBuzzer comes first and so is the default value 0.
 */
namespace Oblerio
{
    public enum EnemyType
    {
        KamikazeBuzzer,
        Enemy02,
        Enemy03,
        Flyer01,
        Turret01,
        Enemy08,
        Enemy10,
        Enemy12,
        Jumper01,
        Enemy15
    }
}
