/*
 * Holds the data for a word-ordering puzzle: its tokens, the accepted sentences, a mood value and
 * the time allowed.
 */
using UnityEngine;
using System;

[Serializable]
public class OhShitLine : ITimable {

	public string[] tokens = new string[]{};
	public string[] correctPhrases = new string[]{};
	public float moodModifier = 0.4f;
	public float timeAllowed = 10f;
	public float time { get { return timeAllowed; } }
}
