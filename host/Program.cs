// The console host: does the engine's part for the scripts in src/. It loads "MainMenu", turns one
// typed command a line into touches and button presses, runs the frames and prints the screen.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
	const string commands = "Commands: play | hold Y (touch at height Y, 0..1) | release | wait S (seconds) | pause | resume | restart | menu | music V | fx V | like | next | hide | double";

	public static void Main()
	{
		// Numbers typed and printed use a dot as the decimal point whatever the machine's locale,
		// so "wait 0.5" parses the same everywhere.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scenes.Register();
		Engine.LoadScene("MainMenu");
		Engine.Frame();
		Print();
		string line;
		while((line = Console.ReadLine()) != null)
		{
			if(line.Trim().Length == 0)
				continue;
			Console.WriteLine("> " + line.Trim());
			try
			{
				// This splits on single spaces, so "wait  2" with two spaces gives three words and
				// is rejected.
				if(!Run(line.Trim().Split(' ')))
				{
					Console.WriteLine(commands);
					continue;
				}
			}
			catch(Exception e)
			{
				// A failing command is reported, the screen is still printed and the loop goes on.
				Console.WriteLine("error: " + e.Message);
			}
			Print();
		}
	}

	// Runs one command; false when it is not one of the commands.
	public static bool Run(params string[] words)
	{
		float value = 0;
		// Only hold, wait, music and fx take a number, and they must have one: "play 1", a bare
		// "hold" and "wait x" all give false.
		bool valued = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		if(valued != (Array.IndexOf(new string[] { "hold", "wait", "music", "fx" }, words[0]) >= 0) || words.Length > 2)
			return false;
		// Only an active menu is found here, so resume, restart, menu, music and fx need the pause
		// menu showing.
		PauseMenu menu = Object.FindObjectOfType<PauseMenu>();
		switch(words[0])
		{
			case "play": Press(Object.FindObjectOfType<StartGame>(), "Play", s => s.PlayGame()); break;
			case "hold":
				Input.touching = true;
				// The touch is at the horizontal centre. Y is an unclamped fraction of the height,
				// so hold 0.5 touches halfway up.
				Input.mousePosition = new Vector3(Screen.width / 2f, value * Screen.height, 0);
				break;
			case "release": Input.touching = false; break;
			// This runs 60 frames a second, so wait 0.5 runs 30 frames. It returns before the two
			// extra frames below.
			case "wait": Engine.Frames(Mathf.RoundToInt(value * 60)); return true;
			case "pause": Press(Find<PauseMenu>(), "Pause", m => m.Pause()); break;
			case "resume": Press(menu, "Resume", m => m.Resume()); break;
			case "restart": Press(menu, "Restart", m => m.Restart()); break;
			case "menu": Press(menu, "Main menu", m => m.MainMenu()); break;
			case "music": Press(menu, "Music volume", m => { m.musicVolume.value = value; m.ChangeMusicVolume(); }); break;
			case "fx": Press(menu, "FX volume", m => { m.fxVolume.value = value; m.ChangeFXVolume(); }); break;
			case "like": Press(Object.FindObjectOfType<NowPlaying>(), "Like", n => n.ToggleLikeTrack()); break;
			case "next": Press(Object.FindObjectOfType<NowPlaying>(), "Next", n => n.PlayRandomNext()); break;
			case "hide": Press(Object.FindObjectOfType<NowPlaying>(), "Hide", n => n.HideNowPlaying()); break;
			case "double": Press(Object.FindObjectOfType<EndGame>(), "Double", e => e.DoubleCoins()); break;
			default: return false;
		}
		// A pressed button shows on the next frames; a scene load starts its scripts in the second.
		Engine.Frames(2);
		return true;
	}

	static void Press<T>(T script, string button, Action<T> onClick) where T : Component
	{
		// A missing script still counts as a valid command, so the frames run and the screen
		// prints.
		if(script == null)
			Console.WriteLine("(no " + button + " button on this screen)");
		else
			onClick(script);
	}

	// Looks at hidden objects too: the pause button sits on the running game's screen, so its
	// menu may be hidden.
	public static T Find<T>() where T : Component
	{
		foreach(GameObject go in Engine.objects)
			if(go.GetComponent<T>() != null)
				return go.GetComponent<T>();
		return null;
	}

	static string Shade(Color c)
	{
		return c.a > 0 ? " (colour " + c.r.ToString("0.0") + " " + c.g.ToString("0.0") + " " + c.b.ToString("0.0") + ")" : "";
	}

	static void Print()
	{
		Console.WriteLine("[" + Engine.sceneName + "]");
		int coins = 0, trees = 0, rocks = 0;
		foreach(GameObject go in Engine.objects)
		{
			if(!go.activeInHierarchy)
				continue;
			Text text = go.GetComponent<Text>();
			Image image = go.GetComponent<Image>();
			Slider slider = go.GetComponent<Slider>();
			if(text != null)
				Console.WriteLine("  " + go.name + ": " + text.text + Shade(text.color));
			if(image != null && image.color.a > 0)
				Console.WriteLine("  " + go.name + Shade(image.color));
			if(slider != null)
				Console.WriteLine("  " + go.name + ": " + slider.value.ToString("0.00"));
			// Inactive prefabs are skipped above, so only placed copies are counted.
			if(go.GetComponent<PlacedItem>() != null)
			{
				coins += go.name == "Coin" ? 1 : 0;
				trees += go.name == "Tree" ? 1 : 0;
				rocks += go.name == "Rock" ? 1 : 0;
			}
		}
		GameObject panel = GameObject.FindGameObjectWithTag("Now Playing");
		if(panel != null)
			Console.WriteLine("  now playing panel x: " + ((RectTransform)panel.transform).anchoredPosition.x.ToString("0"));
		Player player = Object.FindObjectOfType<Player>();
		if(player != null)
		{
			Vector3 at = player.transform.position;
			Console.WriteLine("  rider at " + at.x.ToString("0.0") + ", " + at.y.ToString("0.0") + ", speed " + player.GetComponent<Rigidbody2D>().velocity.magnitude.ToString("0.0") + (player.onGround ? ", on the snow" : ", in the air"));
		}
		EdgeCollider2D snow = Object.FindObjectOfType<EdgeCollider2D>();
		if(snow != null)
			Console.WriteLine("  slope points " + snow.points.Length + "; placed: " + coins + " coins, " + trees + " trees, " + rocks + " rocks");
		Console.WriteLine("  time scale " + Time.timeScale.ToString("0.00"));
	}
}
