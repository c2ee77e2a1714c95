/*
 * Types TextToPasstoInfoBox into InfoTextBox one character at a time when DisplayText is called.
 * Update stops the typing as soon as the event system selects another object, leaving whatever
 * part of the text was already shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
public class MissionInfoButtons : MonoBehaviour
{
    private EventSystem Es;
    [Multiline(10)]
    public string TextToPasstoInfoBox;
    public Text InfoTextBox;
    private bool ClearedText;
    public List<char> TextArray = new List<char>();

    private void Start()
    {
        Es = GameObject.FindGameObjectWithTag("EventSystem").GetComponent<EventSystem>();
    }

    private void Update()
    {
        if ( Es.currentSelectedGameObject != this.gameObject)
        {
            this.StopAllCoroutines();
        }
    }
    public void DisplayText()
    {
        // Any typing still in progress is stopped and the box is cleared, so repeated calls
        // restart from the first character instead of mixing two runs.
        this.StopAllCoroutines();
        InfoTextBox.text = null;
        TextArray.Clear();
        for (int i = 0; i < TextToPasstoInfoBox.ToCharArray().Length; i++)
        {
            TextArray.Add(TextToPasstoInfoBox.ToCharArray()[i]);
        }
        StartCoroutine(TypeText());
    }

    IEnumerator TypeText()
    {
        foreach (char letter in TextArray)
        {
            InfoTextBox.text += letter;
            // Each character waits at least one frame before the next is added.
            yield return 0;
            yield return new WaitForSeconds(0);
        }
    }
}
