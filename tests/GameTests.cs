/*
 * Drives the game's scripts through the stub player loop. Each test builds objects, sets keys, pad
 * axes or fields, runs frames of fixed length, then checks velocities, positions, animator flags,
 * scroll distance, files written, texts or destruction. Input, XCI, Time and the INSTANCE fields
 * are static, so whatever a test sets stays in them. Expected numbers follow the loop's order
 * within a frame: Start, then rigidbodies move by their current velocity, then Update, then
 * destruction.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using XboxCtrlrInput;
using Xunit;

public class GameTests : Scene
{
    /// <summary>
    /// A ship at (x, y) inside bounds at -10 and 10, with speed 100, then the scrolling level.
    /// </summary>
    static TopDownControler AddShip(float x, float y)
    {
        var Ship = Add<Rigidbody2D>(x, y).gameObject;
        var Controler = Ship.AddComponent<TopDownControler>();
        Controler.m_MaxX = Add<Transform>(10, 0);
        Controler.m_MinX = Add<Transform>(-10, 0);
        Controler.m_MaxY = Add<Transform>(0, 10);
        Controler.m_MinY = Add<Transform>(0, -10);
        Controler.m_PlayerDisplayAnimator = Ship.AddComponent<Animator>();
        // Scrolling is added last, and its Awake makes it Scrolling.INSTANCE, which the scroll
        // test reads.
        Add<Scrolling>();
        return Controler;
    }

    /// <summary>
    /// The first two rows also show that one key named twice, or two keys for one direction, move
    /// the ship no more than one key.
    /// </summary>
    [Theory]
    [InlineData(KeyCode.RightArrow, KeyCode.RightArrow, 2, 0)]
    [InlineData(KeyCode.LeftArrow, KeyCode.Q, -2, 0)]
    [InlineData(KeyCode.A, KeyCode.A, -2, 0)]
    [InlineData(KeyCode.D, KeyCode.Z, 1, 1)]
    [InlineData(KeyCode.W, KeyCode.UpArrow, 0, 2)]
    [InlineData(KeyCode.S, KeyCode.DownArrow, 0, -2)]
    public void KeysMoveTheShipAndADiagonalHalvesEachAxis(KeyCode first, KeyCode second, float x, float y)
    {
        var Ship = AddShip(0, 0);
        Input.SetKey(first, true);
        Input.SetKey(second, true);
        PlayerLoop.RunFrame(0.1f);
        PlayerLoop.RunFrame(0.1f);

        var Velocity = Ship.GetComponent<Rigidbody2D>().velocity;
        // 20% of speed x deltaTime x axis the first frame, and 0.2 + 0.8 x 0.2 of it the second.
        Assert.Equal(x * 1.8f, Velocity.x, 4);
        Assert.Equal(y * 1.8f, Velocity.y, 4);
        // Bodies move before Update, so the first frame moves the ship by its starting velocity of
        // 0 and the second by the first frame's velocity. For RightArrow that is 2 x 0.1 = 0.2.
        Assert.Equal(x * 0.1f, Ship.transform.position.x, 4);
    }

    [Fact]
    public void TheLeftStickMovesTheShipAndSetsTheAnimator()
    {
        var Ship = AddShip(0, 0);
        var Animator = Ship.m_PlayerDisplayAnimator;
        // After one frame, 0.8 and -0.5 give 1.6 and -1: 20% of speed 100 x 0.1 per unit of axis,
        // as with a key.
        XCI.SetAxis(XboxAxis.LeftStickX, 0.8f);
        XCI.SetAxis(XboxAxis.LeftStickY, -0.5f);
        PlayerLoop.RunFrame(0.1f);
        Assert.Equal(1.6f, Ship.GetComponent<Rigidbody2D>().velocity.x, 4);
        Assert.Equal(-1f, Ship.GetComponent<Rigidbody2D>().velocity.y, 4);
        Assert.True(Animator.GetBool("GoForward"));
        Assert.False(Animator.GetBool("IsIdle"));
        Assert.False(Animator.GetBool("GoBackward"));

        XCI.SetAxis(XboxAxis.LeftStickX, -0.8f);
        PlayerLoop.RunFrame(0.1f);
        Assert.True(Animator.GetBool("GoBackward"));

        XCI.SetAxis(XboxAxis.LeftStickX, 0);
        XCI.SetAxis(XboxAxis.LeftStickY, 0);
        PlayerLoop.RunFrame(0.1f);
        Assert.True(Animator.GetBool("IsIdle"));
    }

    [Theory]
    [InlineData(20, -20, 10, -10)]
    [InlineData(-20, 20, -10, 10)]
    public void TheShipIsSnappedBackInsideTheBounds(float x, float y, float boundX, float boundY)
    {
        var Ship = AddShip(x, y);
        Input.SetKey(x > 0 ? KeyCode.RightArrow : KeyCode.LeftArrow, true);
        Input.SetKey(y > 0 ? KeyCode.UpArrow : KeyCode.DownArrow, true);
        // The ship starts past a corner and is pushed further out. The body moved by velocity 0
        // before Update, so the asserted bounds and zero velocity come from that one Update.
        PlayerLoop.RunFrame(0.1f);

        Assert.Equal(boundX, Ship.transform.position.x);
        Assert.Equal(boundY, Ship.transform.position.y);
        Assert.Equal(0, Ship.GetComponent<Rigidbody2D>().velocity.x);
        Assert.Equal(0, Ship.GetComponent<Rigidbody2D>().velocity.y);
    }

    [Theory]
    [InlineData(0, -0.3f)]
    [InlineData(30, -0.5f)]
    public void TheScrollSpeedFollowsTheShipOnceStarted(float x, float scrolled)
    {
        var Ship = AddShip(x, 0);
        // RunFrame skips disabled behaviours, so Scrolling neither starts nor updates, and the
        // ship doesn't move on RightArrow before that.
        Scrolling.INSTANCE.enabled = false;
        Input.SetKey(KeyCode.RightArrow, true);
        PlayerLoop.RunFrame(0.1f);
        Assert.Equal(0, Ship.GetComponent<Rigidbody2D>().velocity.x);

        Scrolling.INSTANCE.enabled = true;
        // This frame both starts and updates Scrolling. At x 0 the ship is halfway between -10 and
        // 10, so Lerp(1, 5, 0.5) x 0.1 = 0.3. At x 30 the ratio clamps to 1, giving 5 x 0.1 = 0.5.
        PlayerLoop.RunFrame(0.1f);
        Assert.Equal(scrolled, Scrolling.INSTANCE.transform.position.x, 4);
    }

    [Fact]
    public void F12WritesOneScreenshotNamedFromTheTimeAndFrame()
    {
        Add<VU_CScreenShot>();
        var Before = Directory.GetFiles(".", "*.jpg");
        // F12 stays held for two frames, but Input reports it down only in the first. So one file
        // is expected, named with that first frame's count.
        Input.SetKey(KeyCode.F12, true);
        PlayerLoop.RunFrame(0.1f);
        PlayerLoop.RunFrame(0.1f);

        var Shots = Array.FindAll(Directory.GetFiles(".", "*.jpg"), Shot => Array.IndexOf(Before, Shot) < 0);
        // The files are deleted before the asserts, so a failing check leaves no file in the next
        // run's Before list.
        Array.ForEach(Shots, File.Delete);
        var Shot = Assert.Single(Shots);
        Assert.Contains(DateTime.UtcNow.Year.ToString(), Shot);
        Assert.EndsWith("_" + (Time.frameCount - 1) + ".jpg", Shot);
        Assert.DoesNotContain(":", Shot);
        Assert.DoesNotContain(" ", Shot);
    }

    [Fact]
    public void TheHpTextShowsTheMobsHpWithNoDecimals()
    {
        var Display = Add<Text>().gameObject.AddComponent<UpdatePlayerHpDisplayText>();
        Display.m_PlayerMob = Add<Mob>();
        // 2.6 shows as "3": the HP is rounded, not cut off.
        Display.m_PlayerMob.m_Hp = 2.6f;
        Display.UpdateText();
        Assert.Equal("3", Display.GetComponent<Text>().text);
    }

    [Fact]
    public void TheGaugeScalesOnYOnly()
    {
        var Gauge = Add<UpdateJauge>();
        Gauge.m_Jauge = new GameObject("Jauge");
        Gauge.SetJaugeScale(0.25f);
        Assert.Equal(new Vector3(1, 0.25f, 1), Gauge.m_Jauge.transform.localScale);
    }

    [Fact]
    public void WaveDataGivesItsPositionAndCopiesAllButTheXModifierAndPhase()
    {
        // With modifier 1 and start offset 0.5, time 3 gives x 6 and a sine of 2. The copy,
        // without both, gives x 5 and a sine of 1.5.
        var Wave = new WaveData(2, 0.5f, new Vector2(2, 1));
        Wave.m_OffsetModifX = 1;
        Wave.m_StartOffset = 0.5f;
        Assert.Equal(new Vector2(6, 2 * Mathf.Sin(2f) + 1), Wave.GetPosForTime(3));

        var Copy = new WaveData(Wave);
        Assert.Equal(new Vector2(5, 2 * Mathf.Sin(1.5f) + 1), Copy.GetPosForTime(3));
    }

    [Fact]
    public void WaveDisplayHasLengthOverStepPointsAndUpdateLengthKeepsEndMinusStart()
    {
        var Display = Add<LineRenderer>().gameObject.AddComponent<WaveDisplay>();
        Display.m_LengthMax = 10;
        Display.m_Step = 0.5f;
        // After one frame, 10 / 0.5 gives 20 points.
        PlayerLoop.RunFrame(0.1f);
        Assert.Equal(20, Display.m_LineRenderer.numPositions);

        Display.UpdateDisplay(new WaveData(1, 1));
        // Point 3 lies at x 3 x 0.5 = 1.5, on a wave of amplitude 1.
        Assert.Equal(new Vector3(1.5f, Mathf.Sin(1.5f), 0), Display.m_LineRenderer.GetPosition(3));

        Display.UpdateLength(5, 15);
        // 15 - 5 gives 10 points.
        Assert.Equal(10, Display.m_LineRenderer.numPositions);
    }

    [Fact]
    public void MobHitDestroysTheMobAtZeroHp()
    {
        var Target = Add<Mob>();
        Target.m_Hp = 1;
        Target.Hit(0.5f);
        // 1 - 0.5 leaves 0.5, above 0, so the mob survives. The second hit reaches 0, and at the
        // end of that frame the mob's components read false and its object leaves the scene.
        PlayerLoop.RunFrame(0.1f);
        Assert.True(Target);

        Target.Hit(0.5f);
        PlayerLoop.RunFrame(0.1f);
        Assert.False(Target);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Mob>());
    }

    [Fact]
    public void CanShootIsFalseInsideAWall()
    {
        Add<GunCOllider>();
        // The wall's centre is 0.5 from the origin and the radii add to 0.5 + 0.1 = 0.6, so the
        // circles meet.
        var Wall = AddCircle(0.5f, 0, 0.5f, 10);
        Assert.False(GunCOllider.INSTANCE.CanShoot());

        // Layer 11 is outside the BLOCK_RAY mask, so the same circle no longer blocks.
        Wall.gameObject.layer = 11;
        Assert.True(GunCOllider.INSTANCE.CanShoot());
    }
}
