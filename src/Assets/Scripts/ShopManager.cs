/*
 * Runs the shop screen. LoadShop fills the three slots and Open stores the player. ItemInfo
 * selects a slot and Purchase buys from it. Close writes the slots back to the player's current
 * room and gives back control.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameTypes;
using UnityEngine.Serialization;

public class ShopManager : MonoBehaviour {
    [Header("Items")]
    public List<Item> items = new List<Item>();
    public List<Image> itemButtons = new List<Image>();
    PlayerController player;

    [Header("UI Elements")]
    public GameObject shopScreen;
    public GameObject infoSection;
    public Text selectedItem;
    public GameObject buyButton;
    Item[] forSale;

    public void LoadShop(Room shop) {
        forSale = new Item[3];
        // On a first visit the room gets copies of catalogue items picked by shopItems, so its
        // stock counts are kept apart from the catalogue list.
        if (shop.itemInfo == null) {
            shop.itemInfo = new Item[3];
            for (int i = 0; i < itemButtons.Count; i++) {
                shop.itemInfo[i] = new Item(items[shop.shopItems[i]]);
                forSale[i] = shop.itemInfo[i];
                itemButtons[i].sprite = forSale[i].preview;
            }
        }
        else {
            for (int i = 0; i < itemButtons.Count; i++) {
                forSale[i] = shop.itemInfo[i];
                itemButtons[i].sprite = forSale[i].preview;
            }
        }
    }

    public void Open(PlayerController pc) {
        player = pc;
        infoSection.SetActive(false);
        shopScreen.SetActive(true);
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    /// <summary>
    /// Set by ItemInfo; Purchase acts on this slot, so ItemInfo must run first.
    /// </summary>
    int currentID;
    public void ItemInfo(int id) {
        currentID = id;
        string msg = forSale[id].description;
        buyButton.SetActive(true);
        // A slot with zero purchases left shows a sold-out message and hides the buy button.
        if (forSale[id].purchases == 0)
        {
            msg = "Sorry pal, we're all out.";
            buyButton.SetActive(false);
        }
        selectedItem.text = string.Format("{0}\t\t\tCOST: {1}\n{2}",
            forSale[id].name, forSale[id].cost, msg);
        infoSection.SetActive(true);
    }

    public void Purchase() {
        if (player.credits < forSale[currentID].cost)
        {
            selectedItem.text = "Insufficient funds, buddy.";
            buyButton.SetActive(false);
        }
        else if (forSale[currentID].purchases <= 0)
        {
            forSale[currentID].purchases = 0;
        }
        else {
            // The cost is paid and shown, then the stock drops. When the last one is sold, the
            // panel refreshes to sold-out before the item's use event fires.
            player.credits -= forSale[currentID].cost;
            player.gm.UpdateCredits(player.credits);
            forSale[currentID].purchases--;
            if (forSale[currentID].purchases == 0) ItemInfo(currentID);
            forSale[currentID].use.Invoke();
        }
    }

    public void Close(RoomManager rm) {
        infoSection.SetActive(false);
        shopScreen.SetActive(false);

        // Keeps the remaining stock in the room so a later visit loads it through LoadShop's saved
        // branch.
        rm.currentMap.GetRoom(rm.playerPosition.x, rm.playerPosition.y).itemInfo = forSale;

        player.canMove = true;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
}
