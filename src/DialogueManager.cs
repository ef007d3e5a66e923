/*
 * Keeps a text log of the conversation and lets the player toggle a scrolling view of it with the
 * H key. ShowDialog resizes the text box to fit the whole log before it is displayed.
 */
using UnityEngine;
using Fungus;
using TMPro;

public class DialogueManager : MonoBehaviour
{
    string conversationLog = "";
    public TextMeshProUGUI textBox;
    public GameObject scrollview;

    public void AddToLog(string nameText, string newline)
    {
        // Each entry becomes "name: line" followed by a blank line.
        conversationLog += nameText + ": " + newline + "\n\n";
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.H))
        {
            ShowDialog();
        }
    }

    public void ShowDialog()
    {
        scrollview.SetActive(!scrollview.activeSelf);
        textBox.SetText(conversationLog);
        // Sets the height to the text's preferred height so the full log fits, then offsets the
        // local y by half that height.
        textBox.rectTransform.sizeDelta = new Vector2(textBox.rectTransform.sizeDelta.x, textBox.GetPreferredValues().y);
        Vector3 temp = textBox.rectTransform.localPosition;
        temp.y = textBox.rectTransform.rect.height / 2;
        textBox.rectTransform.localPosition = temp;
    }

    public void NextPage()
    {
        textBox.pageToDisplay++;
    }
}
