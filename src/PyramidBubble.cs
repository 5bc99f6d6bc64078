/*
 * Holds the text element that shows commentary.
 */
using UnityEngine;

public class PyramidBubble : MonoBehaviour {

    public TMPro.TMP_Text commentary;
}
