/*
 * One wording a phrase can take, with a seen flag and mood modifiers summed against the variables.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class PhraseVariation {

	[NonSerialized]
	public bool seen = false;
	public string text;
	public MoodModifier[] moodModifiers = new MoodModifier[] {};
	
	public float GetMoodModifier(List<KeyValuePair<string, string>> vars) {
		float moodModifier = 0f;
		foreach (MoodModifier modifier in moodModifiers) {
			if (string.IsNullOrEmpty(modifier.passKey)) {
				moodModifier += modifier.moodModifier;
			}
			// Each matching pair adds the amount again, so duplicate pairs count more than once.
			foreach (KeyValuePair<string, string> pair in vars) {
				if (pair.Key == modifier.passKey && pair.Value == modifier.passValue) {
					moodModifier += modifier.moodModifier;
				}
			}
		}
		return moodModifier;
	}

	public void Initialize() {
		seen = false;
	}
}
