/*
 * A mood change applied when passKey is empty or matches a variable.
 */
using UnityEngine;
using System;

[Serializable]
public class MoodModifier {
    public float moodModifier;
    public string passKey = string.Empty, passValue = string.Empty;
}
