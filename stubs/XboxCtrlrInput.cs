// Stand-in for the XboxCtrlrInput pad library, which is not on these machines: the host sets the
// axes, and every axis reads 0 until set.
using System.Collections.Generic;

namespace XboxCtrlrInput
{
    public enum XboxController
    {
        Any
    }

    public enum XboxAxis
    {
        LeftStickX, LeftStickY, RightStickX, RightStickY
    }

    /// <summary>
    /// The pad's axes, as the host holds them.
    /// </summary>
    public static class XCI
    {
        static Dictionary<XboxAxis, float> m_Axes = new Dictionary<XboxAxis, float>();

        public static float GetAxis(XboxAxis axis, XboxController controller)
        {
            return m_Axes.GetValueOrDefault(axis);
        }

        public static void SetAxis(XboxAxis axis, float value)
        {
            m_Axes[axis] = value;
        }
    }
}
