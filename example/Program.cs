using System;
using System.Globalization;
using Example;
using UnityEngine;
using UnityEngine.UI;

// The start: does the engine host's part. It registers the scenes, launches the first one and then
// reads commands, one a line, until standard input ends:
//   wait SECONDS | click NAME | tap X Y | key escape | look | quit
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
                Host.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "click":
                Host.Click(words[1]);
                break;
            case "tap":
                string[] xy = words[1].Split(' ');
                Host.Tap(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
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

static string PathOf(Component c)
{
    Transform parent = c.transform.parent;
    return parent != null ? parent.name + "/" + c.name : c.name;
}

// Prints the active scene, the texts that can be seen and the buttons that can be pressed.
static void Look()
{
    Console.WriteLine("scene: " + Host.ActiveScene);
    foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
    {
        if (text.enabled && text.color.a > 0f && text.text.Length > 0) Console.WriteLine("text " + PathOf(text) + ": " + text.text);
    }
    foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>())
    {
        if (image.enabled && image.color.a > 0f && image.sprite != null) Console.WriteLine("image " + PathOf(image) + ": " + image.sprite.name);
    }
    foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
    {
        if (button.enabled && button.IsInteractable() && button.onClick.GetPersistentEventCount() > 0) Console.WriteLine("button: " + button.name);
    }
}
