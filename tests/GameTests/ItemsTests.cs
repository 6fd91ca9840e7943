/*
 * Checks the item rules two ways. ItemsTests runs a client process that plays Aria with items
 * written into her saved JSON and scripts trading, dragging, using and equipping. It compares the
 * filled slots that Bag pulls out of each show InventoryWindow. ItemsRuleTests builds a player in
 * process on a started NetworkManager, with an InventoryHolder and EquipmentManager, and calls the
 * inventory, equipment and trader classes directly. It reads results through Slots as (index, item
 * ID, count), with a fresh player and data folder from the constructor for each fact, torn down by
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameTests.Start;
using Object = UnityEngine.Object;

namespace GameTests
{
    // Through the start: Aria plays with items saved in her inventory.
    public class ItemsTests
    {
        // A server, and a client playing Aria with the items (slot, ID, level, count) saved in her inventory.
        static (Peer, Peer) Aria(int port, params (int slot, int id, int level, int count)[] items)
        {
            // Each fact gets its own data folder and port, so no saved character is shared between
            // facts.
            string data = NewDataFolder();
            var server = Server(port, data);
            var client = new Peer($"client --port {port} --account items --data {data}");
            client.Send(CreateAria);
            Assert.True(client.WaitFor("Aria, Fighter"), client.Output);
            string path = Path.Combine(data, "players", "Aria.json");
            string list = string.Join(",", items.Select(i => $"{{\"slotID\": {i.slot}, \"itemData\": {{\"itemID\": {i.id}, \"itemLevel\": {i.level}, \"stackSize\": {i.count}}}}}"));
            // As in the interface facts, the saved null inventory is swapped for the listed items
            // between creation and PlayButton. Saved slot N shows as Slot N+1 in the window.
            File.WriteAllText(path, File.ReadAllText(path).Replace("\"inventoryData\": null", $"\"inventoryData\": {{\"itemDataList\": [{list}]}}"));
            // No wait for the HUD here: each fact's script starts after four seconds in the world.
            client.Send("click PlayButton\nwait 4");
            return (server, client);
        }

        // The slots of a "show InventoryWindow" that hold an item: "SlotN sprite [count]".
        static string[] Bag(string shown) => System.Text.RegularExpressions.Regex
            .Matches(shown, @"(Slot\d+)\n(?:.*\n)??\s+Icon sprite (\w+)[^\n]*\n\s+Count ?(""\d+"")?")
            .Select(m => $"{m.Groups[1].Value} {m.Groups[2].Value} {m.Groups[3].Value}".Trim()).ToArray();

        [Fact]
        public void F1_BoughtItemsStackOrTakeTheFirstFreeSlotAndStayAfterLoggingIn()
        {
            var (server, client) = Aria(7951, (0, 2001, 1, 5), (3, 1002, 10, 1), (5, 3001, 1, 4));
            using (server)
            using (client)
            {
                // Sell row 1 is sold twice, then two buy rows are bought. The expected bag has the
                // items saved in slots 3 and 5 gone, the potions stacked to 10 in Slot1, and the
                // bought IronSword in the first free slot. Logging out and back in must show the
                // same bag.
                client.Send(@"point Merchant
key Mouse0
key M
click SellRow(Clone)[1] right
wait 0.3
click SellRow(Clone)[1] right
click BuyButton
click BuyRow(Clone)[0] right
click BuyRow(Clone)[1] right
wait 0.5
key I
show InventoryWindow
key Escape
click EscMenu/LogoutButton
wait 5.5
click CharacterRow(Clone)
click PlayButton
wait 4
key I
show InventoryWindow");
                string output = client.Quit(60);

                var bought = new[] { "Slot1 HealthPotion \"10\"", "Slot2 IronSword" };
                Assert.Equal(bought, Bag(After(output, "show InventoryWindow")));
                Assert.Equal(bought, Bag(After(output, "show InventoryWindow", 1)));
            }
        }

        [Fact]
        public void F2_DraggingMovesSwapsStacksPutsOnTheQuickBarAndDestroysOutside()
        {
            // Saved slot N is window Slot N+1, so Slot2 holds the first weapon, Slot11 the three
            // potions and Slot7 the item saved in slot 6.
            var (server, client) = Aria(7952, (0, 2001, 1, 5), (1, 1001, 10, 1), (2, 1002, 10, 1), (3, 1003, 10, 1), (4, 1005, 10, 1), (6, 3002, 1, 1), (10, 2001, 1, 3));
            using (server)
            using (client)
            {
                // In order: a move onto the empty Slot12, a swap of Slot3 and Slot4, and the three
                // potions stacked onto Slot1's five. Then Slot1 goes on Quickslot3 and from there
                // onto Quickslot1, and two items are dropped on the ground.
                client.Send(@"key I
drag InventoryWindow/Slot2 InventoryWindow/Slot12
drag InventoryWindow/Slot3 InventoryWindow/Slot4
drag InventoryWindow/Slot11 InventoryWindow/Slot1
drag InventoryWindow/Slot1 Quickslot3
show Quickslot3
drag Quickslot3 Quickslot1
drag InventoryWindow/Slot5 Ground
drag InventoryWindow/Slot7 Ground
wait 0.5
show InventoryWindow
show Quickslot1
show Quickslot3");
                string output = client.Quit();

                // Slot5's item is gone after its drop, while Slot7's FamilyHeirloom is still
                // there.
                Assert.Equal(new[] { "Slot1 HealthPotion \"8\"", "Slot3 WoodenShield", "Slot4 Greatsword", "Slot7 FamilyHeirloom", "Slot12 IronSword" },
                    Bag(After(output, "show InventoryWindow")));
                // The quickslot shows the potion while Slot1 in the bag still holds the stack of
                // 8.
                Assert.Contains("Icon sprite HealthPotion", After(output, "show Quickslot3"));
                Assert.Contains("Icon sprite HealthPotion", After(output, "show Quickslot1")); // swapped with the skill there
                Assert.Contains("Icon sprite AggressiveStrike", After(output, "show Quickslot3", 1));
            }
        }

        [Fact]
        public void F3_ConsumablesHealGiveItemsAndEffectsOrAreRefused()
        {
            var (server, client) = Aria(7953, (0, 2003, 1, 1), (1, 2002, 1, 1), (2, 2001, 1, 5), (3, 2005, 1, 1), (4, 2004, 1, 1));
            using (server)
            using (client)
            {
                // Slot1 and Slot2 are used before the first health reading, and the Slot3 potion
                // between the two readings. Then Slot3 is used again, along with Slot4 and Slot5,
                // before the bag and effect bars are shown.
                client.Send(@"key I
click InventoryWindow/Slot1 right
click InventoryWindow/Slot2 right
show HealthBar/Value
click InventoryWindow/Slot3 right
wait 0.2
show HealthBar/Value
click InventoryWindow/Slot3 right
click InventoryWindow/Slot4 right
click InventoryWindow/Slot5 right
wait 0.5
show InventoryWindow
show EffectBars");
                string output = client.Quit();

                int Health(int nth) => int.Parse(System.Text.RegularExpressions.Regex.Match(After(output, "show HealthBar/Value", nth), "\"(\\d+)/30\"").Groups[1].Value);
                Assert.InRange(Health(1) - Health(0), 9, 10); // 30 % of 30, and maybe a point of regeneration
                string bag = After(output, "show InventoryWindow");
                // Slot1 and Slot2 keep their items, Slot3 ends at 7 from 5, and Slot6 gains two
                // pelts, so one of the used consumables handed out items.
                Assert.Equal(new[] { "Slot1 SwordmasterTonic", "Slot2 GreaterHealthPotion", "Slot3 HealthPotion \"7\"", "Slot6 WolfPelt \"2\"" }, Bag(bag));
                Assert.Matches("Icon sprite HealthPotion fill 0\\.0", bag);
                Assert.Contains("sprite FastFeet", After(output, "show EffectBars"));
            }
        }

        [Fact]
        public void F4_EquippingRaisesTheStatsAndFillsThePaperDollUnequippingUndoesIt()
        {
            var (server, client) = Aria(7954, (0, 1001, 10, 1), (1, 1003, 10, 1), (2, 1002, 10, 1), (3, 1005, 10, 1));
            using (server)
            using (client)
            {
                // Base health is read first. Slot4 is equipped alone, then Slot1 to Slot3 in turn,
                // and finally Slot2 and the Chest slot are right-clicked.
                client.Send(@"key I
key C
show Stats/Health
click InventoryWindow/Slot4 right
wait 0.3
show CharacterWindow
click InventoryWindow/Slot1 right
click InventoryWindow/Slot2 right
click InventoryWindow/Slot3 right
wait 0.3
show CharacterWindow
click InventoryWindow/Slot2 right
click CharacterWindow/Chest right
wait 0.3
show CharacterWindow
show InventoryWindow");
                string output = client.Quit();

                Assert.Contains("/ 30\"", After(output, "show Stats/Health"));
                string chest = After(output, "show CharacterWindow");
                Assert.Contains("Chest sprite FilledSlot colour RGBA(0.275, 0.510, 0.706, 1.000)\n    Text \"Chest\"\n    Icon sprite Chainmail", chest);
                Assert.Contains("/ 38\"", chest); // + 10 * 1.1 * 1.05 * 0.7 health
                Assert.Matches("Critical Chance: 0\\.[1-9]", chest);
                string twoHanded = After(output, "show CharacterWindow", 1);
                Assert.Contains("Icon sprite Greatsword", twoHanded);
                Assert.Contains("Offhand sprite EmptySlot", twoHanded);
                Assert.Contains("/ 46\"", twoHanded); // + 10 * 1.05 * 1.05 * 0.7
                string after = After(output, "show CharacterWindow", 2);
                Assert.Contains("Mainhand sprite EmptySlot", after);
                Assert.Contains("Icon sprite WoodenShield", after);
                Assert.Contains("Chest sprite EmptySlot", after);
                Assert.Contains("/ 34\"", after);
                Assert.Equal(new[] { "Slot1 IronSword", "Slot2 Chainmail", "Slot3 Greatsword" }, Bag(After(output, "show InventoryWindow")));
            }
        }

        [Fact]
        public void F5_BuyingTakesThePriceOrIsRefusedSellingPaysTheItemsValue()
        {
            // A level-10 item and four pelts; Aria starts with no money, so the first purchase is
            // refused.
            var (server, client) = Aria(7955, (0, 1002, 10, 1), (1, 3001, 1, 4));
            using (server)
            using (client)
            {
                // A buy with no money, the pelts sold from row 1, then the level-10 item from row
                // 0, and a buy again.
                client.Send(@"point Merchant
key Mouse0
key M
click BuyButton
click BuyRow(Clone)[0] right
wait 0.3
show TraderWindow
click SellButton
click SellRow(Clone)[1] right
wait 0.3
show Money
click SellRow(Clone)[0] right
click BuyButton
click BuyRow(Clone)[0] right
wait 0.5
show Money
key I
show InventoryWindow");
                string output = client.Quit();

                string refused = After(output, "show TraderWindow");
                Assert.Contains("Gold \"0\"\n    Silver \"0\"\n    Copper \"0\"", refused);
                Assert.Contains("Silver \"6\"\n  Copper \"0\"", After(output, "show Money")); // 4 pelts at 1s 50c
                Assert.Contains("Gold \"0\"\n  Silver \"43\"\n  Copper \"50\"", After(output, "show Money", 1)); // + 40s, - 2s 50c
                // The bought potions take Slot1, the slot the sold item left.
                Assert.Equal(new[] { "Slot1 HealthPotion \"5\"" }, Bag(After(output, "show InventoryWindow")));
            }
        }

        [Fact]
        public void F6_TradingGivesTheTradeItemForTheAskedItemOrIsRefused()
        {
            // One pelt, the amount the Barterer's trade row asks.
            var (server, client) = Aria(7956, (0, 3001, 1, 1));
            using (server)
            using (client)
            {
                client.Send(@"point Barterer
key Mouse0
key M
wait 0.3
show TradeWindow
click TradeRow(Clone) right
wait 0.5
show TradeWindow
click TradeRow(Clone) right
wait 0.5
key I
show InventoryWindow");
                string output = client.Quit();

                Assert.Contains("AskedAmount \" 1/1\"", After(output, "show TradeWindow"));
                Assert.DoesNotContain("Not enough", After(output, "show TradeWindow"));
                Assert.Contains("AskedAmount \" 0/1\"\n    Missing \"Not enough\"", After(output, "show TradeWindow", 1));
                // The traded item takes the pelt's slot, and the refused second trade adds
                // nothing.
                Assert.Equal(new[] { "Slot1 Chainmail" }, Bag(After(output, "show InventoryWindow")));
            }
        }
    }

    // The stacking, equipment and price rules, through the game's own classes on a server.
    public class ItemsRuleTests : IDisposable
    {
        readonly NetworkManager network;
        readonly GameObject root;
        readonly Player player;
        readonly PlayerStats stats;
        readonly InventorySystem inventory;
        readonly EquipmentManager equipment;

        // A player on the server with the item scripts of the player prefab; only the equipment's and a trader row's run.
        public ItemsRuleTests()
        {
            // A server started in process, with the database writing to a fresh folder and
            // parented under the manager.
            network = new GameObject("NetworkManager").AddComponent<NetworkManager>();
            NetworkManager.Port = 0;
            network.StartServer();
            DatabaseManager.dataFolder = NewDataFolder();
            new GameObject("DatabaseManager").AddComponent<DatabaseManager>().transform.SetParent(network.transform);

            // The player is spawned with only its NetworkObject and PlayerStats and then
            // deactivated. Scripts added to an inactive object wake only on activation, so their
            // fields are set first.
            root = new GameObject("Player");
            root.AddComponent<NetworkObject>();
            stats = root.AddComponent<PlayerStats>();
            root.GetComponent<NetworkObject>().Spawn();
            root.SetActive(false);
            player = root.AddComponent<Player>();
            player.characterStatsBaseClass = stats;
            player.playerData = new PlayerData { playerName = "Rules" };
            var holder = root.AddComponent<InventoryHolder>();
            // inventorySize is private, so reflection sets it to 24 slots before the holder wakes.
            typeof(InventoryHolder).GetField("inventorySize", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(holder, 24);
            equipment = root.AddComponent<EquipmentManager>();
            // Every public EquipmentManager field of type EquiptmentSlot_UI gets a child object of
            // the same name carrying that component.
            foreach (FieldInfo slot in typeof(EquipmentManager).GetFields().Where(f => f.FieldType == typeof(EquiptmentSlot_UI)))
                slot.SetValue(equipment, Add<EquiptmentSlot_UI>(slot.Name));
            root.SetActive(true);
            // Once active, every script on the player except the equipment is disabled. The
            // holder's inventory is taken after it has woken.
            foreach (MonoBehaviour script in root.GetComponents<MonoBehaviour>()) script.enabled = script == equipment;
            inventory = holder.InventorySystem;
        }

        public void Dispose()
        {
            // Shutdown first, then the objects. The step lets the deferred Destroy calls take
            // effect before the next fact builds its own.
            network.Shutdown();
            Object.Destroy(root);
            Object.Destroy(network.gameObject);
            EngineLoop.Step();
        }

        /// <summary>
        /// Children default to the player, so they go when it is destroyed.
        /// </summary>
        T Add<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent ?? root.transform);
            return go.AddComponent<T>();
        }

        (Text, Text, Text) Price(Transform row) => (Add<Text>("Gold", row), Add<Text>("Silver", row), Add<Text>("Copper", row));

        (int, int, int)[] Slots() =>
            inventory.InventorySlots.Where(s => s.itemScript.itemID != 0).Select(s => (s.Index, s.itemScript.itemID, s.itemScript.stackSize)).ToArray();

        [Fact]
        public void ItemsStackOntoTheSameItemAndLevelElseTakeTheFirstFreeSlot()
        {
            // Traced: 5 potions fill slot 0 and the level-10 item slot 1, then 3 potions join slot
            // 0 at 8. The level-2 potion cannot join and takes slot 2, the 13 potions take slot 3
            // whole, and the second level-10 item takes slot 4. Once slot 1 is cleared, the 2 of
            // item 3001 take it as the first free slot.
            inventory.AddToInventory(new Item(2001, 1, 5));
            inventory.AddToInventory(new Item(1001, 10, 1));
            inventory.AddToInventory(new Item(2001, 1, 3));
            inventory.AddToInventory(new Item(2001, 2, 1));
            inventory.AddToInventory(new Item(2001, 1, 13));
            inventory.AddToInventory(new Item(1001, 10, 1));
            inventory.ClearSlot(1);
            inventory.AddToInventory(new Item(3001, 1, 2));

            Assert.Equal(new[] { (0, 2001, 8), (1, 3001, 2), (2, 2001, 1), (3, 2001, 13), (4, 1001, 1) }, Slots());
            Assert.Equal(2, inventory.InventorySlots[2].itemScript.itemItemLevel);
        }

        [Fact]
        public void ATwoHandedWeaponTakesBothHandsAndAnOffHandItemPutsItAway()
        {
            foreach (int id in new[] { 1001, 1003, 1002 }) inventory.AddToInventory(new Item(id, 10, 1));
            EngineLoop.Step();
            // An empty equipment slot counts as item 0.
            int Equipped(EquipmentSlot slot) => equipment.currentEquipment[(int)slot]?.itemID ?? 0;

            // Each EquipServerRpc names an item by ID, level and count and takes it out of the
            // inventory. After the first two, only the third item is left, in slot 2.
            equipment.EquipServerRpc(1001, 10, 1);
            equipment.EquipServerRpc(1003, 10, 1);
            Assert.Equal((1001, 1003), (Equipped(EquipmentSlot.Mainhand), Equipped(EquipmentSlot.Offhand)));
            Assert.Equal((5f, 4f), (stats.critRating.Value, stats.healthIncrease.Value)); // 10 * 0.55 * 1.05 * 0.85, * 0.7
            Assert.Equal(new[] { (2, 1002, 1) }, Slots());

            // The two-handed item empties both hands: the main-hand and off-hand items go back to
            // slots 0 and 1, and its own 8 health replaces what they gave.
            equipment.EquipServerRpc(1002, 10, 1);
            Assert.Equal((1002, 0), (Equipped(EquipmentSlot.Mainhand), Equipped(EquipmentSlot.Offhand)));
            Assert.Equal((0f, 8f), (stats.critRating.Value, stats.healthIncrease.Value)); // 10 * 1.05 * 1.05 * 0.7
            Assert.Equal(new[] { (0, 1001, 1), (1, 1003, 1) }, Slots());

            // An off-hand item put on over the two-handed weapon sends the weapon back to slot 2
            // and leaves the main hand empty.
            equipment.EquipServerRpc(1003, 10, 1);
            Assert.Equal((0, 1003), (Equipped(EquipmentSlot.Mainhand), Equipped(EquipmentSlot.Offhand)));
            Assert.Equal(new[] { (0, 1001, 1), (2, 1002, 1) }, Slots());

            // Taking off the off-hand item returns it to the first free slot, 1, and leaves no
            // health bonus.
            equipment.UnequipServerRpc((int)EquipmentSlot.Offhand);
            Assert.Equal(0f, stats.healthIncrease.Value);
            Assert.Equal(new[] { (0, 1001, 1), (1, 1003, 1), (2, 1002, 1) }, Slots());
        }

        [Fact]
        public void AnOffHandItemGoesOnOnceTheTwoHandedWeaponIsTakenOff()
        {
            foreach (int id in new[] { 1002, 1003 }) inventory.AddToInventory(new Item(id, 10, 1));
            EngineLoop.Step();

            // With the two-handed item taken off first, the off-hand item equips, and only the
            // weapon is left in the bag.
            equipment.EquipServerRpc(1002, 10, 1);
            equipment.UnequipServerRpc((int)EquipmentSlot.Mainhand);
            equipment.EquipServerRpc(1003, 10, 1);

            Assert.Equal(1003, equipment.currentEquipment[(int)EquipmentSlot.Offhand].itemID);
            Assert.Equal(new[] { (0, 1002, 1) }, Slots());
        }

        [Fact]
        public void ATakenOffRelicIsNoLongerEquippedAndAnEmptySlotCopiesAndHasRoom()
        {
            inventory.AddToInventory(new Item(1008, 10, 1));
            EngineLoop.Step();

            equipment.EquipServerRpc(1008, 10, 1);
            Assert.True(equipment.RelicEquipped());
            equipment.UnequipServerRpc((int)EquipmentSlot.Relic);
            Assert.False(equipment.RelicEquipped());

            // Slot 1 was never filled: copying its item gives ID 0, and it has room for all 5
            // asked.
            InventorySlot empty = inventory.InventorySlots[1];
            Assert.Equal(0, new Item(empty.itemScript).itemID);
            Assert.True(empty.RoomLeftInStack(5, out int room));
            Assert.Equal(5, room);
        }

        [Fact]
        public void LoadingTheSavedEquipmentLeavesAnEqualItemInTheInventory()
        {
            inventory.AddToInventory(new Item(1001, 10, 1));
            EngineLoop.Step();

            // The saved equipment puts item 1001 in equipment slot 0 while the inventory already
            // holds it in slot 0; afterwards both remain.
            equipment.LoadEquipment(new EquipmentData(new List<EquipmentItem> { new EquipmentItem(0, new ItemData(1001, 10, 1)) }));

            Assert.Equal(1001, equipment.currentEquipment[0].itemID);
            Assert.Equal(new[] { (0, 1001, 1) }, Slots());
        }

        [Fact]
        public void BuyingTakesThePriceAcrossGoldSilverAndCopperOrIsRefused()
        {
            // A buy row put together by hand; the step runs once its children are attached, before
            // SetItemInfo.
            var row = Add<ItemPrefabBuy>("BuyRow");
            row.icon = Add<Image>("Icon", row.transform);
            row.ItemName = Add<Text>("Name", row.transform);
            row.itemAmount = Add<Text>("Amount", row.transform);
            (row.itemGold, row.itemSilver, row.itemCopper) = Price(row.transform);
            EngineLoop.Step();
            var offer = new TraderBuy.BuyOptionData { item = Resources.Load<InventoryItemData>("Items/HealthPotion"), stackSize = 5, itemLevel = 1, silverPrice = 2, copperPrice = 50 };
            // The price is 0 gold, 2 silver and 50 copper for 5 potions.
            row.SetItemInfo(new Item(offer.item, 1, 5), 0, 2, 50, offer);
            (int, int, int) Money() => (player.GetGold(), player.GetSilver(), player.GetCopper());

            // 2 gold and 10 copper with no silver pay 250 copper across coins: 20010 - 250 =
            // 19760, which the expected (1, 97, 60) reads with 100 copper to a silver and 100
            // silver to a gold.
            player.SetGold(2);
            player.SetCopper(10);
            row.BuyItem();
            Assert.Equal((1, 97, 60), Money());
            Assert.Equal(new[] { (0, 2001, 5) }, Slots());

            // 2 silver and 49 copper is one copper short, so money and bag stay as they were.
            player.SetGold(0);
            player.SetSilver(2);
            player.SetCopper(49);
            row.BuyItem();
            Assert.Equal((0, 2, 49), Money());
            Assert.Equal(new[] { (0, 2001, 5) }, Slots());
        }

        [Fact]
        public void TheSellListHasARowPerSlotPricedByItsAmount()
        {
            // The sell menu adds its rows under itself from the row prefab built here.
            var sell = Add<Trader>("SellMenu");
            sell.contentPanel = sell.transform;
            sell.itemPrefab = EngineLoop.Prefab(() =>
            {
                var row = new GameObject("SellRow").AddComponent<ItemPrefabTraderScript>();
                row.itemIcon = Add<Image>("Icon", row.transform);
                row.itemName = Add<Text>("Name", row.transform);
                row.ItemAmount = Add<Text>("Amount", row.transform);
                (row.itemGold, row.itemSilver, row.itemCopper) = Price(row.transform);
                return row.gameObject;
            });
            inventory.AddToInventory(new Item(1001, 10, 1));
            inventory.AddToInventory(new Item(1001, 10, 1));
            inventory.AddToInventory(new Item(3001, 1, 4));

            // Update is called directly and builds one row per filled slot, in slot order.
            sell.Update();

            var rows = sell.GetComponentsInChildren<ItemPrefabTraderScript>();
            // Prices are multiplied per coin without carrying: the four pelts at 1 silver 50
            // copper show 4 silver and 200 copper, and each level-10 item shows 20 silver.
            Assert.Equal(new[] { "20", "20", "4" }, rows.Select(r => r.itemSilver.text));
            Assert.Equal("200", rows[2].itemCopper.text);
        }

        [Fact]
        public void TradingTakesTheAskedAmountOfTheAskedItemOrIsRefused()
        {
            // The row offers 5 potions for 3 of item 3001, and the inventory has 4 of those.
            var row = Add<ItemPrefabTrade>("TradeRow");
            row.itemToTradeAmount = Add<Text>("AskedAmount", row.transform);
            row.canBuy = Add<Text>("Missing", row.transform).gameObject;
            (row.ItemData, row.itemToTrade) = (new Item(2001, 1, 5), new Item(3001, 1, 3));
            inventory.AddToInventory(new Item(3001, 1, 4));
            EngineLoop.Step();

            // The first trade leaves 1 of item 3001 in slot 0 and puts the potions in slot 1. The
            // second asks for 3 again and is refused.
            row.BuyItem();
            row.BuyItem();

            Assert.Equal(new[] { (0, 3001, 1), (1, 2001, 5) }, Slots());
        }
    }
}
