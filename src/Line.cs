/*
 * Models one line of dialogue: its authored text, replaceable phrases, gates to following groups
 * and mood modifiers. ParseLine turns the text into display text using remembered key/value
 * variables. Each phrase found in the text is wrapped in a link numbered by the phrase's index,
 * which the click handler parses back, and its current variation is swapped in. GetNextLineGroup
 * and GetMoodModifier match gates and modifiers against the same variable pairs.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class Line : MonoBehaviour, ITimable {

	[NonSerialized]
	public LineGroup group;
	[TextArea]
	public string text = string.Empty;
	[NonSerialized]
	public string normalizedText = string.Empty;
	[NonSerialized]
	public string richText = string.Empty;
	public List<Phrase> replacablePhrases = new List<Phrase>();
	public LineGroupGate[] nextLineGroups;
	public MoodModifier[] moodModifiers = new MoodModifier[] {};
	public bool ohShitMode = false;
	public OhShitLine ohShitLine;
	public float timeAllowed = 10f;
	public float time { get { return timeAllowed; } }

	[NonSerialized]
	public bool seen = false;
	public float probability = 1f;

	public void Initialize() {
		seen = false;
		foreach (Phrase phrase in replacablePhrases) {
			phrase.Initialize();
		}
	}

	public void ParseLine(List<KeyValuePair<string, string>> vars) {
		// Variables are replaced before phrases are searched, so each phrase's textFromLine is
		// matched against the substituted text.
		string currentText = ParseRememberedVars(text, vars);
		
		richText = currentText;
		normalizedText = currentText;
		seen = true;
		for (int i = 0; i < replacablePhrases.Count; i++) {
			Phrase phrase = replacablePhrases[i];
			int indexOf = richText.IndexOf(phrase.textFromLine);
			if (indexOf < 0) {
				continue;
			}
			int end = indexOf + phrase.textFromLine.Length;
			phrase.currentVariation.seen = true;

			string underline = "<u>";
			string underlineEnd = "</color></u>";
			string colorStart = "<#395aff>";
			// Closing tags go in at the end first so indexOf still points at the phrase for the
			// opening insert; for a phrase at 4 with length 3, closing tags land at 7, then
			// opening tags at 4.
			richText = richText.Insert(end, underlineEnd + "</link>");
			richText = richText.Insert(indexOf, "<link=\"" + i + "\">" + colorStart + underline);
			// Replace acts on every occurrence of textFromLine in richText, not only the linked
			// one.
			richText = richText.Replace(phrase.textFromLine, phrase.currentVariation.text);
			normalizedText = normalizedText.Replace(phrase.textFromLine, phrase.currentVariation.text);
		}
	}

	public string ParseRememberedVars(string textToParse, List<KeyValuePair<string, string>> vars) {
		foreach (KeyValuePair<string, string> pair in vars) {
			textToParse = textToParse.Replace(pair.Key, pair.Value);
		}
		return textToParse;
	}

	public void ResetSeenVariations() {
		foreach (Phrase phrase in replacablePhrases) {
			phrase.ResetSeenVariations();
		}
	}

	public void RandomizeVariations() {
		foreach (Phrase phrase in replacablePhrases) {
			phrase.currentVariation = phrase.GetRandomVariation();
		}
	}

	/// <summary>
	/// Gates whose key and value match a variable pair come first, added once per matching pair.
	/// Gates with an empty passKey are used only when none match. The pick is uniform, or null when
	/// neither kind applies.
	/// </summary>
	public LineGroup GetNextLineGroup(List<KeyValuePair<string, string>> vars) {
		List<LineGroup> poss = new List<LineGroup>();
		for (int i = 0; i < nextLineGroups.Length; i++) {
			LineGroupGate gate = nextLineGroups[i];
			LineGroup lineGroup = gate.lineGroup;
			foreach (KeyValuePair<string, string> pair in vars) {
				if (gate.passKey == pair.Key && gate.passValue == pair.Value) {
					poss.Add(lineGroup);
				} 
			}
		}
		if (poss.Count == 0) {
			for (int i = 0; i < nextLineGroups.Length; i++) {
				LineGroupGate gate = nextLineGroups[i];
				LineGroup lineGroup = gate.lineGroup;
				if (string.IsNullOrEmpty(gate.passKey)) {
					poss.Add(lineGroup);
				}
			}
		}
		if (poss.Count == 0) {
			return null;
		}
		return poss[UnityEngine.Random.Range(0,poss.Count)];
	}

	public float GetMoodModifier(List<KeyValuePair<string, string>> vars) {
		float moodModifier = 0f;
		foreach (MoodModifier modifier in moodModifiers) {
			if (string.IsNullOrEmpty(modifier.passKey)) {
				moodModifier += modifier.moodModifier;
			} else {
				foreach (KeyValuePair<string, string> pair in vars) {
					if (pair.Key == modifier.passKey && pair.Value == modifier.passValue) {
						moodModifier += modifier.moodModifier;
					}
				}
			}
		}
		foreach (Phrase phrase in replacablePhrases) {
			moodModifier += phrase.currentVariation.GetMoodModifier(vars);
		}
		return moodModifier;
	}

}
