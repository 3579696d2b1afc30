/*
 * Drives the game's scenes frame by frame through Program.Run commands (tap, click, wait, back)
 * and checks the board, score, timer, cut-ins, scene changes and save data. The helpers work on
 * the pipe grid from Program.Board(). Sides reads a pipe's openings after a number of clockwise
 * turns. Reached floods water from the top-right entrance as a reference for the wet pipes.
 * FindPath and CompleteLine search for rotations that carry water out of the bottom and tap them
 * in. Load seeds UnityEngine.Random, so each seed gives a repeatable board.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

//例のプログラムのシーンとフレームで、タップ、クリック、時間で遊ぶ
public class GameTests
{
	/// <summary>
	/// Steps for directions 0 to 3 in the order up, right, down, left, as Sides uses them; y grows
	/// upward, so direction 2 lowers y and a y below 0 lies past the bottom row.
	/// </summary>
	private static readonly int[] DX = { 0, 1, 0, -1 };
	private static readonly int[] DY = { 1, 0, -1, 0 };

	public GameTests()
	{
		// xUnit builds a new instance for each test, so every test gets its own data folder and
		// does not see saves such as PlayerPrefs.json from another; LinuxPlayer is the baseline
		// platform that two tests switch away from.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "pipe-tests", Guid.NewGuid().ToString());
		Application.platform = RuntimePlatform.LinuxPlayer;
		Scenes.Register();
	}

	private static void Load(string scene, int seed = 1)
	{
		// The seed fixes the board layout so tests that rely on a given layout (seeds 6 and 8)
		// repeat; the 0.1 s wait lets the loaded scene run its first frames before anything is
		// checked.
		UnityEngine.Random.seed = seed;
		Engine.Load(scene);
		Program.Run("wait 0.1");
	}

	private static void StartGame(int seed = 1)
	{
		Load("gamescene", seed);
		// Play starts only once Ready is clicked; before that, taps do not turn pipes.
		Program.Run("click Ready");
	}

	private static T Find<T>(string name) where T : Component
	{
		// Gives null when no object has that name, which the tests use to check that something is
		// hidden; TextOf on a missing name throws instead.
		return GameObject.Find(name)?.GetComponent<T>();
	}

	private static string TextOf(string name)
	{
		return Find<Text>(name).text;
	}

	private static PipelineRole Role
	{
		// Takes the first PipelineRole found; the game scene is expected to hold one.
		get { return Object.FindObjectsOfType<PipelineRole>()[0]; }
	}

	private static List<PipelineController> Wet()
	{
		// Water-filled pipes, told apart by a sprite name beginning with Water.
		return Object.FindObjectsOfType<PipelineController>().Where(p => p.GetComponent<SpriteRenderer>().sprite.name.StartsWith("Water")).ToList();
	}

	//turn 回右に回したあとの開いた口（上、右、下、左）
	private static bool[] Sides(PipelineController pipe, int turn = 0)
	{
		// A clockwise quarter turn moves the opening at side d to d+1, so side dir after turn
		// turns comes from (dir - turn) mod 4, and the +4 keeps it non-negative; for example, turn
		// 1 and dir 0 (up) ask IsCanIn(3), the left side, which one right turn brings to the top.
		return Enumerable.Range(0, 4).Select(dir => pipe.IsCanIn((Direction)((dir + 4 - turn) % 4))).ToArray();
	}

	//右から右上に入り、向かい合って開いた口を通って水が届くパイプ
	private static HashSet<PipelineController> Reached()
	{
		PipelineController[,] board = Program.Board();
		HashSet<PipelineController> reached = new HashSet<PipelineController>();
		Stack<int[]> cells = new Stack<int[]>();
		// Water enters only if the top-right pipe is open to its right; from there it spreads
		// depth-first to each neighbour whose facing side, (dir + 2) % 4, is open along with this
		// pipe's side.
		if (Sides(board[4, 6])[1])
		{
			cells.Push(new int[] { 4, 6 });
		}

		while (cells.Count > 0)
		{
			int[] cell = cells.Pop();

			// A pipe can be pushed more than once through different neighbours; Add returns false
			// the second time, so each pipe is expanded once and loops between pipes end.
			if (!reached.Add(board[cell[0], cell[1]]))
			{
				continue;
			}

			for (int dir = 0; dir < 4; ++dir)
			{
				int x = cell[0] + DX[dir];
				int y = cell[1] + DY[dir];

				// Bounds are checked before the neighbour is indexed, so board is never read out
				// of range.
				if (x >= 0 && x < PipelineRole.COUNT_X && y >= 0 && y < PipelineRole.COUNT_Y && Sides(board[cell[0], cell[1]])[dir] && Sides(board[x, y])[(dir + 2) % 4])
				{
					cells.Push(new int[] { x, y });
				}
			}
		}

		return reached;
	}

	//右から右上に入り、下の段の外まで水がつながる道を探す（through があればそこを通る）。道は {x, y, 回す数}
	private static bool FindPath(PipelineController[,] board, int x, int y, int from, Stack<int[]> path, PipelineController through)
	{
		// Stepping below the bottom row means water leaves the board there; that counts as success
		// unless a required pipe, through, is missing from the path.
		if (y < 0)
		{
			return through == null || path.Any(step => board[step[0], step[1]] == through);
		}

		// Leaving by the sides or the top fails, and so does re-entering a cell already on the
		// path, so each cell keeps a single rotation.
		if (x < 0 || x >= PipelineRole.COUNT_X || y >= PipelineRole.COUNT_Y || path.Any(step => step[0] == x && step[1] == y))
		{
			return false;
		}

		// Tries the cell's four rotations, keeping those open toward from, the side the water
		// arrives on; each step records x, y and the number of clockwise taps that give that
		// rotation.
		for (int turn = 0; turn < 4; ++turn)
		{
			bool[] sides = Sides(board[x, y], turn);

			if (!sides[from])
			{
				continue;
			}

			path.Push(new int[] { x, y, turn });

			// Exits are tried down, left, right, up, so the search heads for the bottom first;
			// from is skipped because water cannot go back, and the neighbour is entered from the
			// opposite side (dir + 2) % 4.
			foreach (int dir in new int[] { 2, 3, 1, 0 })
			{
				if (dir != from && sides[dir] && FindPath(board, x + DX[dir], y + DY[dir], (dir + 2) % 4, path, through))
				{
					return true;
				}
			}

			// No exit worked with this rotation, so the step is undone and the next rotation is
			// tried; once all four fail, the caller moves on to its next exit.
			path.Pop();
		}

		return false;
	}

	//道をタップしてそろえ、そろった時の水濡れパイプの数を返す
	private static int CompleteLine(PipelineController through = null)
	{
		PipelineRole role = Role;
		int score = role.mScore;
		Stack<int[]> path = new Stack<int[]>();
		// Water enters the top-right pipe (4, 6) from its right side, index 1; the test fails here
		// if no rotations lead water to the bottom.
		Assert.True(FindPath(Program.Board(), 4, 6, 1, path, through));

		// Taps each step turn times, so {2, 3, 2} gives two taps on "2 3"; once the score changes
		// the line has scored and its pipes leave the board, so all later taps are skipped.
		foreach (int[] step in path)
		{
			for (int turn = 0; turn < step[2] && role.mScore == score; ++turn)
			{
				Program.Run("tap " + step[0] + " " + step[1]);
			}
		}

		Assert.NotEqual(score, role.mScore);
		// Counted right after scoring, while the completed line still shows water; the score tests
		// expect 100 + 5 × this count.
		return Wet().Count;
	}

	[Fact]
	public void ReadyScreenStartsTheGame()
	{
		//この種では右上のパイプが右に開いている
		Load("gamescene", 6);
		Program.Run("wait 1");
		PipelineController corner = Program.Board()[4, 6];
		int turn = corner.Turn4;

		Assert.Equal(1, Find<Image>("Ready").color.a, 3);
		Assert.Equal(0.6f, Find<Image>("ReadyBack").color.a, 3);
		// Taps are ignored while the Ready screen is up, so the corner keeps its turn.
		Program.Run("tap 4 6");
		Assert.Equal(turn, corner.Turn4);

		Program.Run("click Ready");
		Assert.Null(GameObject.Find("Ready"));
		Assert.Null(GameObject.Find("ReadyBack"));
		// With this seed the corner opens to the right, so it is already wet once play starts.
		Assert.Contains(corner, Wet());
		Program.Run("wait 2");
		Assert.Equal("57", TextOf("Timer"));
		Program.Run("tap 4 6");
		// After Ready the same tap turns the corner one step, wrapping from 3 back to 0.
		Assert.Equal((turn + 1) % 4, corner.Turn4);
	}

	[Fact]
	public void TapTurnsAPipeClockwiseAndWaterFollows()
	{
		StartGame();
		PipelineController corner = Program.Board()[4, 6];

		// Four taps take the corner through a full circle, checking each quarter turn.
		for (int tap = 0; tap < 4; ++tap)
		{
			bool[] sides = Sides(corner);
			float angle = corner.transform.eulerAngles.z;
			Program.Run("tap 4 6");
			Assert.True(corner.mTouchParticle.IsAlive());
			// Clockwise: the new top is the old left, the new right is the old top, and so on.
			Assert.Equal(new[] { sides[3], sides[0], sides[1], sides[2] }, Sides(corner));
			// Water is recomputed at once from the new openings; both collections are sorted by
			// the same key, so equal sets compare equal as sequences.
			Assert.Equal(Reached().OrderBy(p => p.GetHashCode()), Wet().OrderBy(p => p.GetHashCode()));
			Program.Run("wait 0.5");
			// The sprite turns over time: 0.5 s after a tap, its z angle has dropped by 90
			// degrees, a clockwise turn.
			Assert.Equal(angle - 90, corner.transform.eulerAngles.z, 3);
		}
	}

	[Fact]
	public void CompletedLineScoresFliesOffAndRefills()
	{
		StartGame();
		PipelineController[,] before = Program.Board();
		PipelineController corner = before[4, 6];

		int wet = CompleteLine();
		List<PipelineController> flown = Wet();
		string timer = TextOf("Timer");

		// The score is 100 plus 5 per wet pipe; for example, 7 wet pipes give 135.
		Assert.Equal((100 + 5 * wet).ToString(), TextOf("Score"));
		Assert.NotEqual("Normal", Find<SpriteRenderer>("Kanade").sprite.name);
		// Complete particles start in turn: the corner first at 0.05 s, the other flown pipes
		// later.
		Assert.Equal(0.05f, corner.mCompleteParticle.startDelay, 3);
		Assert.True(flown.Max(p => p.mCompleteParticle.startDelay) > 0.05f);
		Program.Run("wait 1");
		// The timer is held while the completed line is shown.
		Assert.Equal(timer, TextOf("Timer"));

		//降ってくる新しいパイプは、止まるまでタップで回らない
		PipelineController falling = null;
		// Polls up to 250 frames of 0.02 s, 5 s in all, for a pipe object that was not on the old
		// board, which is a new one dropping in.
		for (int frame = 0; frame < 250 && falling == null; ++frame)
		{
			Program.Run("wait 0.02");
			falling = Object.FindObjectsOfType<PipelineController>().FirstOrDefault(p => !before.Cast<PipelineController>().Contains(p));
		}
		Assert.NotNull(falling);
		int fallingTurn = falling.Turn4;
		Program.Run("tap " + falling.transform.position.x + " " + falling.transform.position.y);
		Assert.Equal(fallingTurn, falling.Turn4);

		Program.Run("wait 5");
		PipelineController[,] after = Program.Board();
		// Flown pipes are destroyed; each column keeps its surviving pipes in their old order from
		// the bottom row up, and new pipes fill every row above them.
		Assert.All(flown, p => Assert.DoesNotContain(p.gameObject, Engine.mObjects));
		for (int x = 0; x < PipelineRole.COUNT_X; ++x)
		{
			List<PipelineController> kept = Enumerable.Range(0, PipelineRole.COUNT_Y).Select(y => before[x, y]).Except(flown).ToList();
			Assert.Equal(kept, Enumerable.Range(0, kept.Count).Select(y => after[x, y]));
			Assert.All(Enumerable.Range(kept.Count, PipelineRole.COUNT_Y - kept.Count), y => Assert.NotNull(after[x, y]));
		}
		Assert.NotEqual(timer, TextOf("Timer"));
		Assert.Equal("Normal", Find<SpriteRenderer>("Kanade").sprite.name);
		// One completed line shows the first stamp, and today's menu panel is not up yet.
		Assert.NotNull(GameObject.Find("Stamp1"));
		Assert.Null(GameObject.Find("Stamp2"));
		Assert.Null(GameObject.Find("TodayMenu"));
		int turn = after[0, 0].Turn4;
		Program.Run("tap 0 0");
		Assert.Equal((turn + 1) % 4, after[0, 0].Turn4);
	}

	[Fact]
	public void SixthLineWinsTodaysMenuWithTripledPointsAndCutIn()
	{
		StartGame();
		PipelineRole role = Role;
		int points = 0;

		for (int line = 1; line <= 6; ++line)
		{
			int score = role.mScore;
			points = (100 + 5 * CompleteLine()) * (line == 6 ? 3 : 1);
			Assert.Equal(score + points, role.mScore);
			Assert.Equal(line >= 5 ? 10 : 0, role.mChanceParticle.emissionRate);

			if (line < 6)
			{
				Program.Run("wait 5");
				// The Menu text appears only after the fifth line, hiding the menu as ？？？; before
				// that there is no Menu object.
				Assert.Equal(line == 5 ? "？？？" : null, Find<Text>("Menu")?.text);
			}
		}


		Assert.Null(GameObject.Find("Card"));
		string menu = TextOf("Menu");
		// After the sixth line, the menu won is shown in the Menu text and the cut-in, and it must
		// be one of MenuData's names.
		Assert.Contains(menu, MenuData.MENU_NAMES);
		Assert.Equal(points + " ポイント！", TextOf("CutinScore"));
		Assert.Equal(menu, TextOf("CutinMenu"));

		//アニメーションが color を変えると、毎フレーム文字の色になる
		Color color = new Color(1, 1, 1, 0.5f);
		// Setting TextAlphaUpdator.color stands in for an animation; within a frame it is copied
		// onto the Text.
		Find<TextAlphaUpdator>("CutinScore").color = color;
		Program.Run("wait 0.1");
		Assert.Equal(color, Find<Text>("CutinScore").color);

		// Once the cut-in ends, the stamps are cleared, the Card appears and the chance particles
		// stop.
		Program.Run("wait 5");
		Assert.Null(GameObject.Find("TodayCutin"));
		Assert.Null(GameObject.Find("Stamp1"));
		Assert.NotNull(GameObject.Find("Card"));
		Assert.Equal(0, role.mChanceParticle.emissionRate);

		Program.Run("wait 60");
		// Waiting out the game saves the menu won as its index in MENU_NAMES, such as menu,1 for
		// the second name.
		Assert.Contains("menu," + Array.IndexOf(MenuData.MENU_NAMES, menu), PlayerPrefs.GetString("savedata", null));
	}

	[Fact]
	public void CoinPipeInACompletedLineSavesACoin()
	{
		//この種では一列目のあとにコインのパイプが降ってくる
		StartGame(8);
		Assert.DoesNotContain(Object.FindObjectsOfType<PipelineController>(), p => p.IsCoin());
		CompleteLine();
		Program.Run("wait 5");
		// Exactly one coin pipe must be on the board.
		PipelineController coin = Object.FindObjectsOfType<PipelineController>().Single(p => p.IsCoin());

		// The line is forced through the coin pipe so that the coin pipe gets wet and pays out.
		CompleteLine(coin);
		Assert.Contains(coin, Wet());
		Assert.True(coin.mCompleteParticleGetCoin.IsAlive());
		Program.Run("wait 70");
		// After the game ends, the saved data counts one coin.
		Assert.Contains("coin_count,1", PlayerPrefs.GetString("savedata", null));
	}

	[Fact]
	public void TimeUpLocksTheBoardAndPrintsTheResult()
	{
		StartGame();
		PipelineController corner = Program.Board()[4, 6];
		// At 59.5 s into play the result is not shown yet; 0.6 s more brings the Timer to 0.
		Program.Run("wait 59.5");
		Assert.Null(GameObject.Find("ResultPrint"));

		Program.Run("wait 0.6");
		Assert.Equal("0", TextOf("Timer"));
		Assert.NotNull(GameObject.Find("ResultPrint"));
		// ResultPrint appears first, and the Result panel is not up yet.
		Assert.Null(GameObject.Find("Result"));
		int turn = corner.Turn4;
		Program.Run("tap 4 6");
		// Taps no longer turn pipes once time is up.
		Assert.Equal(turn, corner.Turn4);
	}

	[Fact]
	public void ResultShowsTheScoreAgainstTheBestsAndSaves()
	{
		// The saved bests are 10000 all-time and 100 for today, stamped with today's date so the
		// daily best is kept rather than cleared; one line scores above 100 but below 10000.
		PlayerPrefs.SetString("savedata", "high_score,10000\ndaily_high_score,100\nday_info," + DateTime.Now.ToShortDateString() + "\n");
		StartGame();
		int points = 100 + 5 * CompleteLine();
		// 70 s runs past the end of play to the result screen.
		Program.Run("wait 70");
		Assert.Equal("今回の得点：" + points, TextOf("NowScore"));
		Assert.Equal("最高得点：10000", TextOf("HighScore"));
		Assert.Equal("本日の最高得点：" + points, TextOf("DailyHighScore"));
		Assert.Equal("本日の最高得点を更新！", TextOf("HighScoreUpdate"));
		Assert.NotNull(GameObject.Find("Retry"));
		Assert.NotNull(GameObject.Find("ToTitle"));
		// The new daily best is written to PlayerPrefs.json in this test's data folder.
		Assert.Contains("daily_high_score," + points, File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")));
	}

	[Fact]
	public void ButtonsAndTheAndroidBackKeyMoveBetweenScenes()
	{
		Load("gamescene2");
		Program.Run("click Start");
		Assert.Equal("gamescene", Application.loadedLevelName);
		// On the Linux player, the back command leaves the game scene in place.
		Program.Run("back");
		Assert.Equal("gamescene", Application.loadedLevelName);

		Program.Run("click Ready");
		// 62 s passes the end of play, so the Retry and ToTitle buttons are shown.
		Program.Run("wait 62");
		Program.Run("click Retry");
		// Retry reloads the game, with the score back to 0 and the Ready screen up again.
		Assert.Equal("0", TextOf("Score"));
		Assert.NotNull(GameObject.Find("Ready"));

		Program.Run("click Ready");
		Program.Run("wait 62");
		Program.Run("click ToTitle");
		Assert.Equal("gamescene2", Application.loadedLevelName);

		// On Android, back returns to the title from the game and from the tutorial.
		Application.platform = RuntimePlatform.Android;
		Program.Run("click Start");
		Program.Run("back");
		Assert.Equal("gamescene2", Application.loadedLevelName);
		Program.Run("click Tutorial");
		Assert.Equal("tutorial", Application.loadedLevelName);
		Program.Run("back");
		Assert.Equal("gamescene2", Application.loadedLevelName);
	}

	[Fact]
	public void TutorialShowsFourPagesWithNextAndPrevWhereTheyLead()
	{
		Load("tutorial");
		Assert.NotNull(GameObject.Find("Page1"));
		Assert.Null(GameObject.Find("Prev"));

		// Each Next moves one page on, and Prev appears from page 2; on page 4, Next is gone.
		for (int page = 2; page <= 4; ++page)
		{
			Program.Run("click Next");
			Assert.Null(GameObject.Find("Page" + (page - 1)));
			Assert.NotNull(GameObject.Find("Page" + page));
			Assert.NotNull(GameObject.Find("Prev"));
		}
		Assert.Null(GameObject.Find("Next"));

		Program.Run("click Prev");
		Assert.NotNull(GameObject.Find("Page3"));
		Assert.NotNull(GameObject.Find("Next"));
		Program.Run("click ToTitle");
		Assert.Equal("gamescene2", Application.loadedLevelName);
	}

	[Fact]
	public void WebPlayerHidesTheTutorialButton()
	{
		// The web player hides Tutorial but keeps Start.
		Application.platform = RuntimePlatform.WindowsWebPlayer;
		Load("gamescene2");
		Assert.Null(GameObject.Find("Tutorial"));
		Assert.NotNull(GameObject.Find("Start"));
	}
}
