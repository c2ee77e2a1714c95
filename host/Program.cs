/*
 * Runs the game without a window, driven by commands on standard input. It sets the persistent
 * data path from the first argument (default "data"), logs each loaded scene, registers the scenes
 * and starts the loop. It then reads one command per line until input ends or a quit is requested.
 * A click or press is followed by one EngineLoop.Step; a wait runs the loop for that many seconds.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Starts the game as the Unity player would: loads scene 0 and runs the loop at a fixed step.
/// Reads the player's actions from standard input: click NAME, press ACTION, wait SECONDS, quit.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "data");
        Directory.CreateDirectory(Application.persistentDataPath);
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Console.WriteLine("[scene] " + scene.buildIndex + " " + scene.name);
            if (!EngineLoop.HasSceneContent(scene.name))
                Console.WriteLine("[scene] the content of scene " + scene.buildIndex + " (" + scene.name + ") is not in this repository");
        };
        Scenes.Register();
        EngineLoop.Start();

        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Splits on the first space only, so a button name that contains spaces stays whole;
            // spaces before the argument are trimmed on the next line.
            string[] parts = line.Trim().Split(' ', 2);
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "click":
                    // Only interactable buttons count; if several share the name, the first one
                    // found is clicked.
                    Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == arg && b.IsInteractable());
                    if (button == null) Console.WriteLine("[host] no active button named " + arg);
                    else { Console.WriteLine("[host] click " + arg); button.OnPointerClick(new PointerEventData(EventSystem.current)); }
                    EngineLoop.Step();
                    break;
                case "press":
                    // In the Rewired player used here, Press marks the action down from the next
                    // frame and up one frame later, so it reads as a single tap.
                    ReInput.players.GetPlayer(0).Press(arg);
                    EngineLoop.Step();
                    break;
                // A number that fails to parse (invariant culture: "0.5", not "0,5") falls through
                // to the unknown-command message.
                case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                    EngineLoop.Run(seconds);
                    break;
                case "quit":
                    Application.Quit();
                    break;
                case "":
                    break;
                default:
                    Console.WriteLine("[host] unknown command: " + line + " (click NAME, press ACTION, wait SECONDS, quit)");
                    break;
            }
        }
        // If input runs out before a quit, Application.Quit is still called, so both ways of
        // ending go through it.
        if (!EngineLoop.QuitRequested) Application.Quit();
        Console.WriteLine("[host] quit");
        return 0;
    }
}
