// The items as the editor's player prefab and game scene held them: in the player's canvas the item on the cursor, the
// inventory (key I), the character window with its paper doll and stat sheet (key C), the trader's buy-and-sell window
// and the trade window; in the game scene a buy-and-sell trader and a trade trader with their offers.
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

static class Items
{
    public static void Windows(Transform root, Transform canvas)
    {
        var mouse = Ui.Add<MouseItemData>("MouseItem", canvas);
        mouse.ItemSprite = mouse.gameObject.AddComponent<Image>();
        mouse.ItemCount = Ui.Text("Count", mouse.transform);

        // The inventory's script stays active (the quick bar finds it); its window shows a slot per inventory slot.
        var display = Ui.Add<InventoryDisplay>("Inventory", canvas);
        display.mouseInventoryItem = mouse;
        Transform bag = Window("InventoryWindow", display.transform, KeyCode.I);
        var slots = new InventorySlot_UI[24]; // the InventoryHolder's inventorySize
        for (int i = 0; i < slots.Length; i++)
        {
            var slot = slots[i] = Ui.Add<InventorySlot_UI>("Slot" + (i + 1), bag);
            slot.itemRarety = Ui.Image("Rarety", slot.transform);
            slot.itemSprite = Ui.Image("Icon", slot.transform);
            GameScene.Set(slot, "itemCount", Ui.Text("Count", slot.transform));
        }
        GameScene.Set(display, "slots", slots);

        // The character window: a paper-doll slot per equipment slot (right-click unequips) and the stat sheet.
        Transform character = Window("CharacterWindow", Ui.Make("Character", canvas).transform, KeyCode.C);
        EquiptmentSlot_UI Slot(EquipmentSlot s)
        {
            Button button = Ui.Button(s.ToString(), character, s.ToString());
            var slot = button.gameObject.AddComponent<EquiptmentSlot_UI>();
            slot.slotIndex = (int)s;
            slot.button = button;
            slot.emptySlotText = button.GetComponentInChildren<Text>(true);
            slot.iconImage = Ui.Image("Icon", button.transform);
            slot.noItemInSlot = new Sprite { name = "EmptySlot" };
            slot.ItemInSlot = new Sprite { name = "FilledSlot" };
            return slot;
        }
        var equipment = root.GetComponent<EquipmentManager>();
        equipment.mainhandSlotUI = Slot(EquipmentSlot.Mainhand);
        equipment.offhandShieldSlotUI = Slot(EquipmentSlot.Offhand);
        equipment.headSlotUI = Slot(EquipmentSlot.Head);
        equipment.chestSlotUI = Slot(EquipmentSlot.Chest);
        equipment.legsSlotUI = Slot(EquipmentSlot.Legs);
        equipment.bootsSlotUI = Slot(EquipmentSlot.Boots);
        equipment.relicSlotUI = Slot(EquipmentSlot.Relic);
        var stats = Ui.Add<Stats>("Stats", character);
        stats.characterName = Ui.Text("Name", stats.transform);
        stats.health = Ui.Text("Health", stats.transform);
        stats.OutgoingDamage = Ui.Text("OutgoingDamage", stats.transform);
        stats.IncomingDamage = Ui.Text("IncomingDamage", stats.transform);
        stats.CritChance = Ui.Text("CritChance", stats.transform);
        stats.CritMultiplier = Ui.Text("CritMultiplier", stats.transform);
        stats.IncomingHealing = Ui.Text("IncomingHealing", stats.transform);

        // The buy-and-sell window a SellBuy trader opens: the sell tab lists the inventory (right-click sells), the buy
        // tab the trader's offers (right-click buys), with the player's money.
        var trader = Ui.Add<SellBuyScript>("TraderWindow", canvas);
        trader.Trader = Ui.Inactive(trader.gameObject);
        trader.SellButton = Ui.Button("SellButton", trader.transform, "Sell", trader.OnSellButtonClicked);
        trader.BuyButton = Ui.Button("BuyButton", trader.transform, "Buy", trader.OnBuyButtonClicked);
        Ui.Button("CloseButton", trader.transform, "Close", trader.Close);
        var sell = Ui.Add<Trader>("SellMenu", trader.transform);
        trader.SellMenu = sell.gameObject;
        sell.contentPanel = sell.transform;
        sell.itemPrefab = EngineLoop.Prefab(() =>
        {
            var row = Ui.Add<ItemPrefabTraderScript>("SellRow", null);
            row.itemIcon = Ui.Image("Icon", row.transform);
            row.itemName = Ui.Text("Name", row.transform);
            row.ItemAmount = Ui.Text("Amount", row.transform);
            (row.itemGold, row.itemSilver, row.itemCopper) = Price(row.transform);
            return row.gameObject;
        });
        trader.BuyMenu = Ui.Inactive(Ui.Add<BuyOption>("BuyMenu", trader.transform).gameObject);
        var money = Ui.Add<CurrentCurrencyValues>("Money", trader.transform);
        (money.goldValue, money.silverValue, money.copperValue) = Price(money.transform);

        // The trade window a trade trader opens: a row per offer, with how many of the asked item the player has.
        Ui.Inactive(Ui.Add<TradeOption>("TradeWindow", canvas).gameObject);
    }

    static (Text, Text, Text) Price(Transform parent) =>
        (Ui.Text("Gold", parent), Ui.Text("Silver", parent), Ui.Text("Copper", parent));

    // A window under holder, hidden until its key shows it.
    static Transform Window(string name, Transform holder, KeyCode key)
    {
        var toggle = holder.gameObject.AddComponent<HideShowPanel>();
        toggle.panel = Ui.Inactive(Ui.Make(name, holder));
        toggle.defaultSecondary = key;
        return toggle.panel.transform;
    }

    // The scene's traders: a merchant who buys and sells, and a barterer who trades items for items.
    public static void Traders()
    {
        var merchant = Npc("Merchant", NPCType.SellBuy, new Vector3(3, 0, 2)).AddComponent<TraderBuy>();
        merchant.prefabTemplate = EngineLoop.Prefab(() =>
        {
            var row = Ui.Add<ItemPrefabBuy>("BuyRow", null);
            row.icon = Ui.Image("Icon", row.transform);
            row.ItemName = Ui.Text("Name", row.transform);
            row.itemAmount = Ui.Text("Amount", row.transform);
            (row.itemGold, row.itemSilver, row.itemCopper) = Price(row.transform);
            return row.gameObject;
        });
        merchant.buyOptions = new List<TraderBuy.BuyOptionData>
        {
            new TraderBuy.BuyOptionData { item = Data("HealthPotion"), stackSize = 5, itemLevel = 1, silverPrice = 2, copperPrice = 50 },
            new TraderBuy.BuyOptionData { item = Data("IronSword"), stackSize = 1, itemLevel = 10, silverPrice = 30 },
        };

        var barterer = Npc("Barterer", NPCType.Trader, new Vector3(-3, 0, 2)).AddComponent<TraderTrade>();
        barterer.prefabTemplate = EngineLoop.Prefab(() =>
        {
            var row = Ui.Add<ItemPrefabTrade>("TradeRow", null);
            row.icon = Ui.Image("Icon", row.transform);
            row.itemTradeRarety = Ui.Image("Rarety", row.transform);
            row.ItemName = Ui.Text("Name", row.transform);
            row.itemAmount = Ui.Text("Amount", row.transform);
            row.itemToTradeIcon = Ui.Image("AskedIcon", row.transform);
            row.itemToTradeRarety = Ui.Image("AskedRarety", row.transform);
            row.itemToTradeAmount = Ui.Text("AskedAmount", row.transform);
            row.canBuy = Ui.Text("Missing", row.transform, "Not enough").gameObject;
            return row.gameObject;
        });
        barterer.tradeOptions = new List<TraderTrade.TradeOptionData>
        {
            new TraderTrade.TradeOptionData { tradeItem = new Item(Data("Chainmail"), 10, 1), itemToTrade = new Item(Data("WolfPelt"), 1, 1) },
        };
    }

    static InventoryItemData Data(string name) => Resources.Load<InventoryItemData>("Items/" + name);

    // A networked NPC of the scene: its body to select and its name.
    static GameObject Npc(string name, NPCType type, Vector3 position)
    {
        var go = new GameObject(name);
        go.AddComponent<NetworkObject>();
        var npc = go.AddComponent<NPC>();
        npc.npcType = type;
        npc.npcName = name;
        var body = go.AddComponent<BoxCollider>();
        body.center = new Vector3(0, 1, 0);
        body.size = new Vector3(1, 2, 1);
        go.transform.position = position;
        Ambience.NamePlate(go);
        return go;
    }
}
