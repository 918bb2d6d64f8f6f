using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The host's part: loads StartScene, then reads one typed command per line so that a person can
/// play. Debug.Log output and `show` are what the player sees.
/// </summary>
public static class Program
{
	const string HELP = "commands: press PATH | drag PATH | down X Y | move X Y | up X Y | zoom D | wait N | background | foreground | show | help | quit";

	public static void Main(string[] args)
	{
		Scenes.register();
		EngineHost.Reset("prefs");
		// The engine seeds its random numbers afresh at each start; the host's Reset fixes them for the tests.
		UnityEngine.Random.InitState((int)DateTime.Now.Ticks);
		EngineHost.LoadScene("StartScene");
		Console.WriteLine(HELP);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] a = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0) continue;
			if (a[0] == "quit") break;
			try
			{
				run(a[0], a.Length > 1 ? a[1].Trim() : "");
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}
	}

	static void run(string cmd, string arg)
	{
		switch (cmd)
		{
			case "press":
				if (!EngineHost.Press(arg)) Console.WriteLine("nothing to press at " + arg);
				EngineHost.RunFrames(6);
				break;
			case "drag":
				if (!EngineHost.Drag(arg)) Console.WriteLine("nothing to drag at " + arg);
				EngineHost.RunFrames(2);
				break;
			case "down": EngineHost.PointerDown(point(arg)); EngineHost.RunFrames(2); break;
			case "move": EngineHost.PointerMove(point(arg)); EngineHost.RunFrames(2); break;
			case "up": EngineHost.PointerUp(point(arg)); EngineHost.RunFrames(2); break;
			case "zoom":
				// Half the change of spread for each finger; they meet at 360 at most, never cross.
				float d = Math.Max(number(arg) / 2, -60);
				EngineHost.SetTouches(new Vector2(300, 640), new Vector2(420, 640));
				EngineHost.Frame();
				EngineHost.SetTouches(new Vector2(300 - d, 640), new Vector2(420 + d, 640));
				EngineHost.Frame();
				EngineHost.SetTouches();
				EngineHost.Frame();
				break;
			case "wait": EngineHost.RunSeconds(number(arg)); break;
			case "background": case "foreground": EngineHost.ApplicationPause(cmd == "background"); EngineHost.RunFrames(2); break;
			case "show": Console.Write(EngineHost.Dump()); break;
			default: Console.WriteLine(HELP); break;
		}
	}

	static float number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static Vector3 point(string arg)
	{
		string[] p = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		return new Vector3(number(p[0]), number(p[1]), 0);
	}
}
