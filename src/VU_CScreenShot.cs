/*
 * On a key press, saves a screenshot named from the UTC time with colons, slashes and spaces
 * replaced. The frame count is appended so shots taken within the same second get different names.
 */
using UnityEngine;

public class VU_CScreenShot : MonoBehaviour 
{
    public KeyCode m_Key = KeyCode.F12;
	void Update () 
    {
	    if(Input.GetKeyDown(m_Key))
        {
            string date = System.DateTime.UtcNow.ToString();
            date = date.Replace(":", "-");
            date = date.Replace("/", "-");
            date = date.Replace("\\", "-");
            date = date.Replace(" ", "_");
            date = date +"_" + Time.frameCount;
            Application.CaptureScreenshot(date + ".jpg");
        }
	}
}
