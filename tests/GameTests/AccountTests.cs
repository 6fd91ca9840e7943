/*
 * Tests for the character screen that build it in code as a registered scene and drive its buttons
 * as a player would. Each test first calls LoadCharacterScreen, which points the database at a new
 * empty folder and loads the scene, filling the accounts, create and delete fields from inside the
 * scene build. Actions set an input field's text, call a button handler, then run a few frames
 * before the asserts. Results are read from the opened error windows, from the account's character
 * list and from DatabaseManager.instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    public class AccountTests
    {
        AccountManager accounts;
        CreateAndPlayButton create;
        DeleteCharacterButton delete;

        // The character screen of account "player", on an empty data folder
        void LoadCharacterScreen()
        {
            // A fresh GUID folder for each test, so saved accounts and taken names never carry
            // over from another test.
            DatabaseManager.dataFolder = Path.Combine(Path.GetTempPath(), "i4-" + Guid.NewGuid()) + "/";
            // The row prefab is made once, before the scene, and its selection marker is a child
            // object; the rows created from it are later looked up under characterList.
            CharacterPrefabUI rowPrefab = EngineLoop.Prefab(() =>
            {
                GameObject row = new GameObject("CharacterRow");
                CharacterPrefabUI ui = row.AddComponent<CharacterPrefabUI>();
                ui.CharacterInfo = row.AddComponent<Text>();
                ui.selectionInd = new GameObject("Selected");
                ui.selectionInd.transform.SetParent(row.transform);
                return row;
            }).GetComponent<CharacterPrefabUI>();

            // This build runs only when the scene loads, so accounts, create and delete stay unset
            // until the Step below.
            SceneManager.Register("AccountTests", () =>
            {
                new GameObject("DatabaseManager").AddComponent<DatabaseManager>();
                GameObject screen = new GameObject("CharacterScreen");
                accounts = screen.AddComponent<AccountManager>();
                accounts.characterPrefab = rowPrefab;
                accounts.characterList = new GameObject("CharacterList").transform;
                CharacterScreenManager manager = screen.AddComponent<CharacterScreenManager>();
                manager.selectionPanel = new GameObject("SelectionPanel");
                manager.LoadingScreen = new GameObject("LoadingScreen");
                manager.loadingBar = manager.LoadingScreen.AddComponent<Image>();

                // The only class button, and selected by default, which is why a newly created
                // character is expected to be a Fighter.
                ClassButton fighter = new GameObject("Fighter").AddComponent<ClassButton>();
                fighter.playerClass = PlayerClass.Fighter;
                fighter.defaultSelected = true;

                create = new GameObject("Create").AddComponent<CreateAndPlayButton>();
                create.characterName = new GameObject("Name").AddComponent<InputField>();
                create.nichtLangGenugFenster = Window("TooShort");
                create.nameBereitsVergebenFenster = Window("NameTaken");

                delete = new GameObject("Delete").AddComponent<DeleteCharacterButton>();
                delete.characterName = new GameObject("DeleteName").AddComponent<InputField>();
                delete.namesNotMatchingWindow = Window("NamesNotMatching");
                delete.deletePanel = new GameObject("DeletePanel");
            });
            // LoadScene only records the name; the Step is what actually builds the scene.
            SceneManager.LoadScene("AccountTests");
            EngineLoop.Step();
        }

        static GameObject Window(string name)
        {
            // Windows start inactive, so activeSelf being true shows that a button opened them.
            GameObject window = new GameObject(name);
            window.SetActive(false);
            return window;
        }

        /// <summary>
        /// Types the name and presses create, then lets frames run so the asserts see the result.
        /// </summary>
        void Create(string name)
        {
            create.characterName.text = name;
            create.OnClick();
            Steps();
        }

        static void Steps()
        {
            // Three frames pass after each action, so work the screen's components do in later
            // frames' updates is done before asserting.
            for (int i = 0; i < 3; i++) EngineLoop.Step();
        }

        /// <summary>
        /// The names in the order the account lists its characters.
        /// </summary>
        string[] Listed() => accounts.playersOnThisAccount.Select(p => p.playerName).ToArray();

        [Fact]
        public void ANameTakenOnAnyAccountIsRefused()
        {
            LoadCharacterScreen();
            // "Aria" is stored only under another account and as a saved player, so this account
            // starts with an empty list but the name is already taken.
            AccountData other = new AccountData();
            other.playerNames.Add("Aria");
            DatabaseManager.instance.SaveAccountData("other", other);
            DatabaseManager.instance.CreateOrUpdateUser(new PlayerData { playerName = "Aria", playerLevel = 1 });

            Create("Aria");
            // The refusal opens the name-taken window and adds nothing, while a free name right
            // after is created with the default class.
            Assert.True(create.nameBereitsVergebenFenster.activeSelf);
            Assert.Empty(Listed());

            Create("Brom");
            Assert.Equal(new[] { "Brom" }, Listed());
            Assert.Equal(PlayerClass.Fighter, accounts.playersOnThisAccount[0].playerClass);
        }

        [Fact]
        public void DeletingNeedsTheSelectedNameTypedRight()
        {
            LoadCharacterScreen();
            Create("Aria");
            Create("Brom");
            // Clicking the Brom row selects it, so the typed name must match "Brom", not "Aria".
            accounts.characterList.GetComponentsInChildren<CharacterPrefabUI>().Single(r => r.PlayerData.playerName == "Brom").OnClick();

            // A mismatch opens the window and keeps both characters; the exact name removes Brom
            // from the list and frees the name in the database.
            delete.characterName.text = "Bran";
            delete.DeleteCharacter();
            Steps();
            Assert.True(delete.namesNotMatchingWindow.activeSelf);
            Assert.Equal(new[] { "Aria", "Brom" }, Listed());

            delete.characterName.text = "Brom";
            delete.DeleteCharacter();
            Steps();
            Assert.Equal(new[] { "Aria" }, Listed());
            Assert.False(DatabaseManager.instance.IsPlayerNameTaken("Brom"));
        }

        [Fact]
        public void SavedPlayerDataLoadsBackWhole()
        {
            LoadCharacterScreen();
            Create("Aria");
            PlayerData saved = accounts.playersOnThisAccount[0];
            // Nested lists of traits, items, equipment and quests are set so the round trip covers
            // every saved part, not only flat fields.
            saved.playerLevel = 3;
            saved.currentXP = 120;
            saved.availableTraitPoints = 2;
            saved.playerSpec = Spec.Red;
            saved.traitData = new TraitData(new List<TraitSaveClass> { new TraitSaveClass(7, 2) });
            saved.inventoryData = new InventoryData(new List<InventoryItem> { new InventoryItem(4, new ItemData(11, 3, 5)) });
            saved.equipmentData = new EquipmentData(new List<EquipmentItem> { new EquipmentItem(0, new ItemData(21, 2, 1)) });
            saved.questData = new AllQuestData(new List<QuestData>
            {
                new QuestData("KillBoars", QuestState.IN_PROGRESS, 1, new List<QuestStepConditionProgress> { new QuestStepConditionProgress(0, 6) }),
                new QuestData("TalkToElder", QuestState.FINISHED),
            });
            DatabaseManager.instance.CreateOrUpdateUser(saved);

            PlayerData loaded = null;
            // The asserts follow with no frames stepped, so this test needs the callback to have
            // run before GetPlayerData returns.
            DatabaseManager.instance.GetPlayerData("Aria", "player", playerData => loaded = playerData);

            Assert.Equal((3, 120, 2, Spec.Red, PlayerClass.Fighter), (loaded.playerLevel, loaded.currentXP, loaded.availableTraitPoints, loaded.playerSpec, loaded.playerClass));
            Assert.Equal((7, 2), (loaded.traitData.traitSaveList[0].traitID, loaded.traitData.traitSaveList[0].selection));
            InventoryItem item = loaded.inventoryData.itemDataList[0];
            Assert.Equal((4, 11, 3, 5), (item.slotID, item.itemData.itemID, item.itemData.itemLevel, item.itemData.stackSize));
            Assert.Equal(21, loaded.equipmentData.equipmentDataList[0].itemData.itemID);
            QuestData quest = loaded.questData.questData[0];
            Assert.Equal(("KillBoars", QuestState.IN_PROGRESS, 1), (quest.id, quest.currentQuestState, quest.currentQuestStepIndex));
            Assert.Equal((0, 6), (quest.conditionProgressList[0].conditionIndex, quest.conditionProgressList[0].currentProgress));
            Assert.Equal(QuestState.FINISHED, loaded.questData.questData[1].currentQuestState);
        }
    }
}
