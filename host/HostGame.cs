/*
 * Boots the engine with every scene builder and then drives the game from text commands, each run
 * as simulated frames of FrameTime seconds. Run strips anything after '#', splits the line on
 * spaces and dispatches on the first word, and most commands end by stepping one frame so the game
 * can react. The press, drag and release commands share the static pressed object and pointer
 * position. Press sets both, drag moves the pointer and sends drag events to the pressed object,
 * and release sends pointer-up and clears it. Click tries a Button first, then pointer click
 * handlers, then OnMouseUp on an enabled collider's behaviours.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part: registers every scene's builder, loads the first scene, runs frames at 30 a
/// second and turns typed commands into input.
/// </summary>
public static class HostGame
{
    /// <summary>
    /// Every command that advances the game steps by this amount, so 30 frames make one simulated
    /// second.
    /// </summary>
    public const float FrameTime = 1f / 30f;

    /// <summary>
    /// Receives pointer-down from the last press; drag and release send their events to it, and
    /// release sets it back to null.
    /// </summary>
    static GameObject pressed;
    /// <summary>
    /// Screen position of the simulated pointer: press puts it at screen centre, Drag moves it, and
    /// Pointer copies it into each event.
    /// </summary>
    static Vector3 pointer;

    public static void Boot()
    {
        // The reset comes before any registration, so the builders below are added to a cleared
        // engine.
        Engine.Reset();
        Engine.RegisterScene("SplashScreen", SplashScreenScene.Build);
        Engine.RegisterScene("Audio", AudioScene.Build);
        Engine.RegisterScene("CharacterSetSelection", CharacterSetSelectionScene.Build);
        Engine.RegisterScene("CinematicsScene", CinematicsScene.Build);
        Engine.RegisterScene("MainBaked", MainBakedScene.Build);
        Engine.RegisterScene("Lair", LairScene.Build);
        // Clears any press left from before, so a drag or release before the next press targets
        // nothing.
        pressed = null;
        // Only SplashScreen is loaded here; the other registrations just make their builders
        // available under those names.
        Engine.LoadScene("SplashScreen", false);
    }

    public static void Wait(float seconds)
    {
        // Seconds are rounded to whole frames: 0.1 gives 3 frames, and 0.01 gives 0.3, which
        // rounds to 0, so no frame runs.
        int frames = Mathf.RoundToInt(seconds / FrameTime);
        for (int i = 0; i < frames; i++)
            Engine.Frame(FrameTime);
    }

    /// <summary>Runs one command line and returns what it prints.</summary>
    public static List<string> Run(string line)
    {
        List<string> output = new List<string>();
        // The text after the first '#' is dropped, and empty entries are removed, so "  click
        // Button  # go" gives ["click", "Button"].
        string[] words = line.Split('#')[0].Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return output;
        // The words after the command are rejoined with single spaces, so object names with spaces
        // still match, but runs of spaces collapse.
        string arg = words.Length > 1 ? string.Join(" ", words.Skip(1)) : "";
        switch (words[0])
        {
            case "wait":
                Wait(Number(words[1]));
                break;
            case "key":
                // The key name is parsed case-insensitively, so "space" becomes KeyCode.Space, and
                // it is held only for the one frame that follows.
                Input.PressKeyThisFrame((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                Engine.Frame(FrameTime);
                break;
            case "click":
                if (!Click(arg))
                    output.Add("no active clickable object named " + arg);
                Engine.Frame(FrameTime);
                break;
            case "press":
                pressed = Find(arg);
                if (pressed == null) { output.Add("no active object named " + arg); break; }
                // Press always starts from screen centre, whatever the object's position; later
                // drag offsets are measured from there.
                pointer = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
                Input.SetMouse(true, pointer);
                foreach (IPointerDownHandler h in pressed.GetComponents<IPointerDownHandler>())
                    h.OnPointerDown(Pointer(Vector2.zero));
                Engine.Frame(FrameTime);
                break;
            case "drag":
                // Drag arguments are fractions of the screen, so "drag 0.5 0" moves half the
                // screen width to the right.
                Drag(Number(words[1]) * Screen.width, Number(words[2]) * Screen.height);
                break;
            case "release":
                // The mouse is released and a frame still runs even when no press was recorded.
                Input.SetMouse(false, pointer);
                if (pressed != null)
                {
                    foreach (IPointerUpHandler h in pressed.GetComponents<IPointerUpHandler>())
                        h.OnPointerUp(Pointer(Vector2.zero));
                }
                pressed = null;
                Engine.Frame(FrameTime);
                break;
            case "state":
                // Prints the app state, then one line per active and enabled Text, in the order
                // FindObjectsOfType returns them.
                output.Add("state: " + (GameManager.Instance != null ? GameManager.Instance.CurrentAppState.ToString() : "none"));
                foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
                {
                    if (text.isActiveAndEnabled)
                        output.Add("text " + text.name + ": " + text.text);
                }
                break;
            default:
                output.Add("unknown command: " + words[0]);
                break;
        }
        return output;
    }

    static float Number(string word)
    {
        // Invariant culture makes "0.5" parse the same whatever the machine's locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>Moves the held pointer over a few frames, sending drag events to the pressed object.</summary>
    static void Drag(float dx, float dy)
    {
        const int steps = 6;
        // The move is split into six equal steps: dx 300 gives 50 per frame, and each drag event
        // carries that step, not the total.
        Vector2 delta = new Vector2(dx / steps, dy / steps);
        for (int i = 0; i < steps; i++)
        {
            pointer += new Vector3(delta.x, delta.y, 0f);
            Input.SetMouse(true, pointer);
            if (pressed != null)
            {
                foreach (IDragHandler h in pressed.GetComponents<IDragHandler>())
                    h.OnDrag(Pointer(delta));
            }
            Engine.Frame(FrameTime);
        }
    }

    static PointerEventData Pointer(Vector2 delta)
    {
        PointerEventData data = new PointerEventData(EventSystem.current);
        data.position = pointer;
        data.delta = delta;
        return data;
    }

    public static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    /// <summary>An interactable Button's onClick, a pointer click handler, or OnMouseUp on a collider.</summary>
    public static bool Click(string name)
    {
        GameObject go = Find(name);
        if (go == null)
            return false;
        Button button = go.GetComponent<Button>();
        // When there is a Button, its Click result is returned, and handlers and colliders are not
        // tried.
        if (button != null)
            return button.Click();
        IPointerClickHandler[] handlers = go.GetComponents<IPointerClickHandler>();
        foreach (IPointerClickHandler h in handlers)
            h.OnPointerClick(Pointer(Vector2.zero));
        // Finding any click handler counts as success.
        if (handlers.Length > 0)
            return true;
        Collider collider = go.GetComponent<Collider>();
        if (collider == null || !collider.enabled)
            return false;
        // Without a Button or click handler, OnMouseUp goes to every MonoBehaviour on the object,
        // but only if it has an enabled collider.
        foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
            Engine.SendMessageTo(behaviour, "OnMouseUp");
        return true;
    }
}
