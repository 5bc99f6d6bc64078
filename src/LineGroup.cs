/*
 * Holds a set of lines and picks among those not yet seen, weighted by each line's probability;
 * LineGroupGate pairs a group with the key/value condition for moving to it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LineGroup : MonoBehaviour {

	public string passKey;
	public string passValue;
	
	public List<Line> lines = new List<Line>();
	public string notes = string.Empty;


	[TextArea]
	public string pyramidAdvice = string.Empty;
	
	public void Initialize() {
		foreach (Line line in lines) {
			line.group = this;
			line.Initialize();
		}
	}
	
	public Line GetRandomLine() {
		List<Line> unseenLines = new List<Line>();
		foreach (Line line in lines) {
			if (!line.seen) {
				unseenLines.Add(line);
			}
		}
		if (unseenLines.Count == 0) {
			return null;
		}
		float total = 0f;
		foreach (Line line in unseenLines) {
			total += line.probability;
		}
		float sum = 0f;
		// With unseen probabilities 1 and 3 the total is 4; a draw of 2.5 passes the first running
		// sum of 1 and stops at the second, 4.
		float rand = UnityEngine.Random.Range(0f, total);
		foreach (Line line in unseenLines) {
			sum += line.probability;
			if (rand < sum) {
				return line;
			}
		}
		return null;
	}
	
	public bool AllLinesSeen() {
		foreach (Line line in lines) {
			if (!line.seen) {
				return false;
			}
		}
		return true;
	}

	public void ResetSeenLines() {
		foreach (Line line in lines) {
			line.seen = false;
		}
	}
}

[Serializable]
public class LineGroupGate {
	public LineGroup lineGroup;
	public string passKey = string.Empty;
	public string passValue = string.Empty;

}
