// Stand-in for Unity's player: the five scenes, built in code as shared/player.md lists them (no
// scene files). Every texture is a blank 512 x 512 placeholder: the card art is missing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class Player
{
    static readonly Type[] handCard = { typeof(Draggable), typeof(CanvasGroup), typeof(LayoutElement) };

    static GameObject make(GameObject parent, string name, bool active = true, params Type[] components)
    {
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(parent?.transform);
        foreach (Type type in components)
            obj.AddComponent(type);
        obj.SetActive(active);
        return obj;
    }

    static GameObject text(GameObject parent, string name, string value = "", bool active = true)
    {
        GameObject obj = make(parent, name, active, typeof(Text));
        obj.GetComponent<Text>().text = value;
        return obj;
    }

    // A card has Image, CardID and SpriteRecolor.
    static GameObject card(GameObject parent, string name, bool active, params Type[] more)
    {
        return make(parent, name, active, new[] { typeof(Image), typeof(CardID), typeof(SpriteRecolor) }.Concat(more).ToArray());
    }

    static GameObject zone(GameObject parent, string name, int size, bool active = true)
    {
        GameObject obj = make(parent, name, active, typeof(DropZone));
        obj.GetComponent<DropZone>().max_size = size;
        return obj;
    }

    static Dropdown dropdown(GameObject parent, string name, params string[] options)
    {
        Dropdown list = make(parent, name, true, typeof(Dropdown)).GetComponent<Dropdown>();
        list.AddOptions(options.ToList());
        return list;
    }

    static InputField input(GameObject parent, string name)
    {
        return make(parent, name, true, typeof(InputField)).GetComponent<InputField>();
    }

    static Texture2D blank() => new Texture2D(512, 512);

    static Texture2D[] textures() => Enumerable.Range(0, 47).Select(i => blank()).ToArray();

    static Sprite sprite(Texture2D texture) => Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));

    static Sprite[] baseImages()
    {
        return Enumerable.Range(0, 8).Select(i => { Sprite s = sprite(blank()); s.name = "bases" + i; return s; }).ToArray();
    }

    // As Unity's persistent listeners: the script's method by name.
    static UnityAction<T> listener<T>(Component script, string name)
    {
        // Unity's persistent call stores the method together with its argument type; this takes
        // the single public method of that name, so an overload makes GetMethod throw and a method
        // that is not public is not found.
        MethodInfo method = script.GetType().GetMethod(name);
        return value => method.Invoke(script, method.GetParameters().Length == 0 ? null : new object[] { value });
    }

    // Each serialized field takes the asset or the scene object of its name; an array field takes
    // the objects named after it with an index (piScores0, piScores1, ...).
    void wire(MonoBehaviour script, Dictionary<string, object> assets)
    {
        foreach (FieldInfo field in script.GetType().GetFields(members))
        {
            // Unity also fills public fields that have no SerializeField attribute; here such
            // fields keep what the scene code gives them, as tutController in the tutorial scene.
            if (field.GetCustomAttribute<SerializeField>() == null)
                continue;
            object value = assets.TryGetValue(field.Name, out object asset) ? asset : named(field.Name, field.FieldType);
            if (value != null)
                field.SetValue(script, value);
        }
    }

    object named(string name, Type type)
    {
        if (type == typeof(GameObject[]))
        {
            List<GameObject> items = new List<GameObject>();
            for (GameObject obj; (obj = Find(name + items.Count)) != null;)
                items.Add(obj);
            return items.Count > 0 ? items.ToArray() : null;
        }
        // Unity stores references to the objects themselves; lookup by name here takes the first
        // match, preferring one on screen, so of two objects with the same name only one can be
        // referenced.
        GameObject found = Find(name);
        if (found == null)
            return null;
        return type == typeof(GameObject) ? found : found.GetComponent(type);
    }

    // result and hittext, the confirm button and the three that start off.
    static void playButtons(GameObject canvas)
    {
        text(canvas, "result", "", false);
        text(canvas, "hittext", "", false);
        make(canvas, "button");
        foreach (string name in new[] { "button2", "next", "hitcontinue" })
            make(canvas, name, false);
    }

    Dictionary<string, object> menu()
    {
        GameObject canvas = make(null, "Canvas");
        make(canvas, "menu", true, typeof(MenuController));
        GameObject panel = make(canvas, "gameStartPanel", false);
        make(panel, "singleButton");
        make(panel, "localButton");
        make(panel, "newButton", false);
        make(panel, "loadButton", false);
        make(canvas, "quitButton", true, typeof(QuitOnClick));
        return new Dictionary<string, object>();
    }

    // Scene 1 (SceneController) or, local, scene 4 (LocalGameController).
    Dictionary<string, object> match(bool local)
    {
        GameObject canvas = make(null, "Canvas");
        Type type = local ? typeof(LocalGameController) : typeof(SceneController);
        Component game = make(canvas, "game", true, type).GetComponent(type);
        GameObject setup = make(canvas, "setupPanel");
        for (int i = 0; i < 16; i++)
            make(setup, (i < 8 ? "pColorButtons" : "aColorButtons") + i % 8, true, typeof(Image));
        dropdown(setup, "pList").onValueChanged.AddListener(listener<int>(game, "setPDeck"));
        dropdown(setup, "aiList").onValueChanged.AddListener(listener<int>(game, "setADeck"));
        dropdown(setup, "innDropdown", "1", "2", "3", "4", "5", "6", "7", "8", "9").onValueChanged.AddListener(listener<int>(game, "setInnings"));
        string[] first = local ? new[] { "Player 1", "Player 2", "Random" } : new[] { "Player", "AI", "Random" };
        dropdown(setup, "firstDropdown", first).onValueChanged.AddListener(listener<int>(game, "setFirstPlayer"));
        if (local)
        {
            input(setup, "P1NameField").onEndEdit.AddListener(listener<string>(game, "setPlayer1Name"));
            input(setup, "P2NameField").onEndEdit.AddListener(listener<string>(game, "setPlayer2Name"));
        }
        Sprite[] bases = baseImages();
        make(canvas, "field", false, typeof(Image)).GetComponent<Image>().sprite = bases[0];
        text(canvas, "status");
        text(canvas, "innMarker", "^1st");
        card(zone(canvas, "hand", 7, !local), "originalCard", true, handCard);
        zone(canvas, "plPanel", 1);
        GameObject panel = make(canvas, "panel", false);
        zone(canvas, "hitzone1", 4, false);
        GameObject hitzone2 = make(canvas, "hitzone2", false);
        if (!local)
        {
            card(panel, "move", true);
            card(hitzone2, "oppCard", true);
        }
        playButtons(canvas);
        if (local)
            make(canvas, "showButton");
        GameObject inn = make(canvas, "innPanel", false);
        text(inn, "innText");
        text(make(inn, "innButton"), "Text", "Next");
        for (int i = 0; i < 22; i++)
            text(inn, (i < 11 ? "piScores" : "ainScores") + i % 11);
        text(inn, local ? "innName1" : "name1", local ? "Player 1" : "Player");
        text(inn, local ? "innName2" : "name2", local ? "Player 2" : "AI");
        text(inn, "plStatText");
        text(inn, "aiStatText");
        make(canvas, "menuPanel", false);
        return new Dictionary<string, object>
        {
            ["textures"] = textures(), ["buttonSelect"] = blank(), ["buttonUnselect"] = blank(), ["baseImages"] = bases,
        };
    }

    Dictionary<string, object> builder()
    {
        Texture2D[] cards = textures();
        GameObject canvas = make(null, "Canvas");
        Component builder = make(canvas, "builder", true, typeof(DeckBuilderController)).GetComponent<DeckBuilderController>();
        GameObject tempDeck = make(make(canvas, "deckList"), "tempDeck", false, typeof(CardID));
        text(tempDeck, "Text");
        make(tempDeck, "editButton");
        make(tempDeck, "deleteButton");
        make(canvas, "newButton", false);
        make(canvas, "importDeckButton", false);
        GameObject page = null;
        for (int id = 0; id < 47; id++)
        {
            if (id % 16 == 0)
                page = make(canvas, "cardLists" + id / 16, false);
            GameObject c = make(page, "card" + id, true, typeof(Image), typeof(CardID), typeof(CardButton));
            c.GetComponent<Image>().sprite = sprite(cards[id]);
            c.GetComponent<CardID>().cardID = id;
        }
        foreach (string name in new[] { "nextButton", "prevButton", "expButton" })
            make(canvas, name, false);
        GameObject preview = make(canvas, "cardPreview", false, typeof(Image));
        input(make(canvas, "deckNamePanel", false), "deckNameField").onEndEdit.AddListener(listener<string>(builder, "setDeckName"));
        text(canvas, "cardCountText", "", false);
        text(canvas, "areaText", "", false);
        text(make(make(canvas, "deckPanel", false), "tempCard", false, typeof(CardID), typeof(Image), typeof(CardButton)), "Text");
        Texture2D heatMap = blank();
        make(make(canvas, "heatMapPanel", false), "heatMapImage", true, typeof(Image), typeof(SpriteRecolor)).GetComponent<Image>().sprite = sprite(heatMap);
        GameObject tut = make(canvas, "tutPanel", false);
        text(tut, "tutText");
        text(make(tut, "tutNext", false), "Text", "Next");
        make(tut, "tutPrev", false);
        GameObject imEx = make(canvas, "imExMenu", false);
        InputField code = input(imEx, "deckCodeField");
        make(code.gameObject, "Placeholder");
        make(code.gameObject, "Caret");
        code.textComponent = text(code.gameObject, "Text").GetComponent<Text>();
        make(imEx, "impButton", false);
        text(imEx, "errorText", "", false);
        return new Dictionary<string, object> { ["textures"] = cards, ["card"] = preview, ["heatMapTexture"] = heatMap };
    }

    Dictionary<string, object> tutorial()
    {
        GameObject canvas = make(null, "Canvas");
        GameObject tutorial = make(canvas, "tutorial", true, typeof(TutorialController));
        make(make(canvas, "innPanel"), "innButton");
        Sprite[] bases = baseImages();
        make(canvas, "field", false, typeof(Image)).GetComponent<Image>().sprite = bases[0];
        text(canvas, "status", "Score: 0 - 0\nStrikes: 0\nOuts: 0");
        text(canvas, "innMarker", "^1st");
        for (int i = 1; i <= 2; i++)
        {
            GameObject panel = make(canvas, "tutPanel" + i, false);
            text(panel, "tutText" + i);
            make(panel, "tutNextButton" + i);
            make(panel, "tutPrevButton" + i, false);
        }
        GameObject hand = zone(canvas, "hand", 7);
        card(hand, "card", true, typeof(CanvasGroup), typeof(LayoutElement), typeof(DraggableTut)).GetComponent<DraggableTut>().tutController = tutorial;
        for (int i = 0; i < 6; i++)
            card(hand, i < 4 ? "tutCards" + i : "card", true, typeof(CanvasGroup), typeof(LayoutElement)).GetComponent<Image>().color = Color.grey;
        zone(canvas, "plPanel", 1);
        card(make(canvas, "panel", false), "move", true);
        zone(canvas, "hitzone1", 4, false);
        GameObject hitzone2 = make(canvas, "hitzone2", false);
        for (int i = 0; i < 4; i++)
            card(hitzone2, "card", true);
        playButtons(canvas);
        make(null, "playerInfo", true, typeof(TutorialScript));
        return new Dictionary<string, object> { ["baseImages"] = bases };
    }
}
