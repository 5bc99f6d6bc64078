/*
 * Root of a speech: its line groups, the group to start from, and Initialize, which prepares every
 * listed group.
 */
using UnityEngine;
using System.Collections.Generic;

public class Speech : MonoBehaviour {
	
	public LineGroup startingLineGroup;
	[TextArea]
	public string notes = string.Empty;
	
	public List<LineGroup> lineGroups = new List<LineGroup>();
	
	public void Initialize() {
		foreach (LineGroup lineGroup in lineGroups) {
			lineGroup.Initialize();
		}
	}
}
