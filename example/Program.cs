// Does the Unity engine's part for the pipe puzzle on the stand-in engine: runs the frames, turns typed
// commands into input and prints what a player would see. The scenes are built in Scenes.cs.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Invariant culture makes float.Parse read the numbers given to tap and wait with a dot as the
/// decimal point on any machine.
/// </summary>
public static class Program
{
	public const float FRAME_SECONDS = 0.02f;

	//開いた口（上 1、右 2、下 4、左 8）から描く一文字
	private const string GLYPHS = " ╵╶└╷│┌├╴┘─┴┐┤┬┼";

	static void Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;

		if (args.Length > 0)
		{
			// The first argument, if given, names a RuntimePlatform value such as
			// WindowsWebPlayer.
			Application.platform = Enum.Parse<RuntimePlatform>(args[0]);
		}

		Scenes.Register();
		Engine.Load("gamescene2");
		// One frame runs every Start of the title scene before the first print.
		Engine.Frame(FRAME_SECONDS);
		Print();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Run(line);
			Print();
		}
	}

	//一行の命令：入力のあるフレームと、もう一フレーム
	public static void Run(string command)
	{
		string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);

		switch (words.FirstOrDefault())
		{
			case "tap":
				Input.Tap(new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0));
				break;
			case "click":
				GameObject button = GameObject.Find(words[1]);
				// The handler runs between frames, and the two frames after the switch let the
				// scripts react to it.
				button?.GetComponent<Button>()?.onClick();
				break;
			case "back":
				Input.Hold(KeyCode.Escape);
				break;
			case "wait":
				// Frames run while the elapsed total is below S, so wait 0.05 runs three frames
				// (at 0, 0.02 and 0.04).
				for (float time = 0; time < float.Parse(words[1]); time += FRAME_SECONDS)
				{
					Engine.Frame(FRAME_SECONDS);
				}
				return;
			default:
				Console.WriteLine("commands: tap X Y, wait S, click NAME, back");
				return;
		}

		// Input lasts only the first frame and is cleared after its Update; a level requested then
		// loads at the frame's end, and the second frame runs the new scene's Start.
		Engine.Frame(FRAME_SECONDS);
		Engine.Frame(FRAME_SECONDS);
	}

	//盤面、有効な文字、カナデの顔、押せるボタン
	public static void Print()
	{
		Console.WriteLine("[" + Application.loadedLevelName + "]");

		PipelineController[,] board = Board();
		bool isGameScene = Object.FindObjectsOfType<PipelineRole>().Length > 0;

		// Rows print from the top down, so y grows upward as it does in the world.
		for (int y = PipelineRole.COUNT_Y - 1; y >= 0 && isGameScene; --y)
		{
			string row = "";

			for (int x = 0; x < PipelineRole.COUNT_X; ++x)
			{
				row += board[x, y] == null ? " . " : Glyph(board[x, y]);
			}

			Console.WriteLine(row);
		}

		foreach (Text text in Object.FindObjectsOfType<Text>())
		{
			Console.WriteLine(text.gameObject.name + ": " + text.text);
		}

		foreach (KanadeController kanade in Object.FindObjectsOfType<KanadeController>())
		{
			Console.WriteLine("Kanade: " + kanade.GetComponent<SpriteRenderer>().sprite?.name);
		}

		Console.WriteLine("Buttons: " + string.Join(" ", Object.FindObjectsOfType<Button>().Select(b => b.gameObject.name)));
	}

	//ます目に止まっているパイプ（飛んでいるもの、落ちているものは入らない）
	public static PipelineController[,] Board()
	{
		PipelineController[,] board = new PipelineController[PipelineRole.COUNT_X, PipelineRole.COUNT_Y];

		foreach (PipelineController pipe in Object.FindObjectsOfType<PipelineController>().Where(p => p.transform.position.z == 0 && p.IsEndGotoY()))
		{
			// Positions are cast straight to indexes, which fits cells one unit wide with the
			// lower left at the origin, as Scenes sets up.
			board[(int)pipe.transform.position.x, (int)pipe.transform.position.y] = pipe;
		}

		return board;
	}

	//コインは $、水は ~
	private static string Glyph(PipelineController pipe)
	{
		int sides = 0;

		for (int dir = 0; dir < 4; ++dir)
		{
			// Each open side sets bit dir, so sides runs from 0 to 15 and indexes GLYPHS; a pipe
			// open toward directions 0 and 1 gives 3.
			sides |= pipe.IsCanIn((Direction)dir) ? 1 << dir : 0;
		}

		bool isWater = pipe.GetComponent<SpriteRenderer>().sprite.name.StartsWith("Water");

		// Each cell prints three characters, like the " . " of an empty cell, so the columns stay
		// aligned.
		return (pipe.IsCoin() ? "$" : " ") + GLYPHS[sides] + (isWater ? "~" : " ");
	}
}
