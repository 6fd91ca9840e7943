// The character screen scene: pick, create or delete a character of the signed-in account, play or quit.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class LoginScene
{
    public const string Name = "CharacterScreen";

    public static void Build()
    {
        // Buttons and the name fields only receive clicks and typing while an EventSystem exists
        // in the scene, so it is created before any UI.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("DatabaseManager").AddComponent<DatabaseManager>();
        new GameObject("DataManager").AddComponent<DataManager>();
        // The canvas is created with a null parent, so it is a root object of the scene.
        Transform canvas = Ui.Add<Canvas>("Canvas", null).transform;

        GameObject screen = Ui.Make("CharacterScreen", canvas);
        Transform panel = Ui.Make("SelectionPanel", screen.transform).transform;
        var manager = screen.AddComponent<CharacterScreenManager>();
        manager.selectionPanel = panel.gameObject;
        // The loading screen sits directly under the canvas rather than inside CharacterScreen, so
        // it stays visible when the screen object is hidden.
        manager.LoadingScreen = Ui.Make("LoadingScreen", canvas);
        manager.loadingBar = Ui.Image("LoadingBar", manager.LoadingScreen.transform);
        var account = screen.AddComponent<AccountManager>();
        account.characterList = Ui.Make("CharacterList", panel).transform;
        // The row object is built once as a prefab, and the account manager keeps its
        // CharacterPrefabUI component to copy per character.
        account.characterPrefab = EngineLoop.Prefab(CharacterRow).GetComponent<CharacterPrefabUI>();

        // Only these two classes get a button, and Fighter starts out selected (see
        // defaultSelected below).
        foreach (PlayerClass playerClass in new[] { PlayerClass.Fighter, PlayerClass.Swordmaster })
        {
            // The handler is named through b, the ClassButton component, because that component is
            // created by the same call that makes the button.
            var classButton = Ui.Button<ClassButton>(playerClass + "Button", panel, playerClass.ToString(), b => b.OnClick);
            classButton.playerClass = playerClass;
            // Each class button's selection mark starts hidden.
            classButton.selectionInd = Ui.Inactive(Ui.Image("SelectionInd", classButton.transform).gameObject);
            classButton.defaultSelected = playerClass == PlayerClass.Fighter;
        }
        Text classInfo = Ui.Text("ClassInfo", panel);
        // The same Text object both displays the class description and is the field that
        // ClassInfoScript writes into.
        classInfo.gameObject.AddComponent<ClassInfoScript>().classInfoText = classInfo;

        var create = Ui.Button<CreateAndPlayButton>("CreateButton", panel, "Create", b => b.OnClick);
        create.characterName = Ui.Add<InputField>("NameField", panel);
        // Both message windows start hidden, so the create button's checks decide when they show:
        // names shorter than 3 letters, or names already taken.
        create.nichtLangGenugFenster = Window("NameTooShortWindow", panel, "The name needs at least 3 letters.");
        create.nameBereitsVergebenFenster = Window("NameTakenWindow", panel, "This name is already taken.");

        // The Delete button opens this panel and Cancel closes it again, so the confirmation field
        // is only reachable after opening it.
        GameObject deletePanel = Ui.Inactive(Ui.Make("DeletePanel", panel));
        Button openDelete = Ui.Button("DeleteButton", panel, "Delete", () => deletePanel.SetActive(true));
        Ui.Text("Prompt", deletePanel.transform, "Type the character's name to delete it.");
        var delete = Ui.Button<DeleteCharacterButton>("ConfirmDeleteButton", deletePanel.transform, "Delete", b => b.DeleteCharacter);
        delete.characterName = Ui.Add<InputField>("DeleteNameField", deletePanel.transform);
        delete.namesNotMatchingWindow = Window("NamesNotMatchingWindow", deletePanel.transform, "The names do not match.");
        delete.selectionScreen = panel.gameObject;
        delete.deletePanel = deletePanel;
        Ui.Button("CancelButton", deletePanel.transform, "Cancel", () => deletePanel.SetActive(false));

        Text count = Ui.Text("SlotCount", panel);
        var slotCount = count.gameObject.AddComponent<CharacterSlotCount>();
        slotCount.CharacterCount = count;
        // Ui.Button<T> returns the component added to the button's object, so GetComponent<Button>
        // reaches the create button's own Button.
        slotCount.createButton = create.GetComponent<Button>();
        slotCount.deleteButton = openDelete;

        // Play is given the game scene's name to load.
        Ui.Button<PlayButton>("PlayButton", panel, "Play", b => b.OnClick).sceneName = GameScene.Name;
        Ui.Button<QuitButton>("QuitButton", panel, "Quit", b => b.OnClick);
    }

    // The row prefab the character list shows per character: its text and a selection mark; a click selects it.
    static GameObject CharacterRow()
    {
        // A null parent leaves the row as a root object, ready to be instantiated under the
        // character list.
        var row = Ui.Button<CharacterPrefabUI>("CharacterRow", null, "", r => r.OnClick);
        row.CharacterInfo = row.GetComponentInChildren<Text>();
        row.selectionInd = Ui.Inactive(Ui.Image("SelectionInd", row.transform).gameObject);
        return row.gameObject;
    }

    // A message window, hidden until the game shows it, with an OK button that hides it again.
    static GameObject Window(string name, Transform parent, string message)
    {
        // The window is hidden until the game shows it, and the lambda captures this window, so
        // each OK button hides only its own window.
        GameObject window = Ui.Inactive(Ui.Make(name, parent));
        Ui.Text("Message", window.transform, message);
        Ui.Button("OkButton", window.transform, "OK", () => window.SetActive(false));
        return window;
    }
}
