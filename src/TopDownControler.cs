/*
 * Moves a top-down player from the Xbox left stick, or from keyboard keys when the stick is at
 * rest, and sets idle and forward/backward animator states. The horizontal position between two
 * markers becomes a ratio for the shared scrolling object. The position is then clamped to four
 * markers and the input is blended into the Rigidbody2D velocity, and nothing moves until
 * scrolling has started.
 */
using UnityEngine;
using UnityEngine.UI;
using XboxCtrlrInput;

public class TopDownControler : MonoBehaviour 
{
    public XboxController m_Controller;

    public float m_Speed = 100f;
    public Transform m_MaxX;
    public Transform m_MinX;
    public Transform m_MaxY;
    public Transform m_MinY;
    Rigidbody2D m_RigidBody;
    public Animator m_PlayerDisplayAnimator;

    void Awake()
    {
        // The body must be on the same GameObject, because ManageMove writes its velocity on every
        // frame.
        m_RigidBody = GetComponent<Rigidbody2D>();
    }


    /// <summary>
    /// Last call's horizontal input, so the forward/backward triggers fire only when the stick
    /// crosses ±0.1, not on every frame it is held.
    /// </summary>
    private float _PrevX;
    void ManageMove()
    {
        float XAxis = XCI.GetAxis(XboxAxis.LeftStickX, m_Controller);
        float YAxis = XCI.GetAxis(XboxAxis.LeftStickY, m_Controller);

        var TotMove = Mathf.Abs(XAxis) + Mathf.Abs(YAxis);
        if (TotMove < 0.1f)
        {
            this.m_PlayerDisplayAnimator.SetBool("IsIdle", true);
        }

        // When the stick sum is under 0.1, the keys fully replace the stick values; Q/A and Z/W
        // cover both letter layouts alongside the arrows.
        if (TotMove < 0.1f) // Input pad is not enough I want keyboard ok
        {
            XAxis = 0;
            YAxis = 0;

            bool Left = Input.GetKey(KeyCode.LeftArrow) ||Input.GetKey(KeyCode.Q) ||Input.GetKey(KeyCode.A);
            bool Right = Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D);
            bool Up = Input.GetKey(KeyCode.UpArrow) ||Input.GetKey(KeyCode.Z)||Input.GetKey(KeyCode.W);
            bool Down = Input.GetKey(KeyCode.DownArrow)||Input.GetKey(KeyCode.S);

            if(Left) 
            {
                XAxis--;
            }
            if(Right)
            {
                XAxis++;
            }

            if(Up)
            {
                YAxis++;
            }
            if(Down)
            {
                YAxis--;
            }

            // Two keys held together give (±1, ±1), and halving turns that into (±0.5, ±0.5).
            // Keyboard input never reaches the animator branches below, because they are else-ifs
            // of this block.
            if(Mathf.Abs(XAxis) > 0.5f  && Mathf.Abs(YAxis) > 0.5f)
            {
                XAxis /= 2f;
                YAxis /= 2f;
            }
        }
        else if (XAxis >= 0.1f)
        {
            if (_PrevX < 0.1f)
            {
                this.m_PlayerDisplayAnimator.SetTrigger("GoForward");
                this.m_PlayerDisplayAnimator.SetBool("IsIdle", false);
            }
        }
        else if(XAxis <= -0.1f)
        {
            if (_PrevX > -0.1f)
            {
                this.m_PlayerDisplayAnimator.SetTrigger("GoBackward");
                this.m_PlayerDisplayAnimator.SetBool("IsIdle", false);
            }
        }
        _PrevX = XAxis;





        // For example, MinX at -5, MaxX at 5 and the player at 0 give 0.5. The value is not
        // clamped, so it leaves the 0–1 range while the player is past a marker.
        var PosModif = (transform.position.x - m_MinX.position.x) / (m_MaxX.position.x - m_MinX.position.x);
        Scrolling.INSTANCE.SetSpeedRatio(PosModif);
        // Each edge check zeroes only the input pushing further out and snaps the position onto
        // the marker, so input back toward the play area still works.
        if (transform.position.x >= m_MaxX.position.x)
        {
            if(XAxis > 0)
            {
                XAxis = 0;
            }
            Vector2 TruTrans = transform.position;
            TruTrans.x = m_MaxX.position.x;
            transform.position = TruTrans;
        }
        if (transform.position.x <= m_MinX.position.x)
        {
            if (XAxis < 0)
            {
                XAxis = 0;
            }
            Vector2 TruTrans = transform.position;
            TruTrans.x = m_MinX.position.x;
            transform.position = TruTrans;
        }
        if (transform.position.y >= m_MaxY.position.y)
        {

            if (YAxis > 0)
            {
                YAxis = 0;
            }
            Vector2 TruTrans = transform.position;
            TruTrans.y = m_MaxY.position.y;
            transform.position = TruTrans;
        }
        if (transform.position.y <= m_MinY.position.y)
        {
            if (YAxis < 0)
            {
                YAxis = 0;
            }
            Vector2 TruTrans = transform.position;
            TruTrans.y = m_MinY.position.y;
            transform.position = TruTrans;
        }

        Vector2 curvals = m_RigidBody.velocity;
        // Lerp(target, current, 0.8) keeps 80% of the current velocity and adds 20% of the target.
        // With m_Speed 100, deltaTime 0.02 and full input the target is 2, so from rest the
        // velocity becomes 0.4.
        curvals.x = Mathf.Lerp(m_Speed * Time.deltaTime * XAxis, curvals.x, 0.8f);
        curvals.y = Mathf.Lerp(m_Speed * Time.deltaTime * YAxis, curvals.y, 0.8f);
        m_RigidBody.velocity = curvals;

    }

    /// <summary>
    /// Turns the body only when the right stick is pushed far (|x|+|y| above 0.9). Subtracting 90
    /// degrees points the local up axis along the stick, so stick (1,0) gives -90.
    /// </summary>
    void ManageLook() 
    {
        float XAxis = XCI.GetAxis(XboxAxis.RightStickX, m_Controller);
        float YAxis = XCI.GetAxis(XboxAxis.RightStickY, m_Controller);

       


        float TotAxis = Mathf.Abs(XAxis) + Mathf.Abs(YAxis);
        if (TotAxis > 0.9f)
        {
            Vector3 angles = new Vector3(0, 0, Mathf.Atan2(YAxis, XAxis)*180/Mathf.PI);
            angles.z -= 90;
            transform.eulerAngles = angles;
        }


    }


	// Update is called once per frame
	void Update () 
    {
        if (!Scrolling.INSTANCE.m_Started)
            return;

        ManageMove();
	}
}
