// Does Unity's part: builds the scene in code, runs its frames and hands typed commands to the game.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program {

	public static SpeechGroup speechGroup;
	public static LineInput lineInput;

	/// <summary>
	/// Each call makes a new unparented GameObject, which sits at the origin until moved and which
	/// Engine.objects picks up for frames.
	/// </summary>
	public static T Make<T>() where T : Component, new() {
		return new GameObject().AddComponent<T>();
	}

	public static LineGroup Group(string advice, params Line[] lines) {
		LineGroup group = Make<LineGroup>();
		group.pyramidAdvice = advice;
		group.lines = lines.ToList();
		return group;
	}

	public static Line Say(string text, params Phrase[] phrases) {
		Line line = Make<Line>();
		line.text = text;
		line.replacablePhrases = phrases.ToList();
		return line;
	}

	/// <summary>
	/// A puzzle line: its text stays empty, and ohShitMode makes SpeechGroup build word blocks from
	/// tokens instead.
	/// </summary>
	public static Line Blank(string[] correctPhrases, params string[] tokens) {
		Line line = Say("");
		line.ohShitMode = true;
		line.ohShitLine = new OhShitLine() { tokens = tokens, correctPhrases = correctPhrases };
		return line;
	}

	/// <summary>
	/// The same array comes back for indexing, so a later assignment to a line's nextLineGroups, as
	/// in Main, replaces whatever DoIt put there.
	/// </summary>
	public static LineGroup[] Chain(params LineGroup[] groups) {
		AddNextLineGroup chain = Make<AddNextLineGroup>();
		chain.lineGroups = groups;
		chain.DoIt();
		return groups;
	}

	public static void Main() {
		// The initializer adds to the existing variations list; pears adds 0.3 to the mood and
		// taxes takes 0.5 off.
		Phrase topic = new Phrase() { textFromLine = "apples", rememberKey = "$topic", variations = {
			new PhraseVariation() { text = "pears", moodModifiers = new[] { new MoodModifier() { moodModifier = 0.3f } } },
			new PhraseVariation() { text = "taxes", moodModifiers = new[] { new MoodModifier() { moodModifier = -0.5f } } } } };
		LineGroup[] groups = Chain(Group("Open with something they like.", Say("Friends, today I talk about apples.", topic)),
			Group("Keep it light.", Say("Nobody can resist $topic.")),
			Group("You blanked! Put the words in order.", Blank(new[] { "I love this town" }, "love", "town", "I", "this")));
		LineGroup taxes = Group("They hate that. Win them back!", Say("About $topic: I was joking."));
		taxes.lines[0].nextLineGroups = new[] { new LineGroupGate() { lineGroup = groups[2] } };
		// The first gate is taken when $topic was remembered as taxes, and the unkeyed one
		// otherwise, as the gate test checks.
		groups[0].lines[0].nextLineGroups = new[] { new LineGroupGate() { lineGroup = taxes, passKey = "$topic", passValue = "taxes" }, new LineGroupGate() { lineGroup = groups[1] } };
		Speech speech = Make<Speech>();
		speech.lineGroups = groups.Append(taxes).ToList();
		Wire(speech);
		// The first frame runs every Start, so the starting group is entered before Show reads it.
		Engine.Frame(0.1f);
		Show();
		// An empty line splits into no words, so words[0] throws and the help is printed.
		for (string input; (input = Console.ReadLine()) != null && input.Trim() != "quit";) {
			// Only malformed commands are caught: a missing argument, a non-number, a block number
			// out of range or an unknown word. Other exceptions end the program.
			try {
				Play(input.Split(' ', StringSplitOptions.RemoveEmptyEntries));
			} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException) {
				Console.WriteLine("Commands: wait SECONDS | click WORD | drag N DX DY | submit | quit");
			}
			Show();
		}
	}

	// The scene around a speech, wired as the inspector would wire it.
	public static void Wire(Speech speech) {
		// The first listed group starts the speech, so the chain's head must stay first in Main's
		// list.
		speech.startingLineGroup = speech.lineGroups[0];
		speechGroup = Make<SpeechGroup>();
		speechGroup.speech = speech;
		speechGroup.content = Make<TMP_Text>();
		speechGroup.pyramidBubble = Make<PyramidBubble>();
		speechGroup.pyramidBubble.commentary = Make<TMP_Text>();
		speechGroup.lineProgress = Make<LineProgress>();
		speechGroup.lineProgress.progressFill = Make<Image>();
		speechGroup.lineProgress.speechGroup = speechGroup;
		lineInput = Make<LineInput>();
		lineInput.speechGroup = speechGroup;
		OhShitBubble bubble = speechGroup.ohShitBubble = Make<OhShitBubble>();
		bubble.speechGroup = speechGroup;
		bubble.rectTransform = bubble.transform;
		bubble.rectTransform.rect = new Rect() { width = 200f, height = 100f };
		bubble.readout = Make<TMP_Text>();
		bubble.dividers = new[] { new GameObject().transform };
		bubble.dividers[0].SetParent(bubble.rectTransform, false);
		// The divider sits 30 units above the bubble's origin, and the puzzle test moves blocks to
		// y 50 to land above it.
		bubble.dividers[0].anchoredPosition = new Vector2(0f, 30f);
		bubble.blockPrefab = Make<WordBlock>();
		bubble.blockPrefab.rectTransform = bubble.blockPrefab.transform;
		// The label shares the prefab's GameObject, so the stub's Instantiate, which remaps
		// references to the source's components, gives each copy its own label.
		bubble.blockPrefab.label = bubble.blockPrefab.gameObject.AddComponent<TMP_Text>();
	}

	static void Play(string[] words) {
		TMP_Text content = speechGroup.content;
		switch (words[0]) {
			case "wait":
				float seconds = float.Parse(words[1]);
				// Starting half a step in rounds to the nearest tenth: wait 1 runs ten frames, at
				// 0.05 through 0.95, and wait 0.04 runs none.
				for (float time = 0.05f; time < seconds; time += 0.1f) {
					Engine.Frame(0.1f);
				}
				break;
			case "click":
				// IndexOf takes the first substring match, so click app hits apples. x is that
				// character's middle at one unit per character, and a missing word gives -1, left
				// of all text.
				int at = content.GetParsedText().IndexOf(words[1]);
				lineInput.OnPointerClick(new PointerEventData() { position = new Vector2(at < 0 ? -1f : content.rectTransform.position.x + at + 0.5f, 0f) });
				break;
			case "drag":
				// N counts from one, as Show numbers the blocks.
				speechGroup.ohShitBubble.blocks[int.Parse(words[1]) - 1].OnDrag(new PointerEventData() { delta = new Vector2(float.Parse(words[2]), float.Parse(words[3])) });
				break;
			case "submit":
				speechGroup.ohShitBubble.Submit();
				break;
			default:
				throw new FormatException();
		}
	}

	static void Show() {
		OhShitBubble bubble = speechGroup.ohShitBubble;
		if (speechGroup.currentLine == null) {
			Console.WriteLine($"The speech is over. Mood: {speechGroup.mood:0.##}");
			return;
		}
		Console.WriteLine("Pyramid: " + speechGroup.pyramidBubble.commentary.text);
		if (bubble.gameObject.activeInHierarchy) {
			for (int i = 0; i < bubble.blocks.Count; i++) {
				Vector3 at = bubble.blocks[i].rectTransform.position;
				Console.WriteLine($"Block {i + 1} \"{bubble.blocks[i].text}\" at ({at.x:0}, {at.y:0})");
			}
			Console.WriteLine($"Divider at y {bubble.dividers[0].position.y:0}. Readout: {bubble.readout.text}");
		} else {
			Console.WriteLine("Line: " + speechGroup.content.GetParsedText());
			Console.WriteLine("Phrases: " + string.Join(", ", speechGroup.content.textInfo.linkInfo.Select(link => link.GetLinkText())));
		}
		Console.WriteLine($"Time left: {speechGroup.lineProgress.progressFill.fillAmount:0%}. Mood: {speechGroup.mood:0.##}");
	}
}
