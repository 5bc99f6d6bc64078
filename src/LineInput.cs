/*
 * Turns a click on the speech text into a phrase click: it finds the TextMeshPro link under the
 * pointer and passes its ID, read as an integer, to the speech group.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;

public class LineInput : MonoBehaviour, IPointerClickHandler {

    public SpeechGroup speechGroup;
    public Camera guiCamera;

    public void OnPointerClick(PointerEventData evt) {
        TMP_Text txt = speechGroup.content;
        int linkIndex = TMP_TextUtilities.FindIntersectingLink(txt, evt.position, guiCamera);
        if (linkIndex != -1) {
            TMP_LinkInfo linkInfo = txt.textInfo.linkInfo[linkIndex];
            Vector3 worldPointInRectangle = Vector3.zero;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(txt.rectTransform, evt.position, guiCamera, out worldPointInRectangle);
            // The link ID is the phrase index written by Line.ParseLine.
            speechGroup.ClickedOnPhrase(int.Parse(linkInfo.GetLinkID()));
        }
    }
}
