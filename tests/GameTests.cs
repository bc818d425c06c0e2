/*
 * Drives the game through the start program's scenes with a fixed frame step and checks the lines
 * the engine prints. Each test's constructor points Engine.Out at a StringWriter, boots Menu and
 * runs one frame. Play then feeds frames, Said drains the printed text, and Positions, Renderer
 * and Player read back what the scripts did. Choose and ToGamePlay walk through the menu and the
 * tutorial, and Round waits for a fresh button before it sends each press. The engine's state is
 * static, so the attribute below keeps the tests from running in parallel.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as the start program joins it: the scenes it builds, one line of input a frame.
/// </summary>
public class GameTests {

	/// <summary>
	/// 0.0625 is exact in binary, so summed steps don't drift. Against 0.02 fixed steps, a frame
	/// usually runs three of them and every eighth frame runs four, since eight frames make 0.5 s,
	/// which is 25 fixed steps.
	/// </summary>
	const float Step = 0.0625f;
	StringWriter output = new StringWriter();

	/// <summary>
	/// xUnit builds a new instance for every test, so each test starts from a freshly loaded Menu
	/// whose Start methods the first frame has already run.
	/// </summary>
	public GameTests() {
		Engine.Out = output;
		Program.Boot();
		Play("");
	}

	/// <summary>
	/// One frame with this input, then empty frames until the given seconds have passed.
	/// </summary>
	void Play(string input, float seconds = 0) {
		Engine.Frame(input, Step);
		// The first frame counts toward the wait, and frames are whole: seconds 2.6 gives 42
		// frames, or 2.625 s, while seconds 0 gives just the one frame.
		for (float waited = Step; waited < seconds; waited += Step)
			Engine.Frame("", Step);
	}

	/// <summary>
	/// What was printed since the last call.
	/// </summary>
	string Said() {
		string said = output.ToString();
		// Clearing the buffer means each call sees only new text. Engine prints a script error
		// instead of throwing it, so this Exception check is what makes such an error fail a test.
		output.GetStringBuilder().Clear();
		Assert.DoesNotContain("Exception", said);
		return said;
	}

	float[] Positions(string said, string line) {
		// Group 2 is the y value: the line SelectionImage moved at (0.00, 60.00, 0.00) gives 60.
		return Regex.Matches(said, "(?m)^" + Regex.Escape(line) + @" at \((\S+), (\S+),").Select(m => float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture)).ToArray();
	}

	void Choose(int players, bool tortoise) {
		// Starts on the Start row, and DownArrow reaches Players, where each RightArrow adds one
		// player above two. For the tortoise it goes down to Animal, presses right and comes back
		// up, and the last UpArrow returns to Start before Submit.
		Play("DownArrow");
		for (int more = 2; more < players; more++)
			Play("RightArrow");
		if (tortoise) {
			Play("DownArrow");
			Play("RightArrow");
			Play("UpArrow");
		}
		Play("UpArrow");
		Play("Submit");
	}

	void ToGamePlay(int players, bool tortoise) {
		// Earlier text is dropped so that Until finds the GamePlay line only once this call's
		// frames print it.
		Said();
		Choose(players, tortoise);
		foreach (string button in new[] { "A", "B", "X", "Y" }) {
			// After 2.6 s every player presses the button in the same frame, with names such as
			// 1P_A and 2P_A.
			Play("", 2.6f);
			Play(string.Join(" ", Enumerable.Range(1, players).Select(n => n + "P_" + button)));
		}
		Until("scene GamePlay loaded");
	}

	/// <summary>
	/// The line is not printed in the first seconds given, and is by the end of the next.
	/// </summary>
	void Appears(string line, float notBefore, float by) {
		Play("", notBefore);
		Assert.DoesNotContain(line, Said());
		Play("", by);
		Assert.Contains(line, Said());
	}

	void Until(string line) {
		// Checks the whole buffer without clearing it and advances one frame per check.
		while (!output.ToString().Contains(line))
			Play("");
	}

	SpriteRenderer Renderer(string name) {
		return Engine.Objects.First(o => o.name == name).GetComponent<SpriteRenderer>();
	}

	/// <summary>
	/// Waits for the next round's button, then gives each press a frame: {0} stands for the right
	/// button, {1} for a wrong one.
	/// </summary>
	void Round(params string[] presses) {
		SpriteRenderer box = Renderer("BtnBox");
		// The first loop lets a button still shown from the last round go, and the second waits
		// for the next one, so the presses always land in a fresh round.
		while (box.sprite != null && box.sprite.name != "blank")
			Play("");
		while (box.sprite == null || box.sprite.name == "blank")
			Play("");
		// BtnPress is read as a static; the wrong press is B when the right one is A, and A
		// otherwise.
		string right = GameManager.BtnPress;
		string wrong = right == "A" ? "B" : "A";
		foreach (string press in presses)
			Play(string.Format(press, right, wrong));
		Play("");
	}

	GameObject Player(int number) {
		return GameObject.FindGameObjectWithTag("Player" + number);
	}

	[Fact]
	public void MenuCursorMovesOneRowWrapsAndSubmitPressesTheSelectedRow() {
		Play("UpArrow");
		Play("1P_Vertical=-1");
		Play("1P_Vertical=-1");
		Play("");
		Play("DownArrow");
		Play("Submit");
		Play("UpArrow");
		Assert.Equal(new[] { 60f, -60f, 60f, 0f, 60f }, Positions(Said(), "SelectionImage moved"));
		Play("Submit");
		Play("");
		Assert.Contains("scene Tutorial loaded", Said());
	}

	[Fact]
	public void OptionsSetTwoToFourPlayersAndTheAnimalAndSubmitHandsThemOn() {
		Play("DownArrow");
		Play("LeftArrow");
		Play("RightArrow");
		Play("RightArrow");
		Play("RightArrow");
		Play("LeftArrow");
		string said = Said();
		// The LeftArrow at two players must not hide the third image before that image is first
		// shown.
		Assert.DoesNotContain("PlayerImage3 hidden", said.Substring(0, said.IndexOf("PlayerImage3 shown")));
		Assert.Matches("PlayerImage3 shown.*\nPlayerImage4 shown.*\nPlayerImage4 hidden", said);
		Play("DownArrow");
		Play("RightArrow");
		Play("LeftArrow");
		Play("LeftArrow");
		said = Said();
		Assert.Equal(3, Regex.Matches(said, @"TortoiseImage colour RGBA\(1.000, 1.000, 1.000, 1.000\)|SlothImage colour RGBA\(1.000, 1.000, 1.000, 1.000\)").Count);
		Assert.EndsWith("PlayerImage4 shows tortoise4 at (150.00, -150.00, 0.00)\n", said);
		Play("UpArrow");
		Play("UpArrow");
		Play("Submit");
		Play("");
		Assert.Contains("scene Tutorial loaded", Said());
		Assert.Equal(3, GameManager.NPlayers);
		Assert.Equal("Tartaruga", GameManager.TipoAnimale);
		Assert.Equal("Tortoise", GameManager.Animal.name);
		Assert.Equal("GirlTortoise", GameManager.AnimalGirl.name);
		Assert.Equal("tortoiseSound4", GameManager.Verso4.name);
		Assert.Equal("YButtonTortoise", GameManager.BottoneY.name);
		Assert.Equal("tortoiseLoveMusic", FinalSceneManager.loveMusic.name);
	}

	[Fact]
	public void TutorialTeachesEachButtonUntilEveryPlayerPressedItThenLoadsGamePlay() {
		Choose(2, false);
		Play("1P_A 2P_A", 1.9f);
		Assert.DoesNotContain("slothSound1", Said());
		Play("", 0.1f);
		Assert.Contains("Tutorial plays slothSound1", Said());
		Appears("ButtonA shown", 0.4f, 0.1f);
		Play("1P_A");
		Play("1P_A");
		Play("2P_B", 3);
		Assert.DoesNotContain("ButtonA hidden", Said());
		Play("2P_A", 2.6f);
		Assert.Matches("ButtonA hidden.*\n[\\s\\S]*Tutorial plays slothSound2.*\nButtonB shown", Said());
		Play("1P_B 2P_B", 2.6f);
		Play("1P_X 2P_X", 2.6f);
		Play("1P_Y 2P_Y", 2.9f);
		string said = Said();
		Assert.Matches("slothSound3[\\s\\S]*slothSound4[\\s\\S]*AttackImage shown", said);
		Assert.DoesNotContain("scene GamePlay loaded", said);
		Play("", 0.2f);
		Assert.Contains("scene GamePlay loaded", Said());
	}

	[Fact]
	public void RoundsCountDownThenTheFirstRightPressOfTortoisesClimbsAStep() {
		ToGamePlay(3, true);
		Play("", 2.9f);
		string said = Said();
		Assert.Matches("BackgroundTortoise\\(Clone\\) created at \\(1.30[\\s\\S]*GirlTortoise\\(Clone\\) created", said);
		// All three tortoises start at y -3.5.
		Assert.Equal(new[] { -3.5f, -3.5f, -3.5f }, Positions(said, "Tortoise(Clone) created"));
		Assert.Matches("Color = 1[\\s\\S]*Color = 2[\\s\\S]*Color = 3[\\s\\S]*Music plays backgroundMusicTortoise[\\s\\S]*shows 3[\\s\\S]*shows 2[\\s\\S]*shows 1", said);
		Assert.DoesNotContain("TimerImage image off", said);

		// Player 2 answers right first and player 1 second, while player 3 presses the wrong
		// button.
		Round("2P_{0}", "1P_{0}", "3P_{1}");
		Assert.Matches("Place1 shows Player2.*\nPlace2 shows Player1.*\nPlace3 shows blank", Said());
		Appears("BtnBox shows blank", 1.1f, 0.2f);
		Appears("Place1 shows blank", 0.8f, 0.2f);
		Assert.Equal(new[] { 0, 1, 0 }, Enumerable.Range(1, 3).Select(n => Player(n).GetComponent<PlayerController>().stepCounter));
		// One step up from the start at -3.5 puts player 2 at -2.5.
		Assert.Equal(-2.5f, Player(2).transform.position.y, 3);

		Round("1P_{1}", "2P_{1}", "3P_{0}");
		Play("", 1.5f);
		Assert.Equal(1, Player(3).GetComponent<PlayerController>().stepCounter);

		Round("1P_{1}", "3P_{0}");
		Play("", 1.2f);
		Assert.DoesNotContain("Place2 shows Player3", Said());
		Play("", 0.2f);
		Assert.Matches("Place1 shows blank.*\nPlace2 shows Player3.*\nPlace3 shows blank", Said());
		Play("", 1.1f);
		Assert.Equal(2, Player(3).GetComponent<PlayerController>().stepCounter);
	}

	[Fact]
	public void TheLastRightPressOfSlothsClimbsAndARoundOfMissesMovesNobody() {
		ToGamePlay(2, false);
		Round("1P_{0}", "2P_{0}");
		Assert.Matches("Place1 shows Player2.*\nPlace2 shows Player1", Said());
		Play("", 1.5f);
		Round("1P_{1}", "2P_{1}");
		Play("", 2.5f);
		Round();
		Play("", 2.5f);
		Said();
		Assert.Equal(new[] { 0, 1 }, Enumerable.Range(1, 2).Select(n => Player(n).GetComponent<PlayerController>().stepCounter));
	}

	[Fact]
	public void TheGirlWaitsThenWalksToTheOtherEndTurnsAndWalksBack() {
		ToGamePlay(2, false);
		Play("", 2.9f);
		Assert.DoesNotContain("Walk", Said());
		Play("", 11.5f);
		// x is rounded to one decimal, so small differences between frames don't change the
		// expected strings.
		string[] walks = Regex.Matches(Said(), @"GirlSloth\(Clone\) animator Walk = (\w+) at \((\S+),").Select(m => m.Groups[1].Value + " " + Math.Round(float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture), 1)).ToArray();
		Assert.Equal(new[] { "True -2.9", "False 3.1", "True 3", "False -3.1" }, walks);
	}

	[Fact]
	public void ThreeWinsInARowGiveOneStarAndOneAttackThatPushesAPlayerBack() {
		ToGamePlay(2, true);
		Round("2P_{0}");
		for (int win = 0; win < 3; win++)
			Round("1P_{0}", "2P_{1}");
		Assert.Equal(new[] { -1f }, Positions(Said(), "Star(Clone) created"));
		Play("", 1.5f);
		Transform star = Player(1).transform.Cast<Transform>().Single();
		// The star is player 1's only child and sits half a unit above it.
		Assert.Equal(Player(1).transform.position.y + 0.5f, star.position.y, 3);
		Assert.True(Player(1).GetComponent<PlayerController>().BonusAttack);
		Round("1P_{0}", "2P_{1}");
		Assert.DoesNotContain("Star(Clone) created", Said());

		Round("1P_L 1P_B", "2P_L 2P_{0}", "1P_{1}");
		string said = Said();
		Assert.Equal(new[] { -2f }, Positions(said, "Wave(Clone) created"));
		Assert.Matches("Star\\(Clone\\) removed[\\s\\S]*Place1 shows Player2.*\nPlace2 shows blank", said);
		Assert.False(Player(1).GetComponent<PlayerController>().BonusAttack);
		Play("", 1.1f);
		Assert.Contains("Wave(Clone) removed", Said());
		Assert.Equal(1, Player(2).GetComponent<PlayerController>().stepCounter);
		Assert.Equal(-2.5f, Player(2).transform.position.y, 3);

		// L was let go after the attack, so with the next star a right press alone fires nothing.
		for (int win = 0; win < 3; win++)
			Round("1P_{0}", "2P_{1}");
		Round("1P_{0}");
		Assert.DoesNotContain("Wave(Clone) created", Said());
		Assert.True(Player(1).GetComponent<PlayerController>().BonusAttack);
	}

	[Fact]
	public void NineStepsWinShowTheAnimalsLoveSceneThenTheMenuComesBack() {
		ToGamePlay(2, true);
		for (int win = 0; win < 3; win++)
			Round("2P_{0}", "1P_{1}");
		for (int win = 0; win < 8; win++)
			Round("1P_{0}", "2P_{1}");
		Round("2P_L 2P_A", "1P_{0}", "2P_{1}");
		Play("", 1.5f);
		Assert.Equal(8, Player(1).GetComponent<PlayerController>().stepCounter);
		Assert.DoesNotContain("WinScene", Said());
		Round("1P_{0}", "2P_{1}");
		// Through Appears, the tortoise love scene must still be up at 4.9 s and gone by about 5
		// s; the sloth one later uses 11.
		LoveSceneThenMenu("turtlesLove", "tortoiseLoveMusic", 5);

		ToGamePlay(2, false);
		for (int win = 0; win < 9; win++)
			Round("2P_{1}", "1P_{0}");
		LoveSceneThenMenu("slothsLove", "slothLoveMusic", 11);
	}

	void LoveSceneThenMenu(string picture, string music, float seconds) {
		Until("scene WinScene loaded");
		Play("");
		Assert.Matches("scene WinScene loaded\nLoveImage shows " + picture + ".*\nWinScene plays " + music, Said());
		// For 5 seconds, Menu must not be loaded within the first 4.9 s, and must be by 0.1 s
		// later.
		Appears("scene Menu loaded", seconds - 0.1f, 0.1f);
	}
}
