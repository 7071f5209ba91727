using UnityEngine;

/// <summary>
/// The ship's gun: it cannot shoot while a BLOCK_RAY wall overlaps it.
/// </summary>
public class GunCOllider : MonoBehaviour
{
    public static GunCOllider INSTANCE;

    public float m_Radius = 0.1f;
    int m_LayerWalls;

    void Awake()
    {
        INSTANCE = this;
        m_LayerWalls = 1 << LayerMask.NameToLayer("BLOCK_RAY");
    }

    public bool CanShoot()
    {
        return !Physics2D.OverlapCircle(transform.position, m_Radius, m_LayerWalls);
    }
}
