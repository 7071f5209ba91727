using UnityEngine;

/// <summary>
/// Scrolls the level towards the player along -X from the start of the scene; the nearer the ship
/// is to the right bound, the faster it goes.
/// </summary>
public class Scrolling : MonoBehaviour
{
    public static Scrolling INSTANCE;

    public bool m_Started;
    public float m_MinSpeed = 1f;
    public float m_MaxSpeed = 5f;
    float m_SpeedRatio;

    void Awake()
    {
        INSTANCE = this;
    }

    void Start()
    {
        m_Started = true;
    }

    public void SetSpeedRatio(float ratio)
    {
        m_SpeedRatio = ratio;
    }

    void Update()
    {
        if (!m_Started)
            return;

        // Lerp clamps the ratio, so a ship past a bound scrolls at the min or max speed.
        Vector3 TruTrans = transform.position;
        TruTrans.x -= Mathf.Lerp(m_MinSpeed, m_MaxSpeed, m_SpeedRatio) * Time.deltaTime;
        transform.position = TruTrans;
    }
}
