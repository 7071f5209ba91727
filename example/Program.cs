/*
 * Builds a small scene of the game by hand and drives it from the command line. Each argument
 * holds keys, pad axes and an optional fire word, with an optional *N frame count. It first sets
 * the whole key and axis state in the static Input and XCI stubs, then runs its frames. Each frame
 * moves the gun to the ship, updates the laser and HP text and calls PlayerLoop.RunFrame with 0.1
 * seconds. After each argument it prints one state line and any new .jpg files, and it returns 1
 * at the first word or count it can't read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using XboxCtrlrInput;

/// <summary>
/// Plays the engine's part: builds the scene that the editor would load, then runs one frame per
/// argument, or N frames for WORDS*N, holding the keys and pad axes that its words name.
/// </summary>
public static class Program
{
    /// <summary>
    /// The GameObject constructor registers the object with PlayerLoop, so anything made here takes
    /// part in every later frame.
    /// </summary>
    static GameObject At(string name, float x, float y, int layer = 0)
    {
        var Obj = new GameObject(name);
        Obj.transform.position = new Vector3(x, y, 0);
        Obj.layer = layer;
        return Obj;
    }

    public static int Main(string[] args)
    {
        var Level = At("Level", 0, 0).AddComponent<Scrolling>();
        var Ship = At("Ship", -6, 0);
        var Body = Ship.AddComponent<Rigidbody2D>();
        var Animator = Ship.AddComponent<Animator>();
        var PlayerMob = Ship.AddComponent<Mob>();
        PlayerMob.m_IsPlayer = true;
        var Controler = Ship.AddComponent<TopDownControler>();
        Controler.m_MaxX = At("MaxX", 8, 0).transform;
        Controler.m_MinX = At("MinX", -8, 0).transform;
        Controler.m_MaxY = At("MaxY", 0, 2).transform;
        Controler.m_MinY = At("MinY", 0, -2).transform;
        Controler.m_PlayerDisplayAnimator = Animator;
        var Gun = At("Gun", -6, 0).AddComponent<GunCOllider>();

        // The LineRenderer goes on first so that the GetComponent on the next line finds it on the
        // same object.
        var Laser = At("Laser", 0, 0).AddComponent<LineRenderer>().gameObject.AddComponent<WaveVisualizer>();
        Laser.m_LineRenderer = Laser.GetComponent<LineRenderer>();
        Laser.m_LaserSound = new GameObject("LaserSound");
        Laser.m_MatDisabled = new Material();
        Laser.m_MatEnabled = new Material();
        Laser.m_Step = 0.25f;
        Laser.m_LengthMax = 10;
        Laser.m_ElementsAddSpeed = 20;
        Laser.m_StartElemCount = 1;
        Laser.m_CurData = new WaveData(0.5f, 2f, Gun.transform.position);

        // Circles large enough to stand across the beam from bound to bound.
        var Door = At("Door", 16, 0, LayerMask.NameToLayer("BLOCK_RAY"));
        // The door on BLOCK_RAY spans x 11.5 to 20.5 and the button at x 10 spans 7.5 to 12.5.
        // Switching the door off hides it from FindObjectsOfType, and so from Physics2D.
        Door.AddComponent<CircleCollider2D>().radius = 4.5f;
        var Button = At("Button", 10, 0, LayerMask.NameToLayer("ACTIVABLE"));
        Button.AddComponent<CircleCollider2D>().radius = 2.5f;
        Button.AddComponent<ActivateWithLaser>().m_Target = Door;

        var HpText = At("HpText", 0, 0).AddComponent<Text>().gameObject.AddComponent<UpdatePlayerHpDisplayText>();
        HpText.m_PlayerMob = PlayerMob;
        At("ScreenShot", 0, 0).AddComponent<VU_CScreenShot>();

        // These are the files present before any frame runs, so that only screenshots taken by
        // these frames are reported.
        var Shots = new HashSet<string>(Directory.GetFiles(".", "*.jpg"));
        foreach (var Arg in args)
        {
            // The count follows the last '*': "RightArrow fire*5" runs 5 frames holding the right
            // arrow, and with no '*' one frame runs. A count of 0 or less runs no frame but still
            // prints the state line.
            int Star = Arg.LastIndexOf('*');
            int Count = 1;
            if (Star >= 0 && !int.TryParse(Arg.Substring(Star + 1), out Count))
            {
                Console.Error.WriteLine("Unknown frame count: " + Arg);
                return 1;
            }
            var Held = new List<KeyCode>();
            var Axes = new Dictionary<XboxAxis, float>();
            bool Fire = false;
            foreach (var Word in (Star >= 0 ? Arg.Substring(0, Star) : Arg).Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                // A word with one '=' may name an axis: "LeftStickX=0.8" sets that axis to 0.8,
                // read with the invariant culture so '.' is the decimal point. IsDefined turns
                // away numbers such as "7", which Enum.TryParse accepts.
                var Parts = Word.Split('=');
                if (Word == "fire")
                {
                    Fire = true;
                }
                else if (Parts.Length == 2 && Enum.TryParse(Parts[0], out XboxAxis Axis) && Enum.IsDefined(Axis)
                    && float.TryParse(Parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float Value))
                {
                    Axes[Axis] = Value;
                }
                else if (Enum.TryParse(Word, out KeyCode Key) && Enum.IsDefined(Key))
                {
                    Held.Add(Key);
                }
                else
                {
                    Console.Error.WriteLine("Unknown word: " + Word);
                    return 1;
                }
            }
            // Every key is set, not just the named ones, so an argument releases whatever the
            // previous one held. A key named in two arguments in a row stays held, and Input
            // reports it down only in its first frame.
            foreach (KeyCode Key in Enum.GetValues(typeof(KeyCode)))
            {
                Input.SetKey(Key, Held.Contains(Key));
            }
            // Axes that this argument doesn't name go back to 0.
            foreach (XboxAxis Axis in Enum.GetValues(typeof(XboxAxis)))
            {
                XCI.SetAxis(Axis, Axes.GetValueOrDefault(Axis));
            }

            // In place of the game's gun script, which keeps the gun on the ship and calls the laser.
            for (int i = 0; i < Count; i++)
            {
                if (Fire)
                {
                    Laser.SetDamaging(true);
                }
                // The gun goes to where the ship ended the last frame before the beam is drawn
                // from it.
                Gun.transform.position = Ship.transform.position;
                Laser.UpdateDisplaySimple(new WaveData(0.5f, 2f, Gun.transform.position));
                HpText.UpdateText();
                PlayerLoop.RunFrame(0.1f);
            }

            var Line = Laser.m_LineRenderer;
            // An empty beam has no last point, and GetPosition(-1) would index outside the list,
            // hence "none".
            var Last = Line.numPositions > 0 ? Line.GetPosition(Line.numPositions - 1).ToString() : "none";
            Console.WriteLine($"frame {Time.frameCount}: ship {Ship.transform.position} velocity {Body.velocity}"
                + $" idle {Animator.GetBool("IsIdle")} forward {Animator.GetBool("GoForward")} backward {Animator.GetBool("GoBackward")}"
                + $" scroll {Level.transform.position.x:F2} beam {Line.numPositions} last {Last}"
                + $" canShoot {Gun.CanShoot()} door {Door.activeSelf} hp {HpText.GetComponent<Text>().text}");
            // HashSet.Add is false for a file already known, so each new screenshot is printed
            // once, after the argument whose frames wrote it.
            foreach (var Shot in Directory.GetFiles(".", "*.jpg"))
            {
                if (Shots.Add(Shot))
                {
                    Console.WriteLine("screenshot " + Path.GetFileName(Shot));
                }
            }
        }
        return 0;
    }
}
