/*
 * Checks the laser's beam through its public fields and calls. The tests cover how the beam grows
 * and where walls cut it, how a damaging beam flips buttons once, and how it hurts mobs but not
 * the player. They also check the fading, sliding copies it spawns and when a residual copy
 * destroys itself. Point i of each beam lies at x 0.5 times i plus the beam's start offset, and
 * GunCOllider.INSTANCE is the gun added here.
 */
using UnityEngine;
using Xunit;

public class LaserTests : Scene
{
    /// <summary>
    /// A laser of 20 points 0.5 apart, growing 5 x 2 points a second, with its gun at the origin;
    /// walls are on layer 10 (BLOCK_RAY), buttons on 11 (ACTIVABLE).
    /// </summary>
    static WaveVisualizer AddLaser()
    {
        var Laser = Add<LineRenderer>().gameObject.AddComponent<WaveVisualizer>();
        Laser.m_Step = 0.5f;
        Laser.m_LengthMax = 10;
        Laser.m_LaserSound = new GameObject("Sound");
        Laser.m_MatEnabled = new Material();
        Add<GunCOllider>();
        return Laser;
    }

    [Fact]
    public void UpdateDisplaySimpleGrowsTheBeamAlongTheWaveAndCutsItAtAWall()
    {
        var Laser = AddLaser();
        Laser.m_StartElemCount = 1;
        var Wave = new WaveData(0, 1, new Vector2(0, 1));
        // After this half-second frame each call adds 5 points, even with no frame between the
        // calls.
        PlayerLoop.RunFrame(0.5f);
        Laser.UpdateDisplaySimple(Wave);
        Assert.Equal(5, Laser.m_LineRenderer.numPositions);
        Laser.UpdateDisplaySimple(Wave);
        Assert.Equal(10, Laser.m_LineRenderer.numPositions);
        // Point 9 sits at x 9 x 0.5 = 4.5, at the wave's offset height of 1.
        Assert.Equal(new Vector3(4.5f, 1, 0), Laser.m_LineRenderer.GetPosition(9));

        // The point at x = 3 is the first within one step of the wall.
        var Wall = AddCircle(3.2f, 1, 0.1f, 10);
        Laser.UpdateDisplaySimple(Wave);
        Assert.Equal(7, Laser.m_LineRenderer.numPositions);
        Assert.Equal(new Vector3(3, 1, 0), Laser.m_LineRenderer.GetPosition(6));

        // Physics2D reads colliders straight from transforms, so moving the wall needs no frame.
        // At the origin the wall meets the first point, and the beam empties.
        Wall.transform.position = new Vector3(0, 0, 0);
        Laser.UpdateDisplaySimple(Wave);
        Assert.Equal(0, Laser.m_LineRenderer.numPositions);
    }

    [Fact]
    public void SetDamagingTogglesEachButtonOnceAndSpawnsTheSoundAndAFadingSlidingCopy()
    {
        var Laser = AddLaser();
        var Door = AddCircle(3.2f, 0, 0.1f, 10).gameObject;
        // Two points of the beam touch the button.
        var Button = AddCircle(0.75f, 0, 0.05f, 11).gameObject.AddComponent<ActivateWithLaser>();
        Button.m_Target = Door;
        Laser.m_ReduceOverTimeIfREsidual = true;
        var Wave = new WaveData(0, 1);
        PlayerLoop.RunFrame(0.125f);
        Laser.UpdateDisplaySimple(Wave);
        Assert.True(Door.activeSelf);

        Laser.SetDamaging(true);
        Laser.UpdateDisplaySimple(Wave);
        // Both touching points belong to a damaging beam, yet the door flips only once, since a
        // second flip would have left it active.
        Assert.False(Door.activeSelf);
        Assert.Single(Object.FindObjectsOfType<Transform>(), Part => Part.gameObject.name == "Sound(Clone)");
        // Clones join the scene list after the original, so the copy comes second.
        var Copy = Object.FindObjectsOfType<WaveVisualizer>()[1];
        Assert.Equal(0.25f * 0.75f, Copy.m_LineRenderer.widthMultiplier);

        PlayerLoop.RunFrame(0.125f);
        Laser.UpdateDisplaySimple(Wave);
        // The next update leaves the door off, so the button doesn't flip back while the beam
        // stays on it.
        Assert.False(Door.activeSelf);
        // The copy's start slides on by 750 elements a second.
        Assert.Equal(0.125f * 750, Copy.m_StartX);
        Assert.Equal(0, Laser.m_StartX);
        PlayerLoop.RunFrame(0.125f);
        PlayerLoop.RunFrame(0.125f);
        // The width reaches 0 after two more frames, and the copy lasts one more frame before it
        // reads false.
        Assert.Equal(0, Copy.m_LineRenderer.widthMultiplier);
        Assert.True(Copy);
        PlayerLoop.RunFrame(0.125f);
        Assert.False(Copy);
        Assert.Single(Object.FindObjectsOfType<WaveVisualizer>());
    }

    [Fact]
    public void UpdateDisplayDamagesMobsButNotThePlayerAndEndsAtTheFirstLayer10Point()
    {
        var Laser = AddLaser();
        Laser.m_LengthMax = 5;
        Laser.m_DoDamage = true;
        // The target at x 1 and the player at x 1.5 are both on layer 0, ahead of the layer-10
        // wall at x 3.
        var Target = AddCircle(1, 0, 0.2f, 0).gameObject.AddComponent<Mob>();
        var Player = AddCircle(1.5f, 0, 0.2f, 0).gameObject.AddComponent<Mob>();
        Player.m_IsPlayer = true;
        AddCircle(3, 0, 0.1f, 10);
        PlayerLoop.RunFrame(0.5f);
        Laser.UpdateDisplay(new WaveData(0, 1));

        // Only the mob that isn't the player loses HP, going from 10 to 9.5.
        Assert.Equal(9.5f, Target.GetHp());
        Assert.Equal(10, Player.GetHp());
        // The point at x 3, index 6, is kept, and the beam ends there.
        Assert.Equal(7, Laser.m_LineRenderer.numPositions);
        Assert.Equal(new Vector3(3, 0, 0), Laser.m_LineRenderer.GetPosition(6));
    }

    [Fact]
    public void UpdateDisplaySplitsOffTheBeamElevenClearPointsPastABlockerFromItsPlaceAlongTheWave()
    {
        var Laser = AddLaser();
        Laser.m_StartX = 2;
        // The blocker touches the second point, at x = 0.5 x (1 + 2).
        AddCircle(1.5f, 0, 0.1f, 10);
        PlayerLoop.RunFrame(0.5f);
        Laser.UpdateDisplay(new WaveData(0, 1));

        Assert.Equal(2, Laser.m_LineRenderer.numPositions);
        // The split-off beam starts at element 2 + 13, and slides on by 750 x 0.5 elements at once.
        var Split = Object.FindObjectsOfType<WaveVisualizer>()[1];
        // The split-off beam is the second visualizer in the scene and is marked residual.
        Assert.True(Split.m_IsResidualLaser);
        Assert.Equal(2 + 13 + 0.5f * 750, Split.m_StartX);
    }

    [Fact]
    public void AResidualCopyMovesOnThroughUpdateAndDestroysItselfPastAllElements()
    {
        var Laser = AddLaser();
        Laser.m_IsResidualLaser = true;
        Laser.m_ResidualWaveData = new WaveData(1, 0);
        Laser.m_ResidualLaserDecreaseSpeed = 20;
        Laser.m_MaxX = 20;
        // It is disabled here, and the second frame finds it enabled again.
        Laser.GetComponent<LineRenderer>().enabled = false;

        // The tail moves on 20 x 0.125 x 2 = 5 elements a frame.
        PlayerLoop.RunFrame(0.125f);
        // Point 0 is at element 5, so x = 5 x 0.5 = 2.5.
        Assert.Equal(new Vector3(2.5f, 0, 0), Laser.m_LineRenderer.GetPosition(0));
        // The head has moved on to element 21.25, so the points from 17 + 5 on are cut off.
        Assert.Equal(17, Laser.m_LineRenderer.numPositions);
        Assert.Equal(new Vector3(10.5f, 0, 0), Laser.m_LineRenderer.GetPosition(16));
        Assert.False(Laser.m_LineRenderer.enabled);
        PlayerLoop.RunFrame(0.125f);
        // Another 5 elements bring it to element 10, at x 5.
        Assert.Equal(new Vector3(5, 0, 0), Laser.m_LineRenderer.GetPosition(0));
        Assert.True(Laser.m_LineRenderer.enabled);
        PlayerLoop.RunFrame(0.125f);
        Assert.True(Laser);
        PlayerLoop.RunFrame(0.125f);
        // Four frames of 5 elements bring the tail to element 20, matching m_MaxX, and the copy
        // reads false after that fourth frame.
        Assert.False(Laser);
        Assert.Empty(Object.FindObjectsOfType<WaveVisualizer>());
    }

    [Fact]
    public void GetNotHitPosReturnsTheFirstPointClearOfLayer10OrTheLastIndex()
    {
        var Laser = AddLaser();
        // The wall spans x -0.1 to 1.1, so the points at 0, 0.5 and 1 lie inside it and index 3,
        // at x 1.5, is the first clear one. A limit of 2 stops the search at index 2.
        AddCircle(0.5f, 0, 0.6f, 10);
        var Wave = new WaveData(0, 1);
        Assert.Equal(3, Laser.GetNotHitPos(0, Wave, 10));
        Assert.Equal(2, Laser.GetNotHitPos(0, Wave, 2));
    }
}
