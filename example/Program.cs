/*
 * Main connects the Engine callbacks to console output and starts a background thread that queues
 * standard-input lines. It then loads the splash scene and loops: each pass advances one frame by
 * the real elapsed time and, once any wait has passed, takes at most one queued command and hands
 * it to Run. Run dispatches on the first word. Click and Type find a live MonoBehaviour by its
 * type name through Find, then reach its method or field by reflection, converting text arguments
 * with the invariant culture. The loop ends on quit, or once input is closed and the queue is
 * empty.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// The host's part, in Unity's place: loads the first scene, runs the frame loop in real time and, between frames,
// reads commands from standard input, one a line (see README). Prints scene loads, texts as they change and windows as they open.
public static class Program
{
	/// <summary>
	/// Shared by the reader thread, which adds, and the frame loop, which takes. CompleteAdding at
	/// end of input is what lets IsCompleted end the loop.
	/// </summary>
	static readonly BlockingCollection<string> commands = new BlockingCollection<string>();

	public static int Main(string[] args)
	{
		Scenes.Register();
		Engine.sceneLoaded = name => Console.WriteLine("[scene] " + name);
		Engine.textChanged = text => Console.WriteLine("[text] " + text.gameObject.name + ": " + Flat(text.text));
		// Only GameObjects that carry a MenuScreen behaviour are printed as opened windows.
		Engine.activated = go => { if (go.GetComponents<MonoBehaviour>().Any(b => b is MenuScreen)) Console.WriteLine("[open] " + go.name); };
		Engine.log = line => Console.WriteLine("[log] " + Flat(line));

		// ReadLine blocks, so it runs off the frame loop's thread. IsBackground lets the process
		// exit when Main returns even while a read is pending.
		new Thread(() => {
			string line;
			while ((line = Console.In.ReadLine()) != null)
				commands.Add(line);
			commands.CompleteAdding();
		}) { IsBackground = true }.Start();

		SceneManager.LoadScene("SplashScreen");
		var clock = Stopwatch.StartNew();
		double last = 0, waitUntil = 0;
		while (!Engine.quitRequested) {
			double now = clock.Elapsed.TotalSeconds;
			// The step is capped so a long gap moves the game at most 0.1 s; for example, a 0.5 s
			// stall becomes a 0.1 s frame.
			Engine.Frame((float)Math.Min(now - last, 0.1));
			last = now;
			// After "wait 2" taken at now = 5, no command is taken until now reaches 7, while
			// frames keep running.
			if (now >= waitUntil) {
				string command;
				if (commands.TryTake(out command))
					waitUntil = now + Run(command.Trim());
				else if (commands.IsCompleted)
					break;
			}
			// This gives about 60 passes a second; the real elapsed time, not this sleep, sets
			// each frame's step.
			Thread.Sleep(16);
		}
		return 0;
	}

	// Runs one command; returns the seconds to let the game run before the next one.
	public static double Run(string command)
	{
		// Blank lines and "#" lines are skipped without being echoed and cost no wait.
		if (command.Length == 0 || command.StartsWith("#"))
			return 0;
		Console.WriteLine("> " + command);
		// Empty entries are dropped, so repeated spaces are harmless. A missing argument raises
		// IndexOutOfRangeException, which the catch below prints.
		string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (words[0]) {
			case "click": Click(words[1], words.Skip(2).ToArray()); break;
			case "type": Type(words[1], string.Join(" ", words.Skip(2))); break;
			case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
			case "touch": Input.InjectTouch(new Vector2(Number(words[1]), Number(words[2]))); break;
			case "wait": return Number(words[1]);
			case "screen": Screen(); break;
			case "quit": Engine.quitRequested = true; break;
			default: Console.WriteLine("unknown command: " + words[0]); break;
			}
		} catch (Exception e) {
			// Exceptions thrown by a method called through reflection arrive wrapped, so the inner
			// exception is shown when there is one.
			Console.WriteLine("error: " + (e.InnerException ?? e).GetType().Name + ": " + (e.InnerException ?? e).Message);
		}
		return 0;
	}

	// click <Behaviour>.<method> [args]: what the scene's button would do
	static void Click(string target, string[] args)
	{
		MonoBehaviour behaviour = Find(target);
		// Everything after the first dot is the member name; for "MainScreen.Open 2" this gives
		// "Open" with args ["2"].
		string name = target.Substring(target.IndexOf('.') + 1);
		// This takes the first public instance method whose name and parameter count both match.
		// If none matches, First throws, and Run reports the error.
		MethodInfo method = behaviour.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
			.First(m => m.Name == name && m.GetParameters().Length == args.Length);
		object[] values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
		method.Invoke(behaviour, values);
	}

	// type <Behaviour>.<field> <text>: sets the text of that InputField
	static void Type(string target, string text)
	{
		MonoBehaviour behaviour = Find(target);
		// Only public instance fields are found. If the field is missing, GetValue on null throws,
		// and Run prints the error.
		FieldInfo field = behaviour.GetType().GetField(target.Substring(target.IndexOf('.') + 1));
		((InputField)field.GetValue(behaviour)).text = text;
	}

	static void Screen()
	{
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
			Console.WriteLine("  " + text.gameObject.name + ": " + Flat(text.text));
		// Only partly filled images are listed; a fillAmount of 0.347 prints as "35% filled".
		foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>())
			if (image.fillAmount < 1)
				Console.WriteLine("  " + image.gameObject.name + ": " + Math.Round(image.fillAmount * 100) + "% filled");
	}

	static MonoBehaviour Find(string target)
	{
		// The target must contain a dot; otherwise Substring gets a length of -1 and throws. The
		// first active behaviour whose short type name matches is used.
		string typeName = target.Substring(0, target.IndexOf('.'));
		MonoBehaviour found = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => b.GetType().Name == typeName);
		if (found == null)
			throw new InvalidOperationException("no active " + typeName + " in the scene");
		return found;
	}

	static object Convert(string value, System.Type type)
	{
		// Enums are parsed by name, ignoring case. Everything else goes through ChangeType with
		// the invariant culture, so "1.5" parses the same under any locale.
		if (type.IsEnum)
			return Enum.Parse(type, value, true);
		return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}

	static float Number(string value)
	{
		return float.Parse(value, CultureInfo.InvariantCulture);
	}

	static string Flat(string value)
	{
		return value == null ? "" : value.Replace("\n", " / ");
	}
}
