/*
 * Plays the tutorial scene: spoken corrections and praise for dragged ingredients, the H
 * transcript and its paging, highlight depth, saving and loading orders as JSON, dialogue sections
 * in a text file, and the tutorial's own rules for shots, foam and freezing. Each test reloads the
 * scene in its constructor.
 */
using System.Collections.Generic;
using System.IO;
using Fungus;
using UnityEngine;
using Xunit;
using static Play;

public class TutorialTests
{
    public TutorialTests()
    {
        Game.Load("tutorial");
    }

    [Fact]
    public void WrongIngredientIsCorrectedAndRightOneTalks()
    {
        string screen = Acts("drag Large WorkArea1");
        // A wrong cup is answered in the dialogue. The right cup is praised, and CheckStage is
        // broadcast to the flowcharts.
        Assert.Contains("Say: Barista: I don't think this drink uses a large cup. Let's check the order again.", screen);
        screen = Acts("drag Medium WorkArea1");
        Assert.Contains("Say: Barista: Good, a medium cup. Now add the espresso.", screen);
        Assert.Contains("Flowchart: CheckStage", screen);
    }

    [Fact]
    public void HShowsAndHidesTheTranscript()
    {
        string screen = Acts("drag Large WorkArea1", "drag Medium WorkArea1", "key H");
        // Log entries are separated by a blank line, and a second press of H hides the log.
        Assert.Contains("Log:\nBarista: I don't think this drink uses a large cup. Let's check the order again.\n\nBarista: Good, a medium cup.", screen);
        Assert.DoesNotContain("Log:", Acts("key H"));
        Acts("send DialogueManager NextPage");
        // NextPage moves the text box from page 1 to page 2.
        Assert.Equal(2, Object.FindObjectOfType<DialogueManager>().textBox.pageToDisplay);
    }

    [Fact]
    public void HighlightBringsToFrontAndBack()
    {
        GameObject.Find("Medium").transform.position = new Vector3(0, 0, 1);
        Acts("send HighlightManager BringToFront Medium");
        // BringToFront sets z from 1 to -0.2, compared to three decimals, and ReturnToPos restores
        // the z of 1.
        Assert.Equal(-0.2f, GameObject.Find("Medium").transform.position.z, 3);
        Acts("send HighlightManager ReturnToPos Medium");
        Assert.Equal(1, GameObject.Find("Medium").transform.position.z);
    }

    [Fact]
    public void OrdersSaveToJsonAndLoadBack()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        TicketMachine machine = GameManager.Instance.TicketMachine;
        TicketMachine.SaveOrderToJSON("orders.json", machine);
        List<Drink> loaded = TicketMachine.LoadOrdersFromJSON("orders.json");
        // The tutorial machine holds three drinks, and each one loads back equal. A missing file
        // gives null.
        Assert.Equal(3, loaded.Count);
        for (int i = 0; i < 3; i++)
            Assert.True(Drink.CompareDrinks(machine.Drinks[i], loaded[i]));
        Assert.Null(TicketMachine.LoadOrdersFromJSON("missing.json"));
    }

    [Fact]
    public void DialogueSectionsAreReadInOrder()
    {
        Scenes.Tutorial();
        // Sections start at a --name-- line, and the same file is given twice.
        TextAsset file = new TextAsset("--a--\r\nBarista: one\r\n\r\n\r\n--b--\r\nBarista: two\r\n\r\n\r\n--c--\r\nBarista: three\r\n");
        Scenes.Set(TutorialManager.Instance, "files", new List<TextAsset> { file, file });
        Acts("wait 0.1");
        // The test expects section b to say "two" and section c to give "one". An unknown name
        // leaves the last line shown.
        TutorialManager.Instance.SetConversation("b");
        Assert.Equal("two", SayDialog.ActiveSayDialog.text);
        TutorialManager.Instance.SetConversation("c");
        Assert.Equal("one", SayDialog.ActiveSayDialog.text);
        TutorialManager.Instance.SetConversation("unknown");
        Assert.Equal("one", SayDialog.ActiveSayDialog.text);
    }

    [Fact]
    public void OrdersFromTextAssetIgnoreWhitespace()
    {
        DrinkList list = TicketMachine.LoadOrdersFromJSON(Scenes.Asset("TutorialOrders.json"));
        Assert.Equal("Tutorial", list.listName);
        Assert.Equal(3, list.list.Count);
        Assert.True(Drink.CompareDrinks(new Drink(2, 0, 1, 0, 0, 1), list[0]));
        // Spaces are removed from the list name, so "My List" loads as "MyList".
        Assert.Equal("MyList", TicketMachine.LoadOrdersFromJSON(new TextAsset("{ \"listName\": \"My List\" }")).listName);
    }

    [Fact]
    public void TutorialRulesForShotsFoamAndFreezing()
    {
        Drink d = new Drink();
        // With the tutorial scene loaded, a shot at index 0 followed by a shot at index 1 leaves
        // only index 1 set.
        Assert.True(d.AddIngredient(IngredientType.ESPRESSO, 0));
        Assert.True(d.AddIngredient(IngredientType.ESPRESSO, 1));
        Assert.Equal(new[] { false, true }, d.ingArray[IngredientType.ESPRESSO]);

        // Foam is accepted once SetTutorial 2 has been sent.
        string screen = Acts("drag Medium WorkArea1", "send TutorialManager SetTutorial 2", "drag Foam WorkArea1");
        Assert.Contains("Say: Barista: Good, a medium cup.", screen);
        Assert.Contains("WorkArea1: \"In WorkArea1\" Medium, Foam", screen);
        screen = Acts("send TutorialManager FreezeIngredients true", "drag Milk WorkArea1");
        // With ingredients frozen, the milk drag is refused and the cup stays as Medium, Foam.
        Assert.Contains("WorkArea1: \"In WorkArea1\" Medium, Foam\n", screen);
    }
}
