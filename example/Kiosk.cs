/*
 * Drives the game from text commands. Start registers the build scenes and loads one by name or
 * index, or runs a demo builder. Run splits each line and dispatches it, and reports any exception
 * as one line. Frames advances the Host in fixed steps of a sixtieth of a second, sleeping to keep
 * pace when RealTime is set, and Show prints the active objects and what they display. Click, type
 * and hit act on objects directly, not through pointer input or physics.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part for one kiosk: runs frames at 60 a second and passes on what is typed.
/// </summary>
public class Kiosk
{
    /// <summary>
    /// Every Host.Frame call gets this step, about 0.0167 s, and the wait command converts seconds
    /// to frames at the same rate of 60.
    /// </summary>
    public const float FrameLength = 1f / 60;
    readonly TextWriter output;

    /// <summary>Frames keep to the clock, as the player's do; off, they run as fast as they can.</summary>
    public bool RealTime;

    public Kiosk(TextWriter output)
    {
        this.output = output;
    }

    /// <summary>
    /// A scene of the build order by its index or name, or a demo scene by name; after game, the
    /// alternative controller to try on a second body.
    /// </summary>
    public void Start(string scene, string controller = null)
    {
        Scenes.Register();
        Scenes.TryController = controller;
        // A build name gives its index, e.g. "danger" gives 4. Otherwise a number string like "5"
        // is parsed, and anything else is taken as a demo name, so an unknown name throws
        // KeyNotFoundException.
        int index = Array.IndexOf(Scenes.Names, scene);
        if (index >= 0 || int.TryParse(scene, out index)) Host.Load(index);
        else Scenes.Demos[scene]();
    }

    public void Frames(int count)
    {
        var clock = Stopwatch.StartNew();
        for (int i = 1; i <= count; i++)
        {
            Host.Frame(FrameLength);
            // The target time is measured from the start of the run, not from the last frame, so a
            // slow frame is made up by shorter sleeps later. After frame 3 the target is 0.05 s,
            // and with 0.03 s elapsed it sleeps 0.02 s.
            var ahead = TimeSpan.FromSeconds(i * FrameLength) - clock.Elapsed;
            if (RealTime && ahead > TimeSpan.Zero) Thread.Sleep(ahead);
        }
    }

    /// <summary>Carries out one command; false once it is quit.</summary>
    public bool Run(string line)
    {
        // Splits at the first space only, so "type hello world" gives "type" and "hello world". A
        // blank line gives the empty name, which does nothing.
        var parts = line.Trim().Split(' ', 2);
        var arg = parts.Length > 1 ? parts[1].Trim() : "";
        try
        {
            Command(parts[0], arg);
        }
        catch (Exception e)
        {
            // Bad numbers, unknown key names and a missing input field all end here as one
            // message, and the session goes on.
            output.WriteLine(parts[0] + " failed: " + e.Message);
        }
        return parts[0] != "quit";
    }

    void Command(string name, string arg)
    {
        if (name == "click" || name == "type" || name == "hit") Host.StartNew();
        switch (name)
        {
            case "": case "quit": break;
            // Seconds become frames at 60 a second, rounded: "wait 1.5" runs 90 frames, and "wait
            // 0.01" runs 1, since 0.6 rounds up. The invariant culture makes a dot the decimal
            // mark.
            case "wait": Frames((int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) * 60)); break;
            case "frames": Frames(int.Parse(arg)); break;
            case "show": Show(); break;
            case "click": Click(arg); break;
            case "type": Type(arg); break;
            case "press": Input.Press(arg); break;
            case "release": Input.Release(arg); break;
            case "key": Input.Key(Enum.Parse<KeyCode>(arg)); break;
            case "hit": Hit(arg); break;
            default: output.WriteLine("unknown command: " + name); break;
        }
    }

    static GameObject Active(string name)
    {
        return Host.All().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    void Click(string name)
    {
        var button = Active(name)?.GetComponent<Button>();
        // No active object of that name, no Button on it, or a disabled or non-interactable button
        // all give a message instead of an exception.
        if (button == null || !button.enabled || !button.interactable)
        {
            output.WriteLine(name + " cannot be clicked");
            return;
        }
        EventSystem.current.currentSelectedGameObject = button.gameObject;
        try
        {
            button.onClick.Invoke();
        }
        catch (Exception e)
        {
            // Unity's event system logs an exception in a listener and goes on.
            UnityEngine.Debug.LogError(e);
        }
    }

    void Type(string text)
    {
        // Finds the first active object with an InputField; f => f drops the nulls through
        // Object's bool conversion. If there is none, field is null, so a non-empty text throws,
        // and Run reports it.
        var field = Host.All().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<InputField>()).FirstOrDefault(f => f);
        foreach (var c in text) field.text += c;
    }

    void Hit(string tag)
    {
        var ball = Host.All().FirstOrDefault(g => g.GetComponent<ShootBall>() && g.activeInHierarchy);
        var target = GameObject.FindGameObjectWithTag(tag);
        if (ball == null || target == null)
        {
            output.WriteLine(ball == null ? "no ball in play" : "nothing tagged " + tag);
            return;
        }
        // Only the ignore list set through Physics2D.IgnoreCollision is checked. The message goes
        // straight to the ball, so the distance and positions of the two objects play no part.
        if (Physics2D.GetIgnoreCollision(ball.GetComponent<Collider2D>(), target.GetComponent<Collider2D>()))
        {
            output.WriteLine(ball.name + " passes through " + target.name);
            return;
        }
        ball.SendMessage("OnCollisionEnter2D", new Collision2D(target));
    }

    /// <summary>The screen as text: each active object with what it shows, the GUI labels, and the sounds since the last show.</summary>
    public void Show()
    {
        output.WriteLine("== scene " + Host.ActiveScene + ", " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s");
        foreach (var go in Host.All().Where(g => g.activeInHierarchy))
        {
            var line = go.name + (go.tag != "Untagged" ? " #" + go.tag : "");
            var text = go.GetComponent<Text>();
            if (text && text.enabled) line += " \"" + text.text + "\"";
            var field = go.GetComponent<InputField>();
            if (field) line += " [" + field.text + "]" + (field.isFocused ? " focused" : "");
            var button = go.GetComponent<Button>();
            if (button) line += button.enabled && button.interactable ? " (button)" : " (button, disabled)";
            var image = go.GetComponent<Image>();
            if (image) line += image.enabled ? " image " + image.sprite?.name : " no image";
            var sprite = go.GetComponent<SpriteRenderer>();
            if (sprite) line += " sprite " + sprite.sprite?.name + (sprite.color.a < 1 ? " alpha " + sprite.color.a.ToString("0.00", CultureInfo.InvariantCulture) : "");
            var animator = go.GetComponent<Animator>();
            if (animator)
                line += " animator " + animator.runtimeAnimatorController?.name + " {" + string.Join(", ", animator.values.Select(v => v.Key + "=" + v.Value)) + "}";
            var player = go.GetComponent<NetworkPlayerObjectData>();
            if (player) line += " " + player.playerName + " score " + player.score + (player.isLocalPlayer ? " (local)" : "");
            var body = go.GetComponent<Rigidbody2D>();
            if (body || go.GetComponent<PlayerShadow>()) line += " at " + go.transform.position + " scale " + go.transform.localScale;
            if (body) line += " velocity " + body.velocity;
            output.WriteLine("  " + line);
        }
        var camera = Camera.main;
        if (camera) output.WriteLine("  camera size " + camera.orthographicSize.ToString("0.##", CultureInfo.InvariantCulture) + " aspect " + camera.aspect.ToString("0.##", CultureInfo.InvariantCulture));
        foreach (var label in GUI.labels) output.WriteLine("  label \"" + label + "\"");
        // Clearing after printing is what limits the next show to newer sounds; GUI.labels is not
        // cleared here.
        if (AudioSource.played.Count > 0) output.WriteLine("  sounds: " + string.Join(", ", AudioSource.played));
        AudioSource.played.Clear();
    }
}
