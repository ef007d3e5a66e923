// Stand-in for the Fungus dialogue package: only the members the game's scripts call. A flowchart's
// blocks are scene content: here it only keeps the messages it receives.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
    public struct FloatData
    {
        public float floatVal;
        public FloatData(float v) { floatVal = v; }
        public float Value { get { return floatVal; } }
    }

    public class ConversationManager
    {
        public bool ClearPrev;
        public bool WaitForInput;
        public bool FadeDone;
        public FloatData WaitForSeconds;

        /// <summary>
        /// Each "Name: words" line is said by the Character of that name; a line without one by the last speaker.
        /// </summary>
        public IEnumerator DoConversation(string conv)
        {
            Character speaker = null;
            foreach (string line in conv.Split('\n'))
            {
                string words = line.Trim();
                if (words.Length == 0) continue;
                int colon = words.IndexOf(':');
                foreach (Character c in UnityEngine.Object.FindObjectsOfType<Character>())
                {
                    if (colon > 0 && c.nameText == words.Substring(0, colon))
                    {
                        speaker = c;
                        words = words.Substring(colon + 1).Trim();
                    }
                }
                SayDialog.ActiveSayDialog = speaker.SetSayDialog;
                SayDialog.ActiveSayDialog.SetActive(true);
                SayDialog.ActiveSayDialog.Say(words, ClearPrev, WaitForInput, FadeDone, true, false, null, null);
                yield return new UnityEngine.WaitForSeconds(WaitForSeconds.Value);
            }
        }
    }

    public class Character : MonoBehaviour
    {
        public string nameText;
        public SayDialog sayDialog;
        public SayDialog SetSayDialog { get { sayDialog.speaker = this; return sayDialog; } }
    }

    public class SayDialog : MonoBehaviour
    {
        public static SayDialog ActiveSayDialog;
        public Character speaker;
        public string text;

        public void SetActive(bool state) { gameObject.SetActive(state); }

        /// <summary>
        /// Shows the line as its speaker's and hands it to the scene's dialogue log.
        /// </summary>
        public void Say(string text, bool clearPrevious, bool waitForInput, bool fadeWhenDone, bool stopVoiceover, bool waitForVO, AudioClip voiceOverClip, Action onComplete)
        {
            this.text = clearPrevious ? text : this.text + text;
            UnityEngine.Object.FindObjectOfType<DialogueManager>().AddToLog(speaker.nameText, text);
            if (onComplete != null) onComplete();
        }
    }

    public class Flowchart : MonoBehaviour
    {
        public List<string> received = new List<string>();

        public static void BroadcastFungusMessage(string message)
        {
            foreach (Flowchart f in UnityEngine.Object.FindObjectsOfType<Flowchart>()) f.received.Add(message);
        }
    }
}
