/*
 * Gathers shared enums for shadows, alpha blending, bullets, bombs, collision results, difficulty,
 * game mode and alignment. It also declares a contract for enemies that have turrets.
 */
namespace sample
{
    public enum ShadowMode { OffScreenRendering = 0, Sprite = 1, None = 2 }
    public enum AlphaOptions { normal = 0, addition = 1, multiple = 2, inversedMultiple = 3, reverse = 4 }
    public enum EnBulletType { normal, large }

    enum BombType
    {
        small1 = 0,
    }

    internal enum ColType { NotCollisioned = 0, Collisioned = 1, NotDamaged = 2, Damaged = 3, Destroyed = 4 }
    internal enum GameLevel { Easy = 0, Normal = 1, Hard = 2 }
    internal enum GameMode { Play = 0, Practice = 1, Replay = 2 }

    /// <summary>
    /// Position and angle are reported as separate floats, not as the PointF and Angle types used
    /// elsewhere.
    /// </summary>
    internal interface IEnemyHavingTurrets
    {
        float getX();
        float getY();
        float getAngle();
    }

    internal enum Align { left, center, right };
}
