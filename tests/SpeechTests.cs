/*
 * Runs the game classes on the stubbed engine with xUnit: each test builds a scene through
 * Program's helpers, runs frames, and checks advice, line text, links, mood and the puzzle bubble.
 * Play wires a speech whose first group starts it and runs the first frame, and Run advances time
 * in tenth-second frames. Stderr is captured so logged errors can be asserted, and the constructor
 * clears Engine.objects so no earlier test's behaviours keep getting frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Program;

// The stand-in keeps the scene and the log in static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SpeechTests {

	readonly StringWriter log = new StringWriter();

	public SpeechTests() {
		Engine.objects.Clear();
		Console.SetError(log);
	}

	/// <summary>
	/// With no variations given, the list is empty and the phrase keeps its line wording, as the
	/// gate test's So: apples shows.
	/// </summary>
	static Phrase MakePhrase(string textFromLine, string rememberKey = "", params string[] variations) {
		return new Phrase() { textFromLine = textFromLine, rememberKey = rememberKey, variations = variations.Select(text => new PhraseVariation() { text = text }).ToList() };
	}

	static List<KeyValuePair<string, string>> Vars(string key, string value) {
		return new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>(key, value) };
	}

	static void Play(params LineGroup[] groups) {
		Speech speech = Make<Speech>();
		speech.lineGroups = groups.ToList();
		Wire(speech);
		Engine.Frame(0.1f);
	}

	/// <summary>
	/// Starts at zero, unlike the example's wait, so Run(10.2f) gives about 102 frames.
	/// </summary>
	static void Run(float seconds) {
		for (float time = 0f; time < seconds; time += 0.1f) {
			Engine.Frame(0.1f);
		}
	}

	static string Advice() {
		return speechGroup.pyramidBubble.commentary.text;
	}

	[Fact]
	public void SpeechStartsOnTheStartingGroupWithItsAdviceAndPhraseLinks() {
		Phrase phrase = MakePhrase("apples", "", "pears");
		Play(Group("Smile.", Say("I like apples", phrase)), Group("Later", Say("Bye")));
		Assert.Equal("Smile.", Advice());
		Assert.False(speechGroup.ohShitBubble.gameObject.activeInHierarchy);
		TMP_LinkInfo link = speechGroup.content.textInfo.linkInfo.Single();
		// The link ID is the phrase's index in the line.
		Assert.Equal(("0", phrase.currentVariation.text), (link.GetLinkID(), link.GetLinkText()));
		Assert.Equal("I like " + phrase.currentVariation.text, speechGroup.content.GetParsedText());
	}

	[Fact]
	public void ClickOnPhraseSwapsItsWordingEvenOnceAllWereSeen() {
		Phrase phrase = MakePhrase("apples", "", "pears");
		Play(Group("", Say("I like apples", phrase)));
		string before = phrase.currentVariation.text;
		lineInput.OnPointerClick(new PointerEventData() { position = new Vector2(2.5f, 0f) });
		Assert.Equal(before, phrase.currentVariation.text);
		for (int i = 0; i < 3; i++) {
			// x 8.5 falls on character 8, inside the link; with only one listed variation, each
			// click still changes the wording.
			lineInput.OnPointerClick(new PointerEventData() { position = new Vector2(8.5f, 0f) });
			Assert.NotEqual(before, before = phrase.currentVariation.text);
			Assert.Equal("I like " + before, speechGroup.content.GetParsedText());
		}
	}

	[Theory]
	[InlineData("apples", "Remembered")]
	[InlineData("pears", "Otherwise")]
	public void LineTimeOutSaysItRemembersThePhraseAndFollowsTheGate(string passValue, string advice) {
		Line line = Say("I like apples", MakePhrase("apples", "$fruit"));
		line.moodModifiers = new[] { new MoodModifier() { moodModifier = 0.5f } };
		LineGroup remembered = Group("Remembered", Say("So: $fruit")), otherwise = Group("Otherwise", Say("So: $fruit"));
		line.nextLineGroups = new[] {
			new LineGroupGate() { lineGroup = remembered, passKey = "$fruit", passValue = passValue },
			new LineGroupGate() { lineGroup = otherwise }
		};
		Play(Group("", line), remembered, otherwise);
		// The line's time runs out between these two checks: there is no mood after 9.7 more
		// seconds and 0.5 after 10.2.
		Run(9.7f);
		Assert.Equal(0f, speechGroup.mood);
		Run(0.5f);
		// apples matches the remembered $fruit and takes the first gate, while pears falls through
		// to the unkeyed one.
		Assert.Equal((0.5f, advice), (speechGroup.mood, Advice()));
		Assert.Equal("So: apples", speechGroup.content.GetParsedText());
	}

	[Fact]
	public void DoItChainsTheGroupsAndTheLastOneEndsTheSpeech() {
		Play(Chain(Group("One", Say("a")), Group("Two", Say("b"))));
		// Each group's line runs out within 10.2 seconds, moving on to Two and then past the last
		// group.
		Run(10.2f);
		Assert.Equal("Two", Advice());
		Run(10.2f);
		Assert.Null(speechGroup.currentLine);
		Assert.Equal(string.Empty, speechGroup.content.text);
	}

	[Theory]
	[InlineData("I am fine", 0.4f)]
	[InlineData("fine am I", -0.4f)]
	public void PuzzleSubmitsTheBlocksAboveTheDividerInOrder(string order, float mood) {
		// Blank leaves the puzzle's moodModifier at its default, which these expectations put at
		// 0.4 either way.
		Play(Chain(Group("", Blank(new[] { "I am fine" }, "I", "am", "fine")), Group("After", Say("Phew"))));
		OhShitBubble bubble = speechGroup.ohShitBubble;
		Assert.True(bubble.gameObject.activeInHierarchy);
		Assert.Equal(string.Empty, speechGroup.content.text);
		string[] words = order.Split(' ');
		for (int i = 0; i < words.Length; i++) {
			WordBlock block = bubble.blocks.Single(b => b.text == words[i]);
			Vector3 at = block.rectTransform.position;
			// Each word goes to x 0, 20 and 40 at y 50, above the divider, and the readout lists
			// them left to right.
			block.OnDrag(new PointerEventData() { delta = new Vector2(i * 20f - at.x, 50f - at.y) });
		}
		Assert.Equal(order, bubble.readout.text);
		bubble.Submit();
		Assert.Equal(mood, speechGroup.mood, 3);
		Assert.False(bubble.gameObject.activeInHierarchy);
		Assert.Equal("After", Advice());
	}

	[Theory]
	[InlineData("I am fine")]
	[InlineData(null)]
	public void PuzzleTimeOutCountsAsWrongAndTheSpeechGoesOn(string correct) {
		Play(Chain(Group("", Blank(correct == null ? new string[0] : new[] { correct }, "I", "am", "fine")), Group("After", Say("Phew"))));
		Run(10.2f);
		// A timeout scores as a wrong answer even when no correct phrase exists, and then the
		// empty list is logged.
		Assert.Equal(-0.4f, speechGroup.mood, 3);
		Assert.Equal("After", Advice());
		Assert.Equal(correct == null, log.ToString().Contains("No correct phrases"));
	}

	[Fact]
	public void ParseLineLinksEachPhraseInItsWordingAndFillsRememberedVars() {
		Line line = Say("$name likes apples and pears", MakePhrase("apples"), MakePhrase("pears"), MakePhrase("$name"));
		// Initialize runs by hand, since no frame starts a speech here.
		line.Initialize();
		line.replacablePhrases[0].currentVariation = new PhraseVariation() { text = "figs" };
		line.ParseLine(Vars("$name", "Ann"));
		// Vars are substituted and each phrase found is wrapped as a link numbered by its index;
		// the $name phrase ends up unlinked, with Ann in its place.
		Assert.Equal("Ann likes <link=\"0\"><#395aff><u>figs</color></u></link> and <link=\"1\"><#395aff><u>pears</color></u></link>", line.richText);
		Assert.Equal("Ann likes figs and pears", line.normalizedText);
	}

	[Fact]
	public void MoodModifiersCountUnkeyedAndMatchingKeyedOnes() {
		Phrase phrase = MakePhrase("apples");
		Line line = Say("I like apples", phrase);
		line.moodModifiers = new[] { new MoodModifier() { moodModifier = 1f }, new MoodModifier() { moodModifier = 2f, passKey = "$k", passValue = "yes" },
			new MoodModifier() { moodModifier = 4f, passKey = "$k", passValue = "no" } };
		phrase.currentVariation = new PhraseVariation() { text = "figs", moodModifiers = new[] { new MoodModifier() { moodModifier = 8f },
			new MoodModifier() { moodModifier = 16f, passKey = "$k", passValue = "yes" }, new MoodModifier() { moodModifier = 32f, passKey = "$o", passValue = "yes" } } };
		// 27 = 1 + 8 unkeyed, plus 2 + 16 whose $k matches yes; 4 wants no, and 32 needs $o, which
		// is absent.
		Assert.Equal(27f, line.GetMoodModifier(Vars("$k", "yes")));
	}

	[Fact]
	public void GroupDrawsUnseenLinesAndIsResetOnceAllWereSeen() {
		LineGroup group = Group("", Say("a"), Say("b"));
		Play(group);
		Line first = speechGroup.currentLine;
		// With one line left unseen, the second entry draws the other line; the third finds both
		// seen, resets and still draws one.
		speechGroup.EnterLineGroup(group);
		Assert.NotSame(first, speechGroup.currentLine);
		speechGroup.EnterLineGroup(group);
		Assert.NotNull(speechGroup.currentLine);
	}
}
