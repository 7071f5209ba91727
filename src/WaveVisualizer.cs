/*
 * Draws laser beams as LineRenderer points sampled along a WaveData curve, one point per m_Step of
 * sample time. WaveDisplay only lays out a fixed number of points. A main WaveVisualizer beam is
 * drawn by its caller and grows with each call, and SetDamaging(true) spawns a fading damaging
 * copy of it. Residual copies clone this GameObject and run themselves. Beams are cut at blocking
 * colliders and hit mobs or activable objects along their points, and copies destroy themselves
 * once faded or consumed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WaveDisplay : MonoBehaviour
{
    public LineRenderer m_LineRenderer;
    public float m_Step;
    public float m_LengthMax;
    int m_MaxElements;

    public float m_StartX;
    public float m_EndX;
    void Start()
    {
        this.m_LineRenderer = GetComponent<LineRenderer>();
        // The point count comes from length and step; for example, length 10 with step 0.1 gives
        // 100 points.
        this.m_MaxElements = (int)(this.m_LengthMax / this.m_Step);
        this.m_EndX = m_MaxElements;
        this.m_LineRenderer.numPositions = m_MaxElements;
    }

    public void UpdateDisplay(WaveData wave)
    {
        for (int i = 0; i < this.m_LineRenderer.numPositions; i++)
        {
            Vector2 ToAdd = wave.GetPosForTime(this.m_Step * (i + m_StartX));
            this.m_LineRenderer.SetPosition(i, ToAdd);
        }
    }

    public void UpdateLength(float Start, float End)
    {
        // This works out to End minus Start in whole points: with 100 max points, Start 20 and End
        // 80, the line keeps 60.
        this.m_LineRenderer.numPositions = m_MaxElements - (int)(Start) - (m_MaxElements- (int)End);
    }


}

public class WaveVisualizer : MonoBehaviour
{
    /// <summary>
    /// Set on copies made by GenerateSplineDamaging. For these, Start leaves the point count alone,
    /// SetDamaging(false) destroys them, and Update shrinks them only when
    /// m_ReduceOverTimeIfREsidual is set.
    /// </summary>
    public bool m_IsJustResidualLaser;

    public GameObject m_LaserSound;


    public LineRenderer m_LineRenderer;

    public Material m_MatDisabled;
    public Material m_MatEnabled;
    public Vector2 m_SizesOnOff = new Vector2(0.05f, 0.25f);

    public Color m_DamagingColor;
    public Color m_BaseColor;
    bool m_IsDamaging = false;
    public bool m_DoDamage = false;

    public float m_Step;
    public float m_LengthMax;
    public WaveData m_CurData;

    public float m_AmplitudeSpeedMult = 2f;

    public float m_ResidualLaserDecreaseSpeed = 750f;

    public WaveData m_ResidualWaveData;
    /// <summary>
    /// Set on copies that Update drives through UpdateDisplayResidual; UpdateDisplay also stops
    /// growing such a beam and slides its start forward instead.
    /// </summary>
    public bool m_IsResidualLaser;

    public float m_DamagePerSec = 1f;
    /// <summary>
    /// Offset, in points, of the first drawn point: point i is sampled at time m_Step * (i +
    /// m_StartX).
    /// </summary>
    public float m_StartX;

    int m_MaxElements;
    public float m_ElementsAddSpeed = 5f;
    int m_TrueMaxElement;
    float m_CurElementCount;
    float m_PrevElementsCount;

    /// <summary>
    /// Front edge of a residual beam, in the same point units as m_StartX.
    /// </summary>
    public float m_MaxX;

    public int m_StartElemCount = 0;


    int m_LayerButtons, m_LayerWalls;

    public bool m_ReduceOverTimeIfREsidual = false;

    /// <summary>
    /// A residual beam keeps its renderer hidden on its first UpdateDisplayResidual call and
    /// enables it from the second call on.
    /// </summary>
    int _FrameBeforeEnable = 1;

    int[] m_HitLayersToCheck = new int[4] { 14, 13, 11, 10 };

    public float m_DamagingTime = 0.5f;

    public void GenerateSplineDamaging()
    {
        Instantiate(m_LaserSound);
        // The clone's own Start runs later and, because of the flag set below, leaves the point
        // count drawn here in place.
        var ResidualObject = Instantiate(gameObject);
        var Comp = ResidualObject.GetComponent<WaveVisualizer>();
        Comp.m_ResidualWaveData = new WaveData(m_CurData);
        Comp.m_IsJustResidualLaser = true;
        Comp.UpdateDisplaySimple(Comp.m_ResidualWaveData,false);
        Comp.StartDamagingFadeOut();
    }

    /// <summary>
    /// Shows the beam at its "on" width in the damaging colour. CRSetDamaging then narrows it to
    /// zero over m_DamagingTime and ends it through SetDamaging(false).
    /// </summary>
    public void StartDamagingFadeOut()
    {
        m_LineRenderer.material = m_MatEnabled;
        m_LineRenderer.material.SetColor("_TintColor", m_DamagingColor);
        m_LineRenderer.widthMultiplier = m_SizesOnOff.y;
        StartCoroutine(CRSetDamaging());
    }

    public void SetDamaging(bool Damaging)
    {
        // StartCoroutine runs the flag-setting part at once, so m_IsDamaging is already true for
        // any UpdateDisplaySimple call later this frame; it clears at the end of the frame.
        if (Damaging)
        {
            StartCoroutine(CRDamagingForOneFrame());
            GenerateSplineDamaging();
        }
        // A false value only removes just-residual copies; on the main beam it does nothing.
        if(!Damaging && m_IsJustResidualLaser)
        {
            Destroy(gameObject);
        }

    }

    IEnumerator CRDamagingForOneFrame()
    {
        m_IsDamaging = true;
        yield return new WaitForEndOfFrame();
        m_IsDamaging = false;
    }

    IEnumerator CRSetDamaging(bool updatedisplay = true)
    {

        float _TimeLeft = m_DamagingTime;
        while (_TimeLeft > 0)
        {
            _TimeLeft -= Time.deltaTime;
            if (updatedisplay)
            {
                // The width shrinks linearly: with m_DamagingTime 0.5 and 0.25 s left, it is half
                // of m_SizesOnOff.y.
                m_LineRenderer.widthMultiplier = m_SizesOnOff.y * (_TimeLeft / m_DamagingTime);
            }
            yield return new WaitForEndOfFrame();
        }

        SetDamaging(false);
    }

    void Start()
    {
        // Shifting the layer index gives a single-layer mask for the Physics2D queries.
        m_LayerWalls = 1 << LayerMask.NameToLayer("BLOCK_RAY");
        m_LayerButtons = 1 << LayerMask.NameToLayer("ACTIVABLE");
        m_LineRenderer = GetComponent<LineRenderer>();
        this.m_BaseColor = m_LineRenderer.material.GetColor("_TintColor");
        this.m_MaxElements = (int)(this.m_LengthMax / this.m_Step);
        // Just-residual copies keep the points set by GenerateSplineDamaging, while other beams
        // start full or at m_StartElemCount.
        if (!this.m_IsJustResidualLaser)
        {
            if (m_StartElemCount == 0)
            {
                this.m_LineRenderer.numPositions = m_MaxElements;
            }
            else
            {
                this.m_LineRenderer.numPositions = m_StartElemCount;
            }
        }
    }



    public void UpdateDisplaySimple(WaveData wave, bool Decrease =false)
    {
        m_CurData = wave;
                List<Collider2D> Hitted = new List<Collider2D>(); 
        if (Decrease)
        {
            // Sliding the start forward consumes the beam from its tail, and m_TrueMaxElement
            // below shrinks with it.
            m_StartX += Time.deltaTime * m_ResidualLaserDecreaseSpeed;
        }
        bool StopOn = false;
        int i = 0;
        this.m_TrueMaxElement = m_MaxElements - (int)m_StartX;



        if (this.m_LineRenderer.numPositions < this.m_TrueMaxElement)
        {

            float ModifWaveSpeed = 1;
            if (wave.m_Amplitude < 1)
            {
                ModifWaveSpeed = 1f;
            }

            // ModifWaveSpeed is 1 in every case, so this adds m_ElementsAddSpeed *
            // m_AmplitudeSpeedMult points per second: 5 * 2 * 0.02 s = 0.2 per frame. The float
            // keeps the fractions so they add up across frames.
            this.m_CurElementCount += m_ElementsAddSpeed * Time.deltaTime / (ModifWaveSpeed/ this.m_AmplitudeSpeedMult);
            this.m_LineRenderer.numPositions = (int)this.m_CurElementCount;
        }
        // While the gun cannot shoot, the main beam shows no points and tests no hits.
        if (!this.m_IsJustResidualLaser && !GunCOllider.INSTANCE.CanShoot())
        {
            this.m_LineRenderer.numPositions = 0;
        }

        for (int i2 = 0; i2 < this.m_LineRenderer.numPositions; i2++)
        {
            Vector2 PosWave = wave.GetPosForTime(this.m_Step * (i2 + m_StartX));
            // A wall within one step of a point stops the beam, and StopOn stays true for the rest
            // of the call.
            var GotMask = Physics2D.OverlapCircle(PosWave, m_Step, this.m_LayerWalls);
            if (GotMask)
            {
                StopOn = true;
            }

            if (m_IsDamaging)
            {
                var Hitd = Physics2D.OverlapCircleAll(PosWave, m_Step, this.m_LayerButtons);
                foreach (var v in Hitd)
                {
                    // Each activable collider is kept once, so HitByLaser fires once per call
                    // however many points overlap it.
                    if (!Hitted.Contains(v))
                    {
                        Hitted.Add(v);
                    }
                }
            }
            if (StopOn)
            {
                i = i2 + 1;
                // Cutting the count to i2 + 1 keeps this point and ends the loop, whose bound
                // reads numPositions. Resetting m_CurElementCount makes growth resume from the
                // wall.
                this.m_LineRenderer.numPositions = i;
                this.m_CurElementCount = this.m_LineRenderer.numPositions;
            }
            this.m_LineRenderer.SetPosition(i2, PosWave);
        }
        this.m_PrevElementsCount = this.m_CurElementCount;

        if (m_IsDamaging)
        {
            foreach (var col in Hitted)
            {
                var GotAct = col.GetComponent<ActivateWithLaser>();
                if (GotAct != null)
                {
                    GotAct.HitByLaser();
                }
            }
        }
    }



    public void UpdateDisplayResidual(WaveData wave)
    {
        if(_FrameBeforeEnable <= 0)
        {
            this.m_LineRenderer.enabled = true;
        }
        else { _FrameBeforeEnable--; }
        this.m_CurElementCount = this.m_LineRenderer.numPositions;
        bool StopOn = false;
        int i = 0;

        // Both edges advance at their speed times m_AmplitudeSpeedMult divided by the amplitude,
        // so taller waves advance more slowly. With amplitude 2 and multiplier 2, they move at the
        // plain speed.
        this.m_MaxX += m_ElementsAddSpeed * Time.deltaTime / (wave.m_Amplitude / m_AmplitudeSpeedMult);
        this.m_StartX += m_ResidualLaserDecreaseSpeed * Time.deltaTime / (wave.m_Amplitude / m_AmplitudeSpeedMult);

        // Once the tail passes the full length nothing is left to draw, so the copy removes
        // itself.
        if (this.m_StartX >= this.m_MaxElements)
        {
            Destroy(gameObject);
            return;
        }

        for (int i2 = 0; i2 < this.m_LineRenderer.numPositions; i2++)
        {
            if (i2 + m_StartX >= this.m_MaxX)
            {
                StopOn = true;
            }
            else
            {
                Vector2 PosWave = wave.GetPosForTime(this.m_Step * (i2 + m_StartX));

                Collider2D[] HitColls = Physics2D.OverlapCircleAll(PosWave, 0.01f);
                foreach (Collider2D c in HitColls)
                {
                    if (c.gameObject.layer == 10)
                    {
                        StopOn = true;
                    }
                    Mob Gotmob = c.gameObject.GetComponent<Mob>();
                    // Damage is applied once per overlapping point, so a non-player mob covered by
                    // three points takes three times m_DamagePerSec * deltaTime this frame.
                    if (Gotmob != null && !Gotmob.m_IsPlayer && m_DoDamage)
                    {
                        Gotmob.Hit(m_DamagePerSec * Time.deltaTime);
                        
                    }

                }

                
                        


                this.m_LineRenderer.SetPosition(i2,  PosWave);
            }
            if (StopOn)
            {
                // A point past the front is dropped (count i2), while a layer-10 hit keeps the
                // hitting point (count i2 + 1). The count only shrinks in this method.
                i = (i2 + m_StartX >= this.m_MaxX) ? i2 : i2 + 1;
                this.m_LineRenderer.numPositions = i;
                this.m_CurElementCount = this.m_LineRenderer.numPositions;
            }
        }
        this.m_PrevElementsCount = this.m_CurElementCount;
    }

    void GenerateWaveFromPos(int startIndex, WaveData wave, int MaxElem)
    {
        var ResidualObject = Instantiate(gameObject);
        var Comp = ResidualObject.GetComponent<WaveVisualizer>();
        Comp.m_ResidualWaveData = new WaveData(wave);
        Comp.m_IsResidualLaser = true;
        Comp.m_StartX = startIndex;
        // numPositions is cleared here and m_StartElemCount is set below; the clone's Start, which
        // runs later, turns that value into its point count.
        Comp.m_CurElementCount = MaxElem;
        Comp.m_LineRenderer.numPositions = 0;
        Comp.m_LineRenderer.enabled = false;
        Comp.m_MaxX = MaxElem;

        Comp.m_StartElemCount = MaxElem - startIndex;
    }

    /// <summary>
    /// Returns the first index from startIndex whose point touches no layer-10 collider, or _MaxId
    /// if every point does or the range is empty. For example, with points 3 and 4 blocked and 5
    /// free, it returns 5.
    /// </summary>
    public int GetNotHitPos(int startIndex, WaveData wave, int _MaxId)
    {
        int ToReturn = _MaxId;
        bool StopOn = false;
        for (int i = startIndex; i < _MaxId; i++)
        {
            StopOn = false;

            Vector2 PosWave = wave.GetPosForTime(this.m_Step * (i + m_StartX));

            Collider2D[] HitColls = Physics2D.OverlapCircleAll(PosWave, 0.01f);
            foreach (Collider2D c in HitColls)
            {
                if (c.gameObject.layer == 10)
                {
                    StopOn = true;
                }
            }

            if (!StopOn)
            {
                return i;
            }
        }

        return ToReturn;
    }

    public void UpdateDisplay(WaveData wave)
    {
        bool SimpleFinish = true;
        int i = 0;
        int IToDestroy = 0;

        this.m_TrueMaxElement = m_MaxElements - (int)m_StartX;
        // The count is clamped to the room left after m_StartX and is cleared when no room is
        // left.
        if (this.m_LineRenderer.numPositions > this.m_TrueMaxElement && m_TrueMaxElement > 0)
        {
            this.m_LineRenderer.numPositions = this.m_TrueMaxElement;
        }
        if (m_TrueMaxElement <= 0)
        {
            this.m_LineRenderer.numPositions = 0;
        }

        bool OpenBox = false;

        // Only the main beam grows; residual copies slide their start forward instead.
        if (this.m_LineRenderer.numPositions < this.m_TrueMaxElement && !m_IsResidualLaser)
        {
            this.m_CurElementCount += m_ElementsAddSpeed * Time.deltaTime;
            this.m_LineRenderer.numPositions = (int)this.m_CurElementCount;
        }
        if (m_IsResidualLaser)
        {
            this.m_StartX += m_ResidualLaserDecreaseSpeed * Time.deltaTime;
        }
        for (int i2 = 0; i2 < this.m_LineRenderer.numPositions; i2++)
        {

            Vector2 PosWave = wave.GetPosForTime(this.m_Step * (i2 + m_StartX));
            Collider2D[] HitColls = Physics2D.OverlapCircleAll(PosWave, 0.01f);
            // Up to and including the first layer-10 hit, points are drawn and non-player mobs
            // take damage; after that hit, points are only tested, not drawn.
            if (!OpenBox)
            {
                foreach (Collider2D c in HitColls)
                {
                    if (c.gameObject.layer == 10)
                    {
                        OpenBox = true;
                    }
                    Mob Gotmob = c.gameObject.GetComponent<Mob>();
                    if (Gotmob != null && !Gotmob.m_IsPlayer && m_DoDamage)
                    {
                        Gotmob.Hit(m_DamagePerSec * Time.deltaTime);
                    }

                }
                if (OpenBox)
                {
                    i = i2 + 1;
                }

                this.m_LineRenderer.SetPosition(i2, PosWave);
            }
            else
            {

                SimpleFinish = false;
                foreach (Collider2D c in HitColls)
                {
                    if (c.gameObject.layer == 10)
                    {
                        IToDestroy = 0;
                        SimpleFinish = true;
                    }
                }

                // IToDestroy counts consecutive points clear of layer 10 and resets whenever a
                // point is inside it.
                if (!SimpleFinish)
                {
                    IToDestroy++;
                }

                // After more than ten clear points, the rest becomes a residual copy. For example,
                // a hit at point 20 gives i = 21; if points 21–30 are in layer 10 and 31–41 are
                // clear, the copy starts at m_StartX + 42 with the remaining points and this beam
                // keeps 21.
                if (!SimpleFinish && IToDestroy > 10)
                {
                    var toadd = Instantiate(gameObject);
                    toadd.GetComponent<WaveVisualizer>().m_ResidualWaveData = new WaveData(wave);
                    toadd.GetComponent<WaveVisualizer>().m_IsResidualLaser = true;
                    toadd.GetComponent<WaveVisualizer>().m_StartX = m_StartX + i2 + 1;
                    toadd.GetComponent<WaveVisualizer>().m_LineRenderer.numPositions = this.m_LineRenderer.numPositions - (i2 + 1);
                    toadd.GetComponent<WaveVisualizer>().UpdateDisplay(toadd.GetComponent<WaveVisualizer>().m_ResidualWaveData);

                    this.m_LineRenderer.numPositions = i;
                    this.m_CurElementCount = this.m_LineRenderer.numPositions;

                    // Moving i2 past the new count ends the loop after the split.
                    i2 = this.m_LineRenderer.numPositions;

                }


            }
        }
        if (OpenBox == true)
        {
            // Cutting the count to i drops the undrawn points after the hit, and syncing
            // m_CurElementCount makes later growth start from there.
            this.m_LineRenderer.numPositions = i;
            this.m_CurElementCount = this.m_LineRenderer.numPositions;
        }
    }

	public void Update () 
    {
        // The main beam is driven by its caller; only the residual copies run themselves.
        if (m_IsResidualLaser)
        {
            UpdateDisplayResidual(m_ResidualWaveData);
        }
        else if (m_IsJustResidualLaser && m_ReduceOverTimeIfREsidual)
        {
            // Without m_ReduceOverTimeIfREsidual, a just-residual copy keeps its shape until its
            // fade-out destroys it.
            UpdateDisplaySimple(m_ResidualWaveData, true);
        }
	}
}
