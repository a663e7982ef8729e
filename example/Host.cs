using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Unity's part that a player touches: the buttons on the screen, the joystick, the frames and the screen printed.
public static class Host
{
    // The buttons of the scene: the name to tap, the button, the handler its scene calls.
    public static readonly List<(string name, Button button, Action click)> buttons = new List<(string, Button, Action)>();
    static bool held;
    static int androidShown;

    // The game as it starts: the first scene, loaded at the first frame.
    public static void Start()
    {
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene("SafeAD");
        Engine.Frame();
    }

    // Frames of 0.02 s; the joystick is dragged each frame while held.
    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / 0.02f); i++)
        {
            if (held)
            {
                UnityEngine.Object.FindObjectOfType<YaoGanControl>()?.OnDragIng();
            }
            Engine.Frame();
        }
    }

    // Presses a button only while it is active and enabled, as on a screen.
    public static bool Tap(string name)
    {
        foreach ((string name, Button button, Action click) b in buttons)
        {
            if (b.name == name && b.button.enabled && b.button.gameObject.activeInHierarchy)
            {
                b.click();
                return true;
            }
        }
        return false;
    }

    // The finger on the screen at x, y: the first drag puts it down, a later one moves it.
    public static void Drag(float x, float y)
    {
        Input.mousePosition = new Vector3(x, y, 0);
        held = true;
    }

    public static void Release()
    {
        held = false;
        UnityEngine.Object.FindObjectOfType<YaoGanControl>()?.OnDragEnd();
    }

    // Drags the skin list to the position and lets go.
    public static bool Scroll(float position)
    {
        SkinScroll list = UnityEngine.Object.FindObjectOfType<SkinScroll>();
        if (list == null)
        {
            return false;
        }
        list.OnBeginDrag(new PointerEventData());
        list.skinScroll.horizontalNormalizedPosition = position;
        list.OnEndDrag(new PointerEventData());
        return true;
    }

    public static bool Type(string text)
    {
        InputField field = UnityEngine.Object.FindObjectOfType<InputField>();
        if (field != null)
        {
            field.text = text;
        }
        return field != null;
    }

    // Each active text with its object's name, each slider's value, the buttons that can be tapped, the new Android calls.
    public static string Show()
    {
        StringBuilder screen = new StringBuilder();
        foreach (GameObject go in Everything())
        {
            Text text = go.GetComponent<Text>();
            TextMesh mesh = go.GetComponent<TextMesh>();
            Slider slider = go.GetComponent<Slider>();
            if (text != null && text.enabled)
            {
                screen.AppendLine(go.name + ": " + text.text);
            }
            if (mesh != null)
            {
                screen.AppendLine(go.name + ": " + mesh.text);
            }
            if (slider != null && slider.enabled)
            {
                screen.AppendLine(go.name + ": " + slider.value.ToString("0.00"));
            }
        }
        List<string> tappable = new List<string>();
        foreach ((string name, Button button, Action click) b in buttons)
        {
            if (b.button.enabled && b.button.gameObject.activeInHierarchy && !tappable.Contains(b.name))
            {
                tappable.Add(b.name);
            }
        }
        screen.AppendLine("buttons: " + string.Join(", ", tappable));
        screen.AppendLine("android: " + string.Join(", ", Engine.androidCalls.GetRange(androidShown, Engine.androidCalls.Count - androidShown)));
        androidShown = Engine.androidCalls.Count;
        return screen.ToString();
    }

    static IEnumerable<GameObject> Everything()
    {
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            yield return t.gameObject;
        }
    }
}
