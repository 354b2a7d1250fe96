/*
 * Sells playable characters and cash packs, keeping each player's ownership in PlayerPrefs under
 * the key Name + "_Status" with the values "Unpurchased", "Purchased" or "Selected". Start wires
 * the cash-pack buttons, rebuilds the player store from saved statuses, finds the UIController
 * used for alerts and then makes sure the first player is owned. A purchase goes through either
 * in-game cash, checked and charged via EventHandlers, or AdsManager, whose OnItemPurchased event
 * reports back to PurchaseCallBack. A successful purchase rewrites statuses through SelectPlayer,
 * and each path then redraws with UpdatePlayerStore, which rebuilds buttons and toggles from the
 * saved strings alone.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System;

public class Shopping : MonoBehaviour

{

    /// <summary>
    /// Found in Start and used by BuyFromCash and PurchaseCallBack for alert popups, so those paths
    /// need it set before a button is clicked.
    /// </summary>
    UIController controller;
    /// <summary>
    /// Flipped by SwitchToggleShop.
    /// </summary>
    [HideInInspector] public bool isShop = false;
    [Space(10), Header("		Players")]

    public ToggleGroup PlayerToggleGroup;
    public PlayerItem[] Players;
    [Header("		Cash Packs"), Space(10)]
    public CashItem[] CashPacks;
    /// <summary>
    /// Name of the item from the latest BuyFromInapp call; PurchaseCallBack reads it because the
    /// purchase result carries only the sku.
    /// </summary>
    string inappPlayerName;
    /// <summary>
    /// PlayerPrefs key holding the array index of the selected player.
    /// </summary>
    const string currentPlayerString = "CurrentPlayer";
    
    
    /// <summary>
    /// Order matters: UpdatePlayerStore loads isPurchased from saved statuses before DefaultPlayer
    /// reads it, so player 0 is claimed only when it is not already owned. On a first run player 0
    /// has no key, is saved as "Unpurchased", and then DefaultPlayer marks it bought and selects
    /// it.
    /// </summary>
    private void Start()
    {
        UpdateCashPackUI();
        UpdatePlayerStore();
        controller = FindObjectOfType<UIController>();
        DefaultPlayer(0);

    }


    public void SwitchToggleShop()
    {
        isShop = !isShop;
    }



    /// <summary>
    /// On success the item is saved as "Purchased" and at once promoted to "Selected" by
    /// SelectPlayer before the store is redrawn; a failure only logs and leaves every status as it
    /// was.
    /// </summary>
    public void PurchaseCallBack(bool isPurchased, string sku)
    {
        string playerName = inappPlayerName;
        // Hears only the purchase it asked for.
        AdsManager.Instance.OnItemPurchased -= PurchaseCallBack;
        if (isPurchased)
        {
            print("Sku :"+sku + "Player name :"+ inappPlayerName);
            PlayerPrefs.SetString(playerName + "_Status", "Purchased");
            SelectPlayer(playerName);
          string Message = "You have purchased " + playerName +" successfully";
            controller.setAlert("Congrats!", Message, "OK", "ok");
            UpdatePlayerStore();
        }
        else
        {
            print("fail");
            
        }

    }


    //buy player
    public void BuyFromInapp(string product_id,string itemName)
    {
        print("Item Product id : " + product_id);
        print("Item NAme : " + itemName);
        inappPlayerName = itemName;
        // Only a product id present in Players starts a purchase; an id matching no entry does
        // nothing, and an id shared by several players subscribes the callback and requests the
        // product once per match.
        for (int i = 0; i < Players.Length; i++)
        {
            if (product_id == Players[i].ProductID)
            {
                if (AdsManager.Instance)
                {
                    AdsManager.Instance.OnItemPurchased += PurchaseCallBack;
                    AdsManager.Instance.PurchaseProduct(product_id);
                }
            }
            
        }
        
    }

    /// <summary>
    /// Gives the player at playerIndex to the user and selects it when it is not already marked
    /// owned; isPurchased must already reflect the saved status, which UpdatePlayerStore sets.
    /// </summary>
    void DefaultPlayer(int playerIndex)
    {
        if (!Players[playerIndex].isPurchased)
        {
            PlayerPrefs.SetString(Players[playerIndex].Name + "_Status", "Purchased");
            SelectPlayer(Players[playerIndex].Name);
            UpdatePlayerStore();
        }
    
    }

    /// <summary>
    /// Cash equal to the price is enough. With a price of 550 and 800 cash, updateCash receives
    /// -550, and the negated value is also what gets logged. The store is redrawn whether or not
    /// the purchase succeeded.
    /// </summary>
    public void BuyFromCash(int Value,string itemName)
    {
    
        if (EventHandlers.getTotalCash() >= Value)
        {
            Value = Value *-1;
            EventHandlers.updateCash(Value);
            PlayerPrefs.SetString(itemName + "_Status", "Purchased");
            print("Item Price : " + Value);
            print("Item NAme : " + itemName);
            SelectPlayer(itemName);
            string Message = "You have purchased "+ itemName + " successfully";
            controller.setAlert("Congrats!", Message, "OK", "ok");
        
        }
        else
        {
            controller.setAlert("NO Cash", "Ran out of cash", "OK", "ok");
        }

        UpdatePlayerStore();
    }


    //#####Update Player Store
    void UpdatePlayerStore()
    {
        // For each player, fills its texts, registers its toggle with the group, then configures
        // it from its saved status; a status other than the three known strings leaves the player
        // untouched apart from the log line.
        for (int i = 0; i < Players.Length; i++)
        {
            Players[i].UpdateUI();
            PlayerToggleGroup.RegisterToggle(Players[i].Selected);
            // A player with no saved status is saved as "Unpurchased" and set up the same way as
            // the "Unpurchased" branch below.
            if (!PlayerPrefs.HasKey(Players[i].Name + "_Status"))
            {
                PlayerPrefs.SetString(Players[i].Name + "_Status", "Unpurchased");
                Players[i].isPurchased = false;

                // Copied into locals so each lambda keeps this player's price and name; a lambda
                // capturing i would read it after the loop ends, when it equals Players.Length.
                int cashValue = Players[i].CashValue;
                string itemName = Players[i].Name;

               
                    Players[i].CashBtn.onClick.RemoveAllListeners();
                    Players[i].CashBtn.onClick.AddListener(() =>
                    {
                        BuyFromCash(cashValue, itemName);
                    });

               
                string inappid = Players[i].ProductID;
                Players[i].BuyBtn.onClick.RemoveAllListeners();
                    Players[i].BuyBtn.onClick.AddListener(() =>
                    {
                        BuyFromInapp(inappid, itemName);
                    });
                
                
                // Local items can only be bought with cash; others offer both the in-app button
                // and the cash button.
                if (Players[i].isLocalItem)
                {
                    Players[i].BuyBtn.gameObject.SetActive(false);
                    Players[i].CashBtn.gameObject.SetActive(true);
                }

                else
                {
                    Players[i].BuyBtn.gameObject.SetActive(true);
                    Players[i].CashBtn.gameObject.SetActive(true);
                }
                if (Players[i].Selected)
                {
                    Players[i].Selected.gameObject.SetActive(false);
                }
                

                // Unowned toggles lose their listeners and become non-interactable, since
                // isPurchased was just set to false.
                Players[i].Selected.onValueChanged.RemoveAllListeners();
                Players[i].Selected.interactable = Players[i].isPurchased;
            }

            else if (PlayerPrefs.GetString(Players[i].Name + "_Status") == "Selected")
            {
                // The selected player hides both buy buttons and becomes the only toggle in the
                // group that is on.
                Players[i].isPurchased = true;
                Players[i].BuyBtn.gameObject.SetActive(false);
                Players[i].CashBtn.gameObject.SetActive(false);
                Players[i].Selected.interactable = Players[i].isPurchased;

                Players[i].Selected.onValueChanged.RemoveAllListeners();
                Players[i].Selected.onValueChanged.AddListener(SelectPlayer);
                PlayerToggleGroup.SetAllTogglesOff();
                // Toggle.isOn raises onValueChanged when the value changes, and the listener is
                // already attached, so SelectPlayer(bool) can run here as well.
                Players[i].Selected.isOn = true;
                if (Players[i].Selected)
                {
                    Players[i].Selected.gameObject.SetActive(true);
                }
                // SelectPlayer rewrites every player's saved status, so players later in the array
                // are configured from those rewritten values.
                SelectPlayer(Players[i].Name);
            }
            else if (PlayerPrefs.GetString(Players[i].Name + "_Status") == "Purchased")
            {
                // Owned but not selected: buttons hidden, toggle enabled and wired to
                // SelectPlayer(bool) so switching it on selects this player.
                Players[i].isPurchased = true;
                Players[i].BuyBtn.gameObject.SetActive(false);
                Players[i].CashBtn.gameObject.SetActive(false);

                Players[i].Selected.onValueChanged.RemoveAllListeners();
                Players[i].Selected.onValueChanged.AddListener(SelectPlayer);
                Players[i].Selected.interactable = Players[i].isPurchased;
                if (Players[i].Selected)
                {
                    Players[i].Selected.gameObject.SetActive(true);
                }
                Players[i].playerText.text = "Change Player";
            }

            else if (PlayerPrefs.GetString(Players[i].Name + "_Status") == "Unpurchased")
            {
                Players[i].isPurchased = false;
                int cashValue = Players[i].CashValue;
                string itemName = Players[i].Name;

                
                    Players[i].CashBtn.onClick.RemoveAllListeners();
                    Players[i].CashBtn.onClick.AddListener(() =>
                    {
                        BuyFromCash(cashValue, itemName);
                    });

               
                string inappid = Players[i].ProductID;
                Players[i].BuyBtn.onClick.RemoveAllListeners();
                    Players[i].BuyBtn.onClick.AddListener(() =>
                    {
                        BuyFromInapp(inappid,itemName);
                    });
                
                if (Players[i].isLocalItem)
                {
                    Players[i].BuyBtn.gameObject.SetActive(false);
                    Players[i].CashBtn.gameObject.SetActive(true);
                }

                else
                {
                    Players[i].BuyBtn.gameObject.SetActive(true);
                    Players[i].CashBtn.gameObject.SetActive(true);
                }
                if (Players[i].Selected)
                {
                    Players[i].Selected.gameObject.SetActive(false);
                }
                

                Players[i].Selected.onValueChanged.RemoveAllListeners();
                Players[i].Selected.interactable = Players[i].isPurchased;
            }
            print("Player : "+Players[i].Name + " Status: "+ PlayerPrefs.GetString(Players[i].Name + "_Status"));

        }
    }

    /// <summary>
    /// Toggle callback. When a toggle switches on, this selects every player whose toggle is on; a
    /// toggle switching off selects nobody.
    /// </summary>
    void SelectPlayer(bool value)
    {
        for (int i = 0; i < Players.Length; i++)
        {
            if (value && Players[i].Selected.isOn)
            {
                SelectPlayer(Players[i].Name);
            }
        }
    }
    /// <summary>
    /// Marks pname "Selected" and all other owned players "Purchased". Unowned players stay
    /// "Unpurchased". A player is owned when isPurchased is set or its saved status is "Purchased",
    /// as for players the store has not loaded yet. If pname matches no player, none is left
    /// "Selected".
    /// </summary>
    void SelectPlayer(string pname)
    {
        for (int i = 0; i < Players.Length; i++)
        {
            if (Players[i].Name == pname)
            {
                PlayerPrefs.SetString(Players[i].Name + "_Status", "Selected");
                EventHandlers.updatePlayer(Players[i].Name);
                Players[i].playerText.text = "Current Player";
                PlayerPrefs.SetInt(currentPlayerString, i);
                print("Current Player :" + i);

            }
            else if (Players[i].isPurchased || PlayerPrefs.GetString(Players[i].Name + "_Status") == "Purchased")
            {
                PlayerPrefs.SetString(Players[i].Name + "_Status", "Purchased");
                Players[i].playerText.text = "Change Player";
            }
            else
            {
                PlayerPrefs.SetString(Players[i].Name + "_Status", "Unpurchased");
            }
        }
    }

    /// <summary>
    /// Inspector-editable data and UI references for one player; Name is the PlayerPrefs key
    /// prefix, so two players with the same Name share one saved status.
    /// </summary>
    [System.Serializable]
    public class PlayerItem
    {
        public string Name = "Player Name";
        [TextArea(3, 10)]
        public string Description = "Please add description";
        public Text NameTxt;
        public Text DescriptionTxt;
        public string ProductID = "player_one";
        public Text CashValueTxt;
        public Text BuyValueTxt;
        public int CashValue = 550;
        public bool isLocalItem;
        public Button CashBtn, BuyBtn;
        public Toggle Selected;
        public Text playerText;
        public bool isPurchased;

        /// <summary>
        /// Local items hide BuyBtn and leave CashBtn as it is; other items show both buttons.
        /// </summary>
        public void UpdateUI()
        {
            NameTxt.text = Name;
            DescriptionTxt.text = Description;
            CashValueTxt.text = CashValue.ToString();
            if (isLocalItem)
            {
                BuyBtn.gameObject.SetActive(false);
            }

            else
            {
                BuyBtn.gameObject.SetActive(true);
                CashBtn.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Sets the displayed in-app price text.
        /// </summary>
        public void setPriceForItem(string priceValue)
        {
            BuyValueTxt.text = priceValue;  
        }

        public string getItemID()
        {
            return ProductID;
        }



    }

    /// <summary>
    /// Inspector data for one cash pack; UpdateCashPackUI wires its BuyBtn to BuyFromInapp with
    /// ProductID and Name.
    /// </summary>
    [System.Serializable]
    public class CashItem
    {
        public string Name = "Cash Pack Name";
        [TextArea(3, 10)]
        public string Description = "Please add description";
        public Text NameTxt;
        public Text DescriptionTxt;
        public Text ValueTxt;
        public int CashValue = 550;
        public Button BuyBtn;

        public string ProductID="cp_1";

        public void UpdateUI()
        {
            NameTxt.text = Name;
            DescriptionTxt.text = Description;
            // The price label is a fixed string, independent of CashValue.
            ValueTxt.text = "$0.99";
        }

        public string getProductID()
        {
            return ProductID;
        }
    }

    /// <summary>
    /// Runs once from Start; each lambda captures its own inappID and itemName for the same
    /// loop-variable reason as in UpdatePlayerStore.
    /// </summary>
    void UpdateCashPackUI()
    {
        for (int i = 0; i < CashPacks.Length; i++)
        {
            CashPacks[i].UpdateUI();

            CashPacks[i].BuyBtn.onClick.RemoveAllListeners();
            string inappID = CashPacks[i].getProductID();
            string itemName = CashPacks[i].Name;
            CashPacks[i].BuyBtn.onClick.AddListener(() =>
            {
                   BuyFromInapp(inappID,itemName);
            });
        }
    }
    /// <summary>
    /// Flipped by SwitchToggle.
    /// </summary>
    [HideInInspector] public bool isReady = true;
    [HideInInspector] public string TextInfo = string.Empty;

    public void SwitchToggle()
    {
        isReady = !isReady;
    }
}
