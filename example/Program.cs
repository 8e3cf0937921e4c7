using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;

// The start: does the engine host's part. It registers the scenes, launches the first one and then
// reads commands, one a line, until standard input ends:
//   wait SECONDS | click NAME [N] | tap X Y | press NAME | move X Y | release | swipe NAME DX DY |
//   scroll AMOUNT | pinch SPREAD | key escape | focus on|off | pause on|off | generate NAME | look | quit
Scenes.Register();
Host.Start();

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0 || words[0].StartsWith("#")) continue;
    Console.WriteLine("> " + line.Trim());
    try
    {
        switch (words[0])
        {
            case "wait":
                Host.Wait(Number(words[1]));
                break;
            case "click":
                string[] click = words[1].Split(' ');
                Host.Click(click.Length > 1 ? Nth(click[0], int.Parse(click[1])) : Host.FindActive(click[0]));
                break;
            case "tap":
                Vector2 at = Point(words[1]);
                Host.Tap(at.x, at.y);
                break;
            case "press":
                Host.Press(Host.FindActive(words[1]));
                break;
            case "move":
                Host.MovePointer(Point(words[1]));
                break;
            case "release":
                Host.Release();
                break;
            case "swipe":
                string[] swipe = words[1].Split(' ', 2);
                Host.Swipe(Host.FindActive(swipe[0]), Point(swipe[1]));
                break;
            case "scroll":
                Host.Scroll(Number(words[1]));
                break;
            case "pinch":
                Host.Pinch(new Vector2(Screen.width / 2f, Screen.height / 2f), 200f, Number(words[1]));
                break;
            case "focus":
                Host.Focus(words[1] == "on");
                break;
            case "pause":
                Host.Pause(words[1] == "on");
                break;
            case "generate":
                Generate(words[1]);
                break;
            case "key":
                Host.Key(words[1] == "escape" ? KeyCode.Escape : Enum.Parse<KeyCode>(words[1], true));
                break;
            case "look":
                Look();
                break;
            case "quit":
                Host.Quit();
                return;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }
    catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
    {
        Console.WriteLine("error: " + e.Message);
    }
}
Host.Quit();

static float Number(string text)
{
    return float.Parse(text, CultureInfo.InvariantCulture);
}

static Vector2 Point(string text)
{
    string[] xy = text.Split(' ');
    return new Vector2(Number(xy[0]), Number(xy[1]));
}

// The n-th pressable object of that name, in the order that look lists the buttons.
static GameObject Nth(string name, int n)
{
    List<Button> buttons = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.name == name && Pressable(b)).ToList();
    if (n < 1 || n > buttons.Count) throw new InvalidOperationException("No button " + name + " " + n);
    return buttons[n - 1].gameObject;
}

// The editor's "Generate" menu on the level's GenerationItems that reads Art/Levels/NAME.xml.
static void Generate(string name)
{
    foreach (GenerationItems generator in UnityEngine.Object.FindObjectsOfType<GenerationItems>())
    {
        if (generator.nameXML != name) continue;
        Console.WriteLine("reading " + System.IO.Path.Combine(Application.dataPath, "Art", "Levels", name + ".xml"));
        int before = generator.items.Count;
        Host.ContextMenu(generator, "Generate");
        foreach (GameObject item in generator.items.GetRange(before, generator.items.Count - before))
        {
            Console.WriteLine("item " + item.name + " at " + item.transform.localPosition);
        }
        return;
    }
    Console.WriteLine("no GenerationItems for " + name + " in this scene");
}

// A button that look lists: enabled, interactable and wired to something.
static bool Pressable(Button button)
{
    return button.enabled && button.IsInteractable() && button.onClick.GetPersistentEventCount() > 0;
}

static string PathOf(Component c)
{
    Transform parent = c.transform.parent;
    return parent != null ? parent.name + "/" + c.name : c.name;
}

// Prints the active scene, the texts and pictures that can be seen, the scroll views' positions, the
// level's zoom and the buttons that can be pressed.
static void Look()
{
    Console.WriteLine("scene: " + Host.ActiveScene);
    foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
    {
        if (text.enabled && text.color.a > 0f && text.text.Length > 0) Console.WriteLine("text " + PathOf(text) + ": " + text.text);
    }
    foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>())
    {
        if (image.enabled && image.color.a > 0f && image.sprite != null) Console.WriteLine("image " + PathOf(image) + ": " + image.sprite.name + " at " + (Vector2)image.transform.position + " size " + ((RectTransform)image.transform).sizeDelta);
    }
    foreach (ScrollRect scroll in UnityEngine.Object.FindObjectsOfType<ScrollRect>())
    {
        if (scroll.content != null) Console.WriteLine("scroll " + PathOf(scroll) + ": " + scroll.normalizedPosition);
    }
    foreach (ZoomCanvas zoom in UnityEngine.Object.FindObjectsOfType<ZoomCanvas>())
    {
        Console.WriteLine("zoom " + zoom.name + ": " + zoom.transform.localScale.x.ToString(CultureInfo.InvariantCulture));
    }
    foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
    {
        if (Pressable(button)) Console.WriteLine("button: " + button.name);
    }
}
