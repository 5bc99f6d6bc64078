/*
 * Counts down each line's allowed time, shrinking the fill image, and notifies the speech group
 * when it runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class LineProgress : MonoBehaviour {

    public Image progressFill;

    public SpeechGroup speechGroup;

	float totalTime;
	float timeElapsed;
	public float timeRemaining {
		get {
			return totalTime - timeElapsed;
		}
	}

	public void LineChanged(ITimable newLine) {
		print("Changing to line time " + newLine.time);
		totalTime = newLine.time;
		timeElapsed = 0f;
	}

	void Update() {
		if (timeRemaining > 0f) {
			timeElapsed += Time.deltaTime;
			progressFill.fillAmount = Mathf.Clamp(timeRemaining / totalTime, 0f, 1f);
            // Checked after advancing, so TimeExpired runs only in the frame that crosses zero.
            if (timeRemaining < 0f) {
				speechGroup.TimeExpired();
			}
		}
	}
}
