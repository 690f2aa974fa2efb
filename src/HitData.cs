/// <summary>
/// Holds one hit's damage, heavy-attack and block flags, and attack height.
/// </summary>
public class HitData
{
    public float damage;
    public bool isHeavyAttack;

    public bool block = false;

    //attackPos
    public enum AttackPos
    {
        High,
        Mid,
        Low
    }
    public AttackPos attackPos;

    //ctor
    public HitData(float damage)
    {
        // Other fields keep defaults: isHeavyAttack false, attackPos High (enum value zero).
        this.damage = damage;
    }
}
