/*
 * Drives a speech: Start initializes it, hides the puzzle bubble and enters the starting group,
 * where a line is drawn and shown either as linked rich text or as word blocks. A click rerolls
 * one phrase's wording. When time expires or the puzzle completes, the line's mood is added, its
 * remembered phrases join vars and the next group is entered, and a null group leaves currentLine
 * null to end the speech.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpeechGroup : MonoBehaviour {

	public Speech speech;
	public TMPro.TMP_Text content;
	public LineProgress lineProgress;
	public OhShitBubble ohShitBubble;
	public PyramidBubble pyramidBubble;

	public float mood = 0f;
	/// <summary>
	/// A list, not a dictionary, so a key remembered twice keeps both entries.
	/// </summary>
	public List<KeyValuePair<string, string>> vars = new List<KeyValuePair<string, string>>();
	public Line currentLine;

	void Start() {
		speech.Initialize();
		ohShitBubble.gameObject.SetActive(false);
		EnterLineGroup(speech.startingLineGroup);
	}

	public void EnterLineGroup(LineGroup group) {
		currentLine = null;
		if (group != null) {
			pyramidBubble.commentary.text = group.pyramidAdvice;
			if (group.AllLinesSeen()) {
				group.ResetSeenLines();
			}
			currentLine = group.GetRandomLine();
		}
		content.text = string.Empty;
		if (currentLine == null) {
			return;
		}
		if (currentLine.ohShitMode) {
			ohShitBubble.gameObject.SetActive(true);
			ohShitBubble.CreateBlocks(currentLine.ohShitLine);
			lineProgress.LineChanged(currentLine.ohShitLine);
		} else {
			currentLine.RandomizeVariations();
			currentLine.ParseLine(vars);
			content.text = currentLine.richText;
			lineProgress.LineChanged(currentLine);
		}
	}

	public void ClickedOnPhrase(int index) {
		Phrase phrase = currentLine.replacablePhrases[index];
		if (phrase.AllPhrasesSeen()) {
			phrase.ResetSeenVariations();
			phrase.currentVariation.seen = true;
		}
		phrase.currentVariation = phrase.GetRandomVariation();
		currentLine.ParseLine(vars);
		content.text = currentLine.richText;
	}

	public void TimeExpired() {
		if (ohShitBubble.gameObject.activeInHierarchy) {
			ohShitBubble.Submit();
			return;
		}
		if (currentLine == null) {
			return;
		}
		// Mood is scored before this line's phrases join vars, so they steer the next gate but not
		// this line's own modifiers.
		mood += currentLine.GetMoodModifier(vars);
		foreach (Phrase phrase in currentLine.replacablePhrases) {
			if (!string.IsNullOrEmpty(phrase.rememberKey)) {
				vars.Add(new KeyValuePair<string, string>(phrase.rememberKey, phrase.currentVariation.text));
			}
		}
		EnterLineGroup(currentLine.GetNextLineGroup(vars));
	}

	public void OhShitBubbleCompleted(bool correct) {
		mood += correct ? currentLine.ohShitLine.moodModifier : -currentLine.ohShitLine.moodModifier;
		ohShitBubble.gameObject.SetActive(false);
		EnterLineGroup(currentLine.GetNextLineGroup(vars));
	}
}
