using UnityEngine;

/// <summary>
/// A laser button: each damaging hit switches its target on or off, such as a door that blocks the
/// beam.
/// </summary>
public class ActivateWithLaser : MonoBehaviour
{
    public GameObject m_Target;

    public void HitByLaser()
    {
        m_Target.SetActive(!m_Target.activeSelf);
    }
}
