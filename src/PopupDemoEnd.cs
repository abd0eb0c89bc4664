/*
 * Runs an end-of-demo purchase popup. Start highlights the buy button for pad input and registers
 * purchase result callbacks with InAppManager. Each frame, cancel or the right button closes the
 * popup, the down button buys, and the left stick scrolls. Closing queues the MAIN menu and loads
 * the "Menus" scene. A successful purchase re-queries product info and then loads the saved game.
 */
using UnityEngine;
using Galnovo;
using AC;

public class PopupDemoEnd : MonoBehaviour {

    public UIButton buyButton;
    public UIScrollView scroll;
    public UILabel buyDescLabel;

    /// <summary>
    /// Product id sent by DoBuyGame. It is static and empty by default, so it must be assigned
    /// before buying.
    /// </summary>
    public static string InAppToBuy = string.Empty;

    void Start()
    {
        PlayerCursor _playerCursor = GameObject.FindWithTag(Tags.gameEngine).GetComponent<PlayerCursor>();

        if (StateHandler.PadInput)
        {
            buyButton.state = UIButtonColor.State.Hover;
            _playerCursor.cursorEnabled = false;
        }

        // Assigning, rather than adding, replaces any earlier handlers, so only the most recently
        // started popup receives purchase results.
        Singleton<InAppManager>.Instance.OnPurchaseSucceed = new AInAppService.PurchaseDelegate(PurchaseOk);
        Singleton<InAppManager>.Instance.OnPurchaseFailed = new AInAppService.PurchaseDelegate(PurchaseFailed);
        Singleton<InAppManager>.Instance.OnPurchaseCancelled = new AInAppService.PurchaseDelegate(PurchaseCancelled);
    }

	void Update () {

        if (Input.GetButtonDown("Cancel") || InputMatching.GetButtonDown(InputMatching.InputKey.ButtonRight))
            OnCloseButton();

        if (InputMatching.GetButtonDown(InputMatching.InputKey.ButtonDown))
            BuyGame();

        // A dead zone of 0.2 in both directions. The scroll step is 0.02 times the axis value, so
        // an axis of 0.5 scrolls by 0.01.
        if (InputMatching.GetAxis(InputMatching.InputKey.AxisLeftHorizontal) > 0.2f ||
            InputMatching.GetAxis(InputMatching.InputKey.AxisLeftHorizontal) < -0.2f)
            scroll.Scroll(0.02f * InputMatching.GetAxis(InputMatching.InputKey.AxisLeftHorizontal));
	}

    public void OnCloseButton()
    {
        // Only records MAIN as the next menu; Menus.Update applies it once the menus scene is
        // running.
        MenuMode.Menus.SwitchTo(MenuMode.MENU.MAIN);
        LoadingManager.LoadLevel("Menus", GameModeForLevel.Instance.GetGameModeForScene("Menus"), "LoadingScreen");
    }

    public void BuyGame()
    {
        DoBuyGame();
    }

    public static void DoBuyGame()
    {
        Singleton<InAppManager>.Instance.PurchaseProduct(InAppToBuy, null);
    }

    private void PurchaseOk(string id)
    {
        QueryInventory();
        Singleton<SaveManager>.Instance.LoadGame();
    }

    private void PurchaseFailed(string id)
    {
        Debug.Log("Failed to buy " + id);
    }

    private void PurchaseCancelled(string id)
    {
        Debug.Log("Purchase " + id + " was cancelled");
    }

    public void QueryInventory()
    {
        Debug.Log("QueryInventory()");
        // Loads every InAppElement under the "InApp" resources and passes their product ids, in
        // load order, to CollectStoreInfo.
        Object[] _allElements = LoadFreezeChecker.ResourcesLoadAll("InApp", typeof(InAppElement));
        string[] _productId = new string[_allElements.Length];

        for (int i = 0; i < _allElements.Length; i++)
        {
            InAppElement _element = (InAppElement)_allElements[i];
            _productId[i] = _element.ProductId;
            Debug.Log(_productId[i]);
        }

        Singleton<InAppManager>.Instance.CollectStoreInfo(_productId);
    }
}
