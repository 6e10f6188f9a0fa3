// The start: plays Unity's part. Registers the scenes, loads the first, runs frames of 1/30 s (paced to real
// time) and reads what the user does, one line at a time, from standard input:
//   press <object> <method> [arg]   a button: calls the public method on a component of the named (or tagged) object
//   key <KeyCode>                   a key (Escape is Android's back button)
//   touch <x> <y>                   a tap at screen point x, y
//   drag <x1> <y1> <x2> <y2>        a drag over 10 frames
//   show <page> / hide <page>       show a printed page to the camera, or take it away (by target name)
//   frame <image file>              a new camera frame
//   close-browser                   the user closes the in-app browser
//   close-video-center              the user leaves the recorder's video centre
//   wait <N>                        N frames
//   quit                            stop
// Every line also runs one frame; an empty line only does that. Application.Quit ends the program too.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    static readonly Queue<Touch[]> touches = new Queue<Touch[]>();
    static readonly Stopwatch clock = Stopwatch.StartNew();
    static long nextFrameMs;

    public static int Main(string[] args)
    {
        Engine.Reset();
        Engine.BeforeFrame += Pace;
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Frame();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try { Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) { Console.WriteLine("host: " + e.Message); }
        }
        Engine.Frames(30);
        return 0;
    }

    static void Pace()
    {
        if (touches.Count > 0) Input.SetTouches(touches.Dequeue());
        long wait = nextFrameMs - clock.ElapsedMilliseconds;
        if (wait > 0) System.Threading.Thread.Sleep((int)wait);
        nextFrameMs = clock.ElapsedMilliseconds + (long)(Engine.FrameTime * 1000);
    }

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static void Run(string[] w)
    {
        if (w.Length > 0) Console.WriteLine("> " + string.Join(" ", w));
        switch (w.Length > 0 ? w[0] : "")
        {
            case "press": Press(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); break;
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); break;
            case "touch":
                Vector2 p = new Vector2(F(w[1]), F(w[2]));
                touches.Enqueue(new[] { new Touch(0, p, TouchPhase.Began) });
                touches.Enqueue(new[] { new Touch(0, p, TouchPhase.Ended) });
                break;
            case "drag":
                Vector2 a = new Vector2(F(w[1]), F(w[2])), b = new Vector2(F(w[3]), F(w[4]));
                touches.Enqueue(new[] { new Touch(0, a, TouchPhase.Began) });
                for (int i = 1; i <= 10; i++)
                    touches.Enqueue(new[] { new Touch(0, Vector2.Lerp(a, b, i / 10f), TouchPhase.Moved, (b - a) / 10) });
                touches.Enqueue(new[] { new Touch(0, b, TouchPhase.Ended) });
                break;
            case "show": Vuforia.TrackerStandIn.Show(w[1]); break;
            case "hide": Vuforia.TrackerStandIn.Hide(w[1]); break;
            case "frame": DeviceCamera.SetFrame(w[1]); break;
            case "close-browser": InAppBrowser.UserClosed(); break;
            case "close-video-center": cn.sharerec.ShareREC.CloseVideoCenter(); break;
            case "wait": Engine.Frames(int.Parse(w[1])); break;
            case "quit": Engine.QuitRequested = true; return;
            case "": break;
            default: Console.WriteLine("host: unknown command " + w[0]); break;
        }
        Engine.Frames(1 + touches.Count);
    }

    // A button press: the public method named on a component of the object named (or tagged) so.
    public static void Press(string objectName, string method, string arg)
    {
        GameObject go = GameObject.Find(objectName) ?? GameObject.FindWithTag(objectName);
        if (go == null) { Console.WriteLine("host: no active object " + objectName); return; }
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = mb.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null) continue;
            object[] args = arg == null ? null : new[] { Arg(arg, m.GetParameters()[0].ParameterType) };
            try { m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Console.WriteLine("Exception: " + e.InnerException); }
            return;
        }
        Console.WriteLine("host: " + objectName + " has no public " + method);
    }

    static object Arg(string s, Type t)
    {
        if (t.IsEnum) return Enum.Parse(t, s, true);
        return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }
}
