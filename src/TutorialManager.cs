/*
 * Runs tutorial dialogue in reaction to ingredients the player adds. Start splits each text file
 * into tagged conversations and builds, per file, a map from ingredient to tag out of the
 * serialized events. CheckIngredientAdd either answers with a corrective say dialog when the front
 * order does not use the ingredient, or plays the conversation tagged for it through a
 * ConversationManager. The tutorial number selects the file for both events and conversations.
 */
using Fungus;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// When ingredient is added during tutorial fileNum, the conversation tagged tag plays.
/// </summary>
[System.Serializable]
public struct TutEvent
{
    [SerializeField]
    public int fileNum;

    [SerializeField]
    public IngredientData ingredient;

    [SerializeField]
    public string tag;

    public TutEvent(int fileNum, IngredientData ingredient, string tag)
    {
        this.fileNum = fileNum;
        this.ingredient = ingredient;
        this.tag = tag;
    }
}

public class TutorialManager : MonoBehaviour
{
    private static TutorialManager _instance;
    public static TutorialManager Instance { get { return _instance; } }

    [SerializeField]
    private Character _character;

    TicketMachine ticketMachine;

    int tutorial;

    [SerializeField]
    List<TextAsset> files;

    [SerializeField]
    List<TutEvent> events;
    List<Dictionary<IngredientData, string>> eventsDict;

    List<List<string>> tagLists = new List<List<string>>();
    List<List<string>> convoLists = new List<List<string>>();

    [Tooltip("a wait for seconds added to each item of the conversation.")]
    [SerializeField]
    protected float waitForSeconds = 0f;

    private ConversationManager conversationManager = new ConversationManager();
    [SerializeField]
    protected bool clearPrevious = true;
    [SerializeField]
    protected bool waitForInput = true;
    [SerializeField]
    protected bool fadeWhenDone = true;

    private void Awake()
    {
        // A second instance removes only this component, leaving the first as Instance.
        if (_instance != null && _instance != this)
        {
            Destroy(this);
        }
        else
        {
            _instance = this;
        }
    }

    public void Start()
    {
        tutorial = 1;

        CreateTagConvoLists();

        ticketMachine = GameManager.Instance.TicketMachine;

        if (files.Count > 0 && events.Count > 0)
        {
            eventsDict = new List<Dictionary<IngredientData, string>>();
            // A dictionary is added only when fileNum reaches the current count, so events must be
            // sorted by fileNum without gaps, and a duplicate ingredient within one file makes
            // Dictionary.Add throw. The error log does not stop the entry being added.
            foreach(TutEvent t in events)
            {
                if(t.fileNum >= files.Count)
                {
                    Debug.LogError("Trying to add a dialogue event without enough files.");
                }
                if(t.fileNum >= eventsDict.Count)
                {
                    eventsDict.Add(new Dictionary<IngredientData, string>());
                }
                eventsDict[t.fileNum].Add(t.ingredient, t.tag);
            }
        }
    }

    public void SetTutorial(int tut)
    {
        tutorial = tut;
    }

    public void CheckIngredientAdd(IngredientData data)
    {
        if (eventsDict != null)
        {
            // An ingredient the front drink does not use gets the corrective line, except foam
            // during tutorial 2, which is ignored.
            if (!ticketMachine.Drinks[0].ingArray[data.iType][data.iValue])
            {
                string ingName = Ingredient.labels[(int)data.iType][data.iValue].ToLower();

                if(data.iType == IngredientType.CUPS)
                {
                    ingName = "a " + ingName + " cup";
                }

                if(tutorial == 2 && data.iType == IngredientType.FOAM)
                {
                    return;
                }

                IncorrectIngredient(ingName);

                return;
            }

            // Indexed by tutorial, so with the default of 1 at least two event groups must exist.
            if (eventsDict[tutorial].TryGetValue(data, out string newTag))
            {
                SetConversation(newTag);
            }
        }
    }

    public void SetConversation(string newTag)
    {
        conversationManager.ClearPrev = clearPrevious;
        conversationManager.WaitForInput = waitForInput;
        conversationManager.FadeDone = fadeWhenDone;
        conversationManager.WaitForSeconds = new FloatData(waitForSeconds);

        // A tag not in this file's list falls back to its first conversation.
        int convoIDX = tagLists[tutorial].IndexOf(newTag);

        if (convoIDX < 0 || convoIDX >= convoLists[tutorial].Count)
        {
            convoIDX = 0;
        }

        string convoExecute = convoLists[tutorial][convoIDX];

        StartCoroutine(conversationManager.DoConversation(convoExecute));
    }

    private void CreateTagConvoLists()
    {
        foreach (var file in files)
        {
            string contents = file.text;

            List<string> tags = new List<string>();
            List<string> convos = new List<string>();

            // Matches a "--tag--" line ended by CRLF, then lazily takes the conversation up to the
            // first three CRLFs in a row. Tags cannot contain a hyphen, and files need CRLF line
            // endings for anything to match.
            Regex regex = new Regex(@"--(?<Tag>[^-]*)--\r\n(?<Convo>.*?(\r\n\r\n\r\n))", RegexOptions.Singleline);

            MatchCollection matches = regex.Matches(contents);

            for (int i = 0; i < matches.Count; i++)
            {
                var match = matches[i];
                string tag = match.Groups["Tag"].Value.Trim();
                string convo = match.Groups["Convo"].Value;

                if (tag.Length == 0 && convo.Length == 0)
                {
                    continue;
                }

                if (tag.StartsWith("--"))
                {
                    continue;
                }
                else
                {
                    tags.Add (tag);
                    convos.Add(convo);
                }

            }
            // Appended in file order, so index n of tagLists and convoLists belongs to files[n].
            tagLists.Add(tags);
            convoLists.Add(convos);
        }
    }

    private void IncorrectIngredient(string ingName)
    {
        CreateSayDialog("I don't think this drink uses " + ingName + ". Let's check the order again.", _character);
    }

    /// <summary>
    /// Pauses or resumes every Ingredient component on this object and its active children.
    /// </summary>
    public void FreezeIngredients(bool freeze)
    {
        Ingredient[] ings = GetComponentsInChildren<Ingredient>();

        foreach(Ingredient i in ings)
        {
            i.Pause(freeze);
        }
    }

    private static void CreateSayDialog(string message, Character character)
    {
        // Makes the character's say dialog the active one, shows it, and says the message with a
        // completion callback that does nothing.
        SayDialog.ActiveSayDialog = character.SetSayDialog;
        SayDialog sayDialog = SayDialog.ActiveSayDialog;

        sayDialog.SetActive(true);

        sayDialog.Say(message, true, true, true, true, false, null, () =>
        {
            return;
        });
    }
}
