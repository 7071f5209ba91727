/*
 * Shows the player mob's HP, rounded to a whole number, in the Text on this GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdatePlayerHpDisplayText : MonoBehaviour
{
    public Mob m_PlayerMob;

    public void UpdateText()
    {
        GetComponent<Text>().text = m_PlayerMob.GetHp().ToString("F0");
    }
}
