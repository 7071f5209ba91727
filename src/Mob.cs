using UnityEngine;

/// <summary>
/// Anything with HP, the player included; it is destroyed once its HP is 0 or less.
/// </summary>
public class Mob : MonoBehaviour
{
    public bool m_IsPlayer;
    public float m_Hp = 10f;

    public float GetHp()
    {
        return m_Hp;
    }

    public void Hit(float damage)
    {
        m_Hp -= damage;
        if (m_Hp <= 0)
        {
            Destroy(gameObject);
        }
    }
}
