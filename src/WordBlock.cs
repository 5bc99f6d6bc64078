/*
 * A word block that, on each drag, moves by the pointer's delta and then has its bubble
 * re-evaluate all blocks.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class WordBlock : MonoBehaviour, IDragHandler {

	public OhShitBubble bubble;
	public RectTransform rectTransform;
	public TMPro.TMP_Text label;

	public string text {
		get {
			return label.text;
		}
		set {
			label.text = value;
		}
	}

	public void OnDrag(PointerEventData evt) {
		rectTransform.anchoredPosition += evt.delta;
		bubble.EvaluateWordBlocks();
	}
}
