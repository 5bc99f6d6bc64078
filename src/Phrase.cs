/*
 * A replaceable phrase in a line, with its authored variations plus the original text as one more
 * variation. It picks a random unseen variation and falls back to the current one when every
 * variation has been seen.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

[Serializable]
public class Phrase {
	[NonSerialized]
	PhraseVariation _currentVariation;
	[HideInInspector]
	public PhraseVariation currentVariation {
		get {
			// Reading currentVariation before one is set picks one lazily.
			if (_currentVariation == null) {
				Randomize();
			}
			return _currentVariation;
		}
		set {
			_currentVariation = value;
		}
	}
	public string textFromLine = string.Empty;
	public string rememberKey = string.Empty;
	List<PhraseVariation> totalVariations = new List<PhraseVariation>();
	public List<PhraseVariation> variations = new List<PhraseVariation>();

	public void Initialize() {
		// totalVariations is rebuilt from the authored list on each call and is empty until then,
		// so Initialize must run before GetRandomVariation can find anything. The appended
		// original carries no mood modifiers.
		totalVariations = new List<PhraseVariation>(variations);
		PhraseVariation originalVariation = new PhraseVariation() {
			text = textFromLine,
			moodModifiers = new MoodModifier[] {}
		};
		totalVariations.Add(originalVariation);
		foreach (PhraseVariation var in totalVariations) {
			var.Initialize();
		}
	}

	public PhraseVariation GetRandomVariation() {
		List<PhraseVariation> unseenVars = new List<PhraseVariation>();
		foreach (PhraseVariation var in totalVariations) {
			if (!var.seen) {
				unseenVars.Add(var);
			}
		}
		return unseenVars.Count > 0 ? unseenVars[UnityEngine.Random.Range(0,unseenVars.Count)] : currentVariation;
	}

    public void Randomize() {
        _currentVariation = GetRandomVariation();
    }
	
	public void ResetSeenVariations() {
		foreach (PhraseVariation var in totalVariations) {
			var.seen = false;
		}
	}
	
	public bool AllPhrasesSeen() {
		foreach (PhraseVariation var in totalVariations) {
			if (!var.seen) {
				return false;
			}
		}
		return true;
	}
}
