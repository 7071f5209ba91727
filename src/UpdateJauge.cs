/*
 * Stretches the gauge object vertically to the given scale, keeping its x and z scale at 1.
 */
using UnityEngine;

public class UpdateJauge : MonoBehaviour 
{
    public GameObject m_Jauge;
    public void SetJaugeScale(float scale)
    {
        m_Jauge.transform.localScale = new Vector3(1,scale,1);
    }
}
