// The host program: starts the game at the intro scene, then plays the commands
// read one a line from standard input (tap, press, back, throw, java, wait, look, quit).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static void Main(string[] args)
	{
		// data folder: the first argument, else the BOWLING_DATA setting, else ./example-data
		string data = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("BOWLING_DATA") ?? "example-data";
		Application.dataPath = AppContext.BaseDirectory;
		Host.Reset(Path.GetFullPath(data));
		// the phone's language (e.g. ko): the second argument, else the BOWLING_LANGUAGE setting
		string language = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("BOWLING_LANGUAGE");
		if (language != null)
		{
			AndroidJavaObject.SetAnswer("com.velrovo.plugins.Plugins", "GetLanguageCode", language);
			AndroidJavaObject.SetAnswer("com.velrovo.util.CrossManager", "cross_getLanguage", language);
		}
		// the more-games list comes from this machine: <data>/web/moregames.json, if it is there
		MoreManager.Instance.strListUrl = new Uri(Path.Combine(Path.GetFullPath(data), "web", "moregames.json")).AbsoluteUri;
		Scenes.Install();
		SceneManager.LoadScene(Scenes.INTRO);
		// one frame loads the scene, the next starts its objects
		Host.Frame();
		Host.Frame();
		Console.WriteLine("started: " + SceneManager.GetActiveScene().name);
		printSent(0);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				continue;
			Console.WriteLine("> " + line.Trim());
			int sent = AndroidJavaObject.Log.Count;
			try
			{
				bool more = Play(words);
				printSent(sent);
				if (!more)
					break;
				if (Application.quitRequested)
				{
					Console.WriteLine("the game quit");
					break;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
		}
	}

	// what the game sent to the Android side since that many calls
	private static void printSent(int from)
	{
		for (int i = from; i < AndroidJavaObject.Log.Count; ++i)
			Console.WriteLine("  to android: " + Call(AndroidJavaObject.Log[i]));
	}

	// plays one command; false on quit
	private static bool Play(string[] words)
	{
		string rest = string.Join(" ", words, 1, words.Length - 1);
		switch (words[0])
		{
			case "tap": Console.WriteLine(Tap(words[1], words.Length > 2 ? words[2] : null)); break;
			case "back":
				Input.PressKey(KeyCode.Escape);
				Host.Frame();
				Console.WriteLine("back: " + Where());
				break;
			case "throw": Console.WriteLine(GameSceneBuilder.Throw(Slice(words))); break;
			case "java": Java(words[1], string.Join(" ", Slice(Slice(words)))); break;
			case "wait":
				Host.Run(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
				Console.WriteLine("waited " + rest + " s: " + Where());
				break;
			case "press": Console.WriteLine(Press(rest)); break;
			case "look": Look(); break;
			case "quit": return false;
			default: Console.WriteLine("commands: tap Class.method [arg], press LABEL, back, throw ..., java method args, wait SECONDS, look, quit"); break;
		}
		return true;
	}

	private static string[] Slice(string[] words)
	{
		string[] rest = new string[words.Length - 1];
		Array.Copy(words, 1, rest, 0, rest.Length);
		return rest;
	}

	// calls a public method of an active component of that class (or on the object of that name,
	// e.g. `tap Gold10000.OnClick`), then runs a few frames
	private static string Tap(string target, string arg)
	{
		string[] parts = target.Split('.');
		int count = arg == null ? 0 : 1;
		foreach (MonoBehaviour component in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
		{
			if ((component.GetType().Name != parts[0] && component.gameObject.name != parts[0]) || !component.gameObject.activeInHierarchy)
				continue;
			foreach (MethodInfo method in component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
			{
				ParameterInfo[] parameters = method.GetParameters();
				if (method.Name != parts[1] || parameters.Length < count || (parameters.Length > count && !parameters[count].IsOptional))
					continue;
				// the argument, then the defaults of optional parameters (tap UIManager.showPopup AlertPopup)
				object[] values = new object[parameters.Length];
				for (int i = 0; i < values.Length; ++i)
					values[i] = i < count ? (parameters[i].ParameterType == typeof(int) ? (object)int.Parse(arg) : arg) : parameters[i].DefaultValue;
				method.Invoke(component, values);
				Host.Run(0.2f);
				return "tapped " + target + ": " + Where();
			}
		}
		return "nothing active to tap as " + target;
	}

	// delivers a message from the Android side, then prints what the game sent back; the store's
	// purchase report (receiveInt 46) is not delivered: the store stand-in reports no purchase
	private static void Java(string name, string data)
	{
		if (name == "receiveInt" && data.Split('|')[0] == "46")
		{
			Console.WriteLine("the store stand-in reports no purchase: nothing delivered");
			return;
		}
		MethodInfo method = typeof(Adapter).GetMethod(name, new Type[] { typeof(string) });
		if (method == null)
		{
			Console.WriteLine("no Adapter." + name + "(string)");
			return;
		}
		method.Invoke(Adapter.Instance, new object[] { data });
		Host.Frame();
		Console.WriteLine("java " + name + " " + data + ": " + Where());
	}

	// a click on the active button labelled so (its object's name or a text on it, e.g. a stage
	// number), as a finger gives it: only an enabled, interactable button reacts
	private static string Press(string label)
	{
		foreach (UnityEngine.UI.Button button in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>())
		{
			bool named = button.gameObject.name == label;
			foreach (UnityEngine.UI.Text text in button.GetComponentsInChildren<UnityEngine.UI.Text>(true))
				named |= text.text == label;
			if (!named)
				continue;
			if (!button.enabled || !button.interactable)
				return "button " + label + " is locked";
			button.onClick.Invoke();
			Host.Run(0.2f);
			return "pressed " + label + ": " + Where();
		}
		return "no button " + label;
	}

	private static string Call(AndroidCall call)
	{
		List<string> args = new List<string>();
		foreach (object a in call.Args)
			args.Add(a is byte[] ? string.Join("|", (byte[])a) : Convert.ToString(a));
		if (call.Method == "send" && args.Count > 0)
			args[0] = ((MESSAGE)int.Parse(args[0])).ToString();
		return call.Method + "(" + string.Join(", ", args) + ")";
	}

	private static string Where()
	{
		List<string> popups = new List<string>();
		foreach (UIScreen popup in UIManager.Instance.openPopups())
			popups.Add(popup.gameObject.name);
		return SceneManager.GetActiveScene().name + (popups.Count > 0 ? " [" + string.Join(", ", popups) + "]" : "")
			+ (Time.timeScale == 0f ? " (paused)" : "");
	}

	// the scene, the open popups and the texts shown
	private static void Look()
	{
		Console.WriteLine("scene: " + Where());
		foreach (UnityEngine.UI.Text text in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
		{
			if (text.gameObject.activeInHierarchy && text.enabled && !string.IsNullOrEmpty(text.text))
				Console.WriteLine("  " + text.gameObject.name + ": " + text.text);
		}
	}
}
