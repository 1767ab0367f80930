// The start: does the host's part (loads the scene "test" and runs the frames) and reads commands from standard input.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Registers the scene builder, loads it, then handles one input line at a time until the input
// ends or the game marks itself quit. The first word picks the command, and format, argument and
// index errors from a malformed line are printed instead of ending the loop.
Engine.scenes["test"] = TestScene.Build;
Engine.Load("test");
string line;
while (!Application.hasQuit && (line = Console.ReadLine()) != null)
{
    // Empty words are dropped, so a blank line gives no words and FirstOrDefault returns null,
    // which does nothing.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "hold":
                // The axis name is every word between the command and the last word, which is the
                // value: "hold Slow Down 1" sets axes["Slow Down"] to 1.
                Input.axes[string.Join(" ", words[1..^1])] = float.Parse(words[^1]);
                break;
            case "key":
                Input.PressKey(Enum.Parse<KeyCode>(words[1]));
                break;
            case "run":
                Engine.Run(int.Parse(words[1]));
                PrintScreen();
                break;
            case "click":
                Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 0);
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }
    catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
    {
        // A bare "hold" lands here too: the range 1..^1 throws ArgumentOutOfRangeException, which
        // is a subtype of ArgumentException.
        Console.WriteLine("bad command: " + line);
    }
}

// What the UI's buttons do; a button is clicked only while it is shown.
static void Click(string button, int id)
{
    // With no active ShopManager, [0] throws IndexOutOfRangeException, which the loop's catch
    // reports as a bad command.
    ShopManager shop = Object.FindObjectsOfType<ShopManager>()[0];
    GameManager gm = Object.FindObjectsOfType<GameManager>()[0];
    Action action = button switch {
        "ItemInfo" => () => shop.ItemInfo(id),
        "Purchase" => shop.Purchase,
        "Close" => () => shop.Close(gm.rm),
        "Restart" => gm.Restart,
        "Quit" => gm.Quit,
        _ => null };
    GameObject shown = button == "Purchase" ? shop.buyButton : button == "Restart" || button == "Quit" ? gm.endScreen : shop.shopScreen;
    if (action == null) Console.WriteLine("unknown button: " + button);
    else if (!shown.activeInHierarchy) Console.WriteLine(button + " is not shown");
    else action();
}

// The screen as text: the shown UI texts and buttons, the minimap (a letter per room sprite, '.' hidden) and the shown sprites.
static void PrintScreen()
{
    Console.WriteLine($"== {Time.time:0.00} s");
    foreach (Text text in Object.FindObjectsOfType<Text>())
        if (text.text != "") Console.WriteLine(text.text);
    foreach (Image image in Object.FindObjectsOfType<Image>())
        if (image.gameObject.name != "Cell") Console.WriteLine($"[{image.sprite?.name}]");
    foreach (GameManager gm in Object.FindObjectsOfType<GameManager>())
        foreach (Transform row in gm.miniMap)
            Console.WriteLine(string.Concat(row.Cast<Transform>().Select(cell => cell.gameObject.activeSelf ? cell.GetComponent<Image>().sprite.name[0] : '.')));
    foreach (SpriteRenderer sprite in Object.FindObjectsOfType<SpriteRenderer>())
        if (sprite.enabled) Console.WriteLine($"{sprite.gameObject.name} {(Vector2)sprite.transform.position}");
}
