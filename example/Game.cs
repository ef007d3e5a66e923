using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Fungus;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays a scene from the player's actions, one a line, and prints the screen after each.
/// </summary>
public static class Game
{
    const int Settle = 5;
    static readonly string[] Rows = { "Cup", "Espresso", "Milk", "Foam" };

    public static void Main(string[] args)
    {
        Load(args.Length > 0 ? args[0] : "shift");
        Console.WriteLine(Names());
        Console.WriteLine(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.WriteLine(Act(line));
        }
    }

    public static void Load(string scene)
    {
        if (scene == "tutorial")
            Scenes.Tutorial();
        else
            Scenes.Shift();
        Frames(Settle);
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame();
    }

    public static string Names()
    {
        return "Ingredients: " + Join(UnityEngine.Object.FindObjectsOfType<Ingredient>())
            + "\nAreas: " + Join(UnityEngine.Object.FindObjectsOfType<CupArea>()) + ", Trash"
            + "\nScripts: " + Join(Engine.Live().Select(g => g.GetComponent<MonoBehaviour>())
                .Where(b => b is GameManager || b is PauseMenu || b is TutorialManager || b is DialogueManager || b is HighlightManager))
            + "\nActions: drag A B, click A, move A, key Escape|H, send A Method [arg], wait S";
    }

    static string Join(IEnumerable<Component> objects)
    {
        return string.Join(", ", objects.Select(o => o.name.Contains(' ') ? "\"" + o.name + "\"" : o.name));
    }

    public static string Act(string line)
    {
        string[] words = Regex.Matches(line, "\"([^\"]*)\"|\\S+").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
        if (words.Length < 2)
            return "Unknown action: " + line;
        if (words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            Frames((int)Math.Round(seconds / Time.step));
            return Screen();
        }
        if (words[0] == "key")
        {
            if (!Enum.TryParse(words[1], out KeyCode key))
                return "Unknown key: " + words[1];
            Input.keyDown = key;
            Frames(Settle);
            return Screen();
        }
        GameObject a = GameObject.Find(words[1]);
        GameObject b = words.Length > 2 && words[0] != "send" ? GameObject.Find(words[2]) : a;
        if (a == null || b == null)
            return "No object named " + (a == null ? words[1] : words[2]) + ".";
        switch (words[0])
        {
            case "drag" when words.Length > 2:
                Press(a);
                Point(b);
                Frames(1);
                a.SendMessage("OnMouseUp");
                break;
            case "click":
                Press(a);
                a.SendMessage("OnMouseUp");
                break;
            case "move":
                Point(a);
                break;
            case "send" when words.Length > 2:
                if (!a.SendMessage(words[2], words.Length > 3 ? Arg(words[3]) : null))
                    return words[1] + " has no method " + words[2] + ".";
                break;
            default:
                return "Unknown action: " + line;
        }
        Frames(Settle);
        return Screen();
    }

    static void Point(GameObject g)
    {
        Input.mousePosition = g.transform.position;
    }

    static void Press(GameObject g)
    {
        Point(g);
        g.SendMessage("OnMouseDown");
        Frames(1);
    }

    static object Arg(string word)
    {
        if (int.TryParse(word, out int i)) return i;
        if (float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
        if (bool.TryParse(word, out bool b)) return b;
        return (object)GameObject.Find(word) ?? word;
    }

    public static string Screen()
    {
        StringBuilder s = new StringBuilder();
        foreach (Ticket t in UnityEngine.Object.FindObjectsOfType<Ticket>())
            TicketLines(t, s);
        foreach (CupArea area in UnityEngine.Object.FindObjectsOfType<CupArea>())
            s.AppendLine(area.name + ": " + Contents(area));
        if (GameManager.Instance.draggingIngredient)
            s.AppendLine("Dragging an item");
        GameObject score = GameObject.Find("Score");
        if (score)
            s.AppendLine("Score: " + score.GetComponent<TextMeshProUGUI>().text + "  Clock: " + GameObject.Find("Clock").GetComponent<TextMeshProUGUI>().text);
        foreach (GameObject popup in Engine.Live().Where(g => g.name == "Popup(Clone)"))
            s.AppendLine("Popup: " + popup.GetComponent<TextMeshProUGUI>().text.Replace("\n", " "));
        if (SayDialog.ActiveSayDialog && SayDialog.ActiveSayDialog.gameObject.activeInHierarchy)
            s.AppendLine("Say: " + SayDialog.ActiveSayDialog.speaker.nameText + ": " + SayDialog.ActiveSayDialog.text);
        foreach (Flowchart f in UnityEngine.Object.FindObjectsOfType<Flowchart>())
        {
            foreach (string message in f.received)
                s.AppendLine("Flowchart: " + message);
            f.received.Clear();
        }
        DialogueManager dialogue = UnityEngine.Object.FindObjectOfType<DialogueManager>();
        if (dialogue && dialogue.scrollview.activeSelf)
            s.AppendLine("Log:\n" + dialogue.textBox.text.TrimEnd());
        if (GameObject.Find("PausePanel"))
            s.AppendLine("Paused");
        foreach (string clip in AudioSource.played)
            s.AppendLine("Sound: " + clip);
        AudioSource.played.Clear();
        return s.ToString().TrimEnd();
    }

    /// <summary>
    /// The ticket's first row as drawn: texts and the icons shown, then the visible circles.
    /// </summary>
    static void TicketLines(Ticket t, StringBuilder s)
    {
        Transform row = t.transform.GetChild(1);
        List<string>[] shown = { new List<string>(), new List<string>(), new List<string>(), new List<string>() };
        for (int j = 0; j < row.childCount; j++)
        {
            Graphic item = row.GetChild(j).GetComponent<Graphic>();
            string name = j < 4 ? Rows[j] : j < 9 ? Ingredient.labels[4][j - 4] : Ingredient.labels[5][j - 9];
            int part = j < 4 ? 0 : j < 9 ? 1 : 2;
            if (j < 4 || item.enabled)
                shown[part].Add((j < 4 ? ((TextMeshProUGUI)item).text : name) + Tint(item.color, "[", "]"));
            Color circle = row.GetChild(j).GetChild(0).GetComponent<Image>().color;
            if (circle.a > 0)
                shown[3].Add(name + Tint(circle, " ", ""));
        }
        s.AppendLine("Ticket [" + t.GetComponentInParent<LayoutElement>().preferredHeight + "]: " + string.Join(" ", shown[0])
            + " | syrups: " + Items(shown[1]) + " | toppings: " + Items(shown[2]));
        if (shown[3].Count > 0)
            s.AppendLine("  circled: " + string.Join(", ", shown[3]));
    }

    static string Items(List<string> items)
    {
        return items.Count == 0 ? "-" : string.Join(", ", items);
    }

    static string Tint(Color c, string open, string close)
    {
        return c.r == 1 && c.g == 0 ? open + "red" + close : c.r == 0 && c.g == 1 ? open + "green" + close : "";
    }

    /// <summary>
    /// What the area's CupView shows, and the cup in the area by name and size.
    /// </summary>
    static string Contents(CupArea area)
    {
        CupView view = area.GetComponentInChildren<CupView>();
        if (!view.content.activeSelf)
            return "-";
        GameObject[][] items = { view.espresso, view.milk, view.foam, view.syrup, view.topping };
        List<string> shown = new List<string>();
        if (area.cup)
            shown.Add("\"" + area.cup.name + "\" " + area.cup.GetComponent<SpriteRenderer>().sprite.name);
        for (int t = 0; t < items.Length; t++)
        {
            for (int i = 0; i < items[t].Length; i++)
            {
                if (items[t][i].activeSelf)
                    shown.Add(Ingredient.labels[t + 1][i]);
            }
        }
        return string.Join(", ", shown);
    }
}
