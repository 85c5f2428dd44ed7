using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Boots the first scene and runs the frame loop, reading taps from standard input, one a line:
/// "wait S", "send TYPE METHOD [ARG]", "key NAME", "click". At the end of input it runs on for
/// IdleSeconds, then ends.
/// </summary>
public static class Program
{
    const float IdleSeconds = 10f;

    public static void Main()
    {
        BuildList.Register();
        string save = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "KidsFitnessStory");
        Host.SetPaths(Path.Combine(AppContext.BaseDirectory, "StreamingAssets"), save);
        Host.LoadFirstScene();
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            Console.WriteLine("> " + line);
            switch (words[0])
            {
                case "wait":
                    RunUntilQuit(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "send":
                    Send(words[1], words[2], words.Length > 3 ? Argument(words[3]) : null);
                    break;
                case "key":
                    Host.PressKey(Enum.Parse<KeyCode>(words[1]));
                    Host.Step();
                    break;
                case "click":
                    Host.PressMouse();
                    Host.Step();
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        RunUntilQuit(IdleSeconds);
        Console.WriteLine("Ended in scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    static void RunUntilQuit(float seconds)
    {
        for (float t = 0; t < seconds && !Host.QuitRequested; t += Host.FrameTime)
            Host.Step();
    }

    /// <summary>SendMessage to the first live component of that type name, as a scene's button would:
    /// only to a public method of the game's own scripts.</summary>
    static void Send(string typeName, string method, object argument)
    {
        foreach (var behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            if (behaviour.GetType().Name == typeName)
            {
                if (behaviour.GetType().GetMethods().Any(m => m.Name == method && m.DeclaringType.Assembly == typeof(HomePageManager).Assembly))
                    behaviour.SendMessage(method, argument);
                else
                    Console.WriteLine("no public handler " + typeName + "." + method);
                return;
            }
        Console.WriteLine("no live " + typeName);
    }

    static object Argument(string word)
    {
        if (int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
            return i;
        if (float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
            return f;
        return word;
    }
}
