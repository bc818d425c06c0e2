using System;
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

	const float Step = 0.0625f;
	StringWriter output = new StringWriter();

	public GameTests() {
		Engine.Out = output;
		Program.Boot();
		Play("");
	}

	/// <summary>
	/// One frame with this input, then empty frames for the given seconds.
	/// </summary>
	void Play(string input, float seconds = 0) {
		Engine.Frame(input, Step);
		for (float waited = 0; waited < seconds; waited += Step)
			Engine.Frame("", Step);
	}

	/// <summary>
	/// What was printed since the last call.
	/// </summary>
	string Said() {
		string said = output.ToString();
		output.GetStringBuilder().Clear();
		Assert.DoesNotContain("Exception", said);
		return said;
	}

	float[] Positions(string said, string line) {
		return Regex.Matches(said, Regex.Escape(line) + @" at \((\S+), (\S+),").Select(m => float.Parse(m.Groups[2].Value)).ToArray();
	}

	void Choose(int players, bool tortoise) {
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
		Choose(players, tortoise);
		foreach (string button in new[] { "A", "B", "X", "Y" }) {
			Play("", 2.6f);
			Play(string.Join(" ", Enumerable.Range(1, players).Select(n => n + "P_" + button)));
		}
		Play("", 3.1f);
		Assert.Contains("scene GamePlay loaded", Said());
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
		while (box.sprite != null && box.sprite.name != "blank")
			Play("");
		while (box.sprite == null || box.sprite.name == "blank")
			Play("");
		string right = GameManager.BtnPress;
		string wrong = right == "A" ? "B" : "A";
		foreach (string press in presses)
			Play(string.Format(press, right, wrong));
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
}
