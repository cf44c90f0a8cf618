using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Prime31;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for the scripts: builds the scenes, runs the frames in simulated time and
/// turns the visitor's typed actions into keys, taps, head turns, button presses and alert answers.
/// </summary>
public class Player
{
    GameObject gazeTarget;

    /// <summary>Builds the scenes (Search.url pointed at the server) and loads the start-up scene.</summary>
    public Player(string serverUrl, bool cardboard)
    {
        Engine.Reset();
        Scenes.Register(serverUrl, cardboard);
        Engine.Boot();
    }

    /// <summary>Starts the search server stand-in on a free port of 127.0.0.1 and gives its url.</summary>
    public static string StartServer()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        SearchServer.Start(port);
        return "http://127.0.0.1:" + port + "/vrapp/";
    }

    /// <summary>One frame, the head kept turned toward what the visitor looks at.</summary>
    public void Step()
    {
        GameObject head = GameObject.Find("CenterEyeAnchor");
        if (gazeTarget && head) head.transform.LookAt(gazeTarget.transform.position);
        Engine.Step();
    }

    public void Wait(float seconds)
    {
        int frames = (int)Math.Ceiling(seconds / Engine.frameTime - 1e-4);
        for (int i = 0; i < frames; i++) Step();
    }

    /// <summary>Runs one line of input; gives what it prints, or null.</summary>
    public string Execute(string line)
    {
        try { return Run(line); }
        catch (Exception e)
        {
            // A script's exception is logged and the experience goes on, as in Unity.
            Debug.LogException(e);
            return null;
        }
    }

    string Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 2);
        string command = words[0], argument = words.Length > 1 ? words[1] : "";
        switch (command)
        {
            case "wait":
                Wait(float.Parse(argument, CultureInfo.InvariantCulture));
                return null;
            case "key":
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), argument, true));
                Step();
                return null;
            case "letter":
                Search().addLetterToInput(argument == "" ? " " : argument);
                return null;
            case "keyboard":
                Search().KeyboardInput(argument == "" ? " " : argument);
                return null;
            case "look":
                gazeTarget = GameObject.Find(argument);
                return gazeTarget ? null : "nothing named " + argument;
            case "tap":
                float[] xy = argument.Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                Engine.Tap(xy[0], xy[1]);
                Step();
                return null;
            case "alert":
                EtceteraAndroidManager.Answer(argument);
                return null;
            case "start":
                HomeScript home = UnityEngine.Object.FindObjectOfType<HomeScript>();
                if (!home) return "no Cardboard home canvas";
                home.nameInput.text = argument;
                home.startExperience();
                return null;
            case "show":
                GameObject go = Engine.FindAny(argument);
                return go ? Show(argument, go) : argument + ": not found";
            default:
                return "unknown command: " + line;
        }
    }

    static Search Search() { return GameObject.Find("SearchObject").GetComponent<Search>(); }

    /// <summary>What the visitor could see or hear of an object.</summary>
    public static string Show(string path, GameObject go)
    {
        Transform t = go.transform;
        StringBuilder s = new StringBuilder(string.Format(CultureInfo.InvariantCulture, "{0}: active={1} position={2} rotation={3} scale={4}",
            path, go.activeInHierarchy, t.position, t.eulerAngles, t.localScale));
        foreach (Text text in go.GetComponents<Text>()) s.Append(" text=\"" + text.text + "\"");
        foreach (InputField field in go.GetComponents<InputField>()) s.Append(" input=\"" + field.text + "\"");
        foreach (TextMesh mesh in go.GetComponents<TextMesh>()) s.Append(" textmesh=\"" + mesh.text + "\"");
        foreach (AudioSource audio in go.GetComponents<AudioSource>())
            s.Append(" clip=" + (audio.clip ? audio.clip.name : "none") + (audio.isPlaying ? " playing" : "") + string.Format(CultureInfo.InvariantCulture, " volume={0:F2}", audio.volume));
        foreach (Camera camera in go.GetComponents<Camera>())
            s.Append(string.Format(CultureInfo.InvariantCulture, " clip={0}..{1}", camera.nearClipPlane, camera.farClipPlane));
        foreach (Renderer r in go.GetComponents<Renderer>())
            if (r.sharedMaterial && r.sharedMaterial.mainTexture) s.Append(" texture=" + r.sharedMaterial.mainTexture.width + "x" + r.sharedMaterial.mainTexture.height);
        return s.ToString();
    }
}
