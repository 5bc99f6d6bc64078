/*
 * Runs a word-ordering puzzle. CreateBlocks places one block per token of an OhShitLine at random
 * spots inside the bubble. EvaluateWordBlocks reads the blocks back into a sentence by their
 * positions and compares it with the line's correct phrases. Submit reports the result to the
 * speech group only while the bubble is active.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

[Serializable]
public class OhShitBubble : MonoBehaviour {

	public SpeechGroup speechGroup;
	public RectTransform rectTransform;
	

	public List<WordBlock> blocks = new List<WordBlock>();
	public float blockSpread = 40f;
	public WordBlock blockPrefab;
	public TMPro.TMP_Text readout;
	[NonSerialized]
	public string currentGuess = string.Empty;
	public RectTransform[] dividers;
	public OhShitLine currentOhShitLine;

	public void CreateBlocks(OhShitLine line) {
		
		if (line.correctPhrases.Length == 0) {
			Debug.LogError("No correct phrases on Oh Shit Line!  Can't generate puzzle.");
			return;
		}
		
		foreach (WordBlock oldBlock in blocks) {
			Destroy(oldBlock.gameObject);
		}
		
		blocks = new List<WordBlock>();
		
		string[] splitTokens = line.tokens;
		for (int i = 0; i < splitTokens.Length; i++) {
			
			
			WordBlock block = Instantiate(blockPrefab);
			block.bubble = this;
			block.rectTransform.SetParent(rectTransform, false);
			
			// For width 400, x is drawn from 0 to 200 and then shifted by -100, so it spans -100
			// to 100 of the anchored position; y works the same way with height.
			float x = UnityEngine.Random.Range(0f, rectTransform.rect.width * 0.5f);
			x -= rectTransform.rect.width * 0.25f;
			
			float y = UnityEngine.Random.Range(0f, rectTransform.rect.height * 0.5f);
			y -= rectTransform.rect.height * 0.25f;
			
			block.rectTransform.anchoredPosition = new Vector2(x, y);
			block.text = splitTokens[i];
			blocks.Add(block);
		}
		
		//A lot of Load Order going on.  This needs ot happen here because we need to create the blocks before evaluating them,
		//but we also need to make sure the current Oh Shit Line is set so that the evaluation works.
		currentOhShitLine = line;
		EvaluateWordBlocks();
		
	}

	public bool EvaluateWordBlocks() {
		
		if (blocks.Count == 0) {
			return false;
		}
		
		List<WordBlock> ordered = new List<WordBlock>();
		// Dividers are read in array order as rows. Each one takes every remaining block above it,
		// sorted left to right, and removes those blocks from the stack so later dividers skip
		// them. Blocks below every divider are left out of the guess.
		List<WordBlock> stack = new List<WordBlock>(blocks);
		
		for (int i = 0; i < dividers.Length; i++) {
			
			RectTransform divider = dividers[i];
			
			List<WordBlock> candidats = new List<WordBlock>();
			
			foreach (WordBlock block in stack) {
				if (block.rectTransform.position.y > divider.position.y) {
					candidats.Add(block);
				}
			}
			
			WordBlock[] sorted = candidats.OrderBy(block => block.rectTransform.position.x).ToArray();
			
			for (int j = 0; j < sorted.Length; j++) {
				ordered.Add(sorted[j]);
				stack.Remove(sorted[j]);
			}
		}
		
		readout.text = string.Empty;
		bool correct = false;
		for (int i = 0; i < ordered.Count; i++) {
			readout.text += ordered[i].text;
			if (i != ordered.Count - 1) {
				readout.text += " ";
			}
		}
		
		// The guess matches only an exact, case-sensitive correct phrase after trimming, with
		// single spaces between tokens.
		currentGuess = readout.text.Trim();
		foreach (string correctPhrase in currentOhShitLine.correctPhrases) {
			if (correctPhrase.Trim() == currentGuess) {
				correct = true;
				break;
			}
		}
		
		return correct;
	}
	
	public void Submit() {
		bool result = EvaluateWordBlocks();
		if (gameObject.activeInHierarchy) {
			speechGroup.OhShitBubbleCompleted(result);
		}
	}
}
