/*
 * Chains the array's line groups in order by replacing each line's next-group gates with one
 * unconditional gate.
 */
using UnityEngine;

public class AddNextLineGroup : MonoBehaviour {

	public LineGroup[] lineGroups;

	public void DoIt() {
		for (int i = 0; i < lineGroups.Length; i++) {
			for (int j = 0; j < lineGroups[i].lines.Count; j++) {
				LineGroupGate[] gates = new LineGroupGate[1];
				LineGroupGate gate = new LineGroupGate();
				// The last group's lines get a gate whose lineGroup stays null.
				if (i + 1 < lineGroups.Length) {
					gate.lineGroup = lineGroups[i+1];
				}
				gates[0] = gate;
				lineGroups[i].lines[j].nextLineGroups = gates;
			}
		}
	}

}
