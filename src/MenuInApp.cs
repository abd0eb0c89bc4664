/*
 * Runs the in-app store panel, used from the main menu or from in-game. When GameUI is absent,
 * dialogs go through MenuMode popups; when it is present, they go through the GameUI menu stack.
 * Selecting an item opens a price confirmation; a yes registers purchase and consume callbacks on
 * InAppManager and then buys, consumes or applies the product. Applying credits clues, logs an
 * analytics event and, in-game, spends a clue on an auto-solve. Store callbacks only record a
 * TransactionState, and Update later acts on it and closes the dialog. Restores run on resume and
 * after non-consumable purchases, and each purchased non-consumable is applied again.
 */
using UnityEngine;
using System.Collections.Generic;
using Galnovo;
using System.Linq;

public class MenuInApp : MonoBehaviour
{
	/// <summary>
	/// Purchase progress shared by the store callbacks and Update. Began means a request is in
	/// flight, Completed, Failed and Cancelled are end states, and Update turns any end state back
	/// into None.
	/// </summary>
	public enum TransactionState {
		None, 
		Began,
		Completed, 
		Failed,
		Cancelled
	}

	/// <summary>
	/// Item the current purchase is for; ApplyProduct, PurchaseOk and PurchaseFailed all read it,
	/// so it must be set before a store result arrives.
	/// </summary>
	UIInApp _selection;
	private UIButton m_episodesButton;
	private UIButton m_inAppButton;
	TransactionState m_eTransactionState = TransactionState.None;

	public UILabel m_NbHintLeft;

	public GameUI m_GameUI;
	public GameObject m_tabs;
	public bool episode = true;

	public List<UIInApp> m_inApp = new List<UIInApp> ();

	void OnEnable ()
    {
		// A null GameUI means the main-menu context, and OnSelectInApp, OnBuyConfirmation and
		// Update use this to choose between MenuMode popups and the GameUI stack.
		m_GameUI = GetComponent<GameUI> ();
		RefreshUnlockInApp ();
		if (m_episodesButton) {
			NGUITools.SetActive (m_episodesButton.gameObject, episode ? false : true);
		}
		
		if (m_inAppButton) {
            NGUITools.SetActive(m_inAppButton.gameObject, (Singleton<ABCGameConfigurator>.Instance.menuWhereToGo == 0) ? false : true);

        }

		// Clears any result left over from an earlier visit, so Update does not close a dialog on
		// reopening.
		m_eTransactionState = TransactionState.None;
		if (m_tabs) {
			m_tabs.SetActive (false);
		}
		UpdateRemainingClues ();
    }

	void UpdateRemainingClues()
	{
        if (m_NbHintLeft != null)
        {
            // Once the infinite-clue product reports PURCHASED, the label shows a fixed text
            // instead of the counter.
            if (AutoSolverUI.InfiniteClueStatus() == AInAppService.EProductStatus.PURCHASED)
            {
                m_NbHintLeft.text = "Inf.";
            }
            else
            {
                m_NbHintLeft.text = string.Empty + ABCOptions.Get().RemainingClues;
            }
        }
        
	}

	// Update is called once per frame
	void Update() {
		// Store callbacks only set the state and the dialog is closed here on the next frame.
		// Began is skipped so the dialog stays open while the store request is pending.
		if ((m_eTransactionState != TransactionState.None)
			&& (m_eTransactionState != TransactionState.Began)) {
			m_eTransactionState = TransactionState.None;

			if (m_GameUI == null) {
				MenuMode.Menus.ShowPopup (MenuMode.POPUP.YES_NO, false);
			} else {
				m_GameUI.Pop (true);
			}
		}

	}

	void OnDestroy()
	{
		// Undoes the subscriptions made in Start so that the shared InAppManager does not keep
		// calling into a destroyed menu.
		InAppManager.Instance.OnProductDataReceived -= OnProductDataReceived;
		InAppManager.Instance.OnRestoreSucceed -= RestoreOk;
	}

	UIInApp this[int index] {
		get {
			// An index outside the list, or a null list, gives null instead of throwing.
			return (m_inApp != null && index >= 0 && index < m_inApp.Count) ? m_inApp [index] : null;
		}
	}

	void CacheInApps () {
		List<string> inAppProductIDList = new List<string> ();
		foreach (UIInApp inAppUI in m_inApp) {
			// Locally known price, name and description are shown right away. The fresh store
			// values replace them later through OnProductDataReceived.
			if(EntryPoint.GetInAppData(inAppUI.m_inApp.ProductId) != null)
			{
				inAppUI.UpdateInfos(EntryPoint.GetInAppData(inAppUI.m_inApp.ProductId).Price,
									EntryPoint.GetInAppData(inAppUI.m_inApp.ProductId).Name,
									EntryPoint.GetInAppData(inAppUI.m_inApp.ProductId).Description);
			}

			inAppProductIDList.Add(inAppUI.m_inApp.ProductId);
		}
		// Every item's id is requested, whether or not local data existed, and the answer comes
		// back asynchronously.
		InAppManager.Instance.CollectStoreInfo (inAppProductIDList.ToArray ());
		RefreshUnlockInApp ();
	}

	public void RefreshUnlockInApp () {
	}

	public void Start () {
        // Subscribing before CacheInApps ensures that a product-data reply to its request is not
        // missed.
        InAppManager.Instance.OnProductDataReceived += OnProductDataReceived;
        InAppManager.Instance.OnRestoreSucceed += RestoreOk; 
        CacheInApps();
         UpdateRemainingClues();
	}


    void OnProductDataReceived(List<InAppProductData> datas)
    {
        Debug.Log("[InApp] MenuInApp : OnProductDataReceived");
        foreach (InAppProductData data in datas)
        {
			// Matches by product id. Products with no matching item are ignored.
			UIInApp inapp = m_inApp.FirstOrDefault(o=> o.inApp.ProductId == data.ProductID);

			if(inapp)
			{
				inapp.UpdateInfos(data.Price, data.Name, data.Description);
			}
        }
    }

	public void OnRestoreButton()
	{
		Restore();
	}

	public void Restore()
	{
		Debug.Log("[InApp] OnRestoreButton() ");
		InAppManager.Instance.RestoreProducts();
	}
	
    public void OnSelectInApp(Object obj)
    {
        // The argument is expected to be a GameObject that carries a UIInApp.
        _selection = (obj as GameObject).GetComponent<UIInApp>();

        if (m_GameUI == null)
        {
            PopupYesNo popup = MenuMode.Menus.ShowPopup<PopupYesNo>(MenuMode.POPUP.YES_NO, true);
            if (popup)
            {
                popup.style = PopupYesNo.STYLE.YES_NO;
                // The localized question gets the item's price as its format argument.
                popup.text = string.Format(LocalizationManager.GetTranslationByKey("menu_shop_pup_askpay"), _selection.GetPrice());
                popup.@delegate = OnBuyConfirmation;
				popup.DoubleRender (false);
            }
        }
        else
        {
            // In-game, the PROMPT menu is pushed first so that GetMenu can return its PopupYesNo.
            m_GameUI.PushUI(UIGameDesc.Menu.PROMPT, true);

            PopupYesNo popup = Singleton<UIManager>.Instance.GetMenu<PopupYesNo>(UIGameDesc.Menu.PROMPT.Val());

            popup.@delegate = OnBuyConfirmation;
            popup.text = string.Format(LocalizationManager.GetTranslationByKey("menu_shop_pup_askpay"), _selection.GetPrice());
			popup.DoubleRender (false);
        }
    }

    public void ResetClues()
    {
        ABCOptions.Get().RemainingClues = 0;
        UpdateRemainingClues();
    }


    void OnBuyConfirmation(PopupYesNo popup, PopupYesNo.BUTTON button)
    {
        if (button == PopupYesNo.BUTTON.YES)
        {
            // Began keeps Update from closing the flow until a store callback reports an end
            // state.
            m_eTransactionState = TransactionState.Began;
            BuyAndConsume();
            if (m_GameUI != null)
            {
                // In-game, the prompt is popped right away. In the main menu, the popup stays
                // until Update sees an end state.
                m_GameUI.Pop(true);
            }
        }
        else if (m_GameUI == null)
        {
            MenuMode.Menus.ShowPopup(MenuMode.POPUP.YES_NO, false);
        }
        else
        {
            m_GameUI.Pop(true);
        }
    }

    void PurchaseOk(string id)
    {
        Debug.Log("[InApp] Purchase of " + id + " ok.");
        // A consumable must be consumed before its clues are credited through ConsumeOk. A
        // non-consumable is applied through the restore path in RestoreOk.
        if (_selection.inApp.InAppType == InAppElement.TypeOfInApp.Consommable)
        {
			InAppManager.Instance.ConsumeProduct(id);
        }else
		{
			Restore();
		}
        // Completed is set here even while the consume or restore is still pending, so Update may
        // close the dialog before clues are credited.
        m_eTransactionState = TransactionState.Completed;
    }

    void PurchaseFailed(string error)
    {
        Debug.Log("[InApp] Failed to buy " + error);
        // An error containing this text is treated as a success for the selected product, which
        // then follows the PurchaseOk path.
        if (error.Contains("7:Item Already Owned"))
        {
            PurchaseOk(_selection.inApp.ProductId);
        }
        else
        {
            m_eTransactionState = TransactionState.Failed;
		  
        }
	}

    void PurchaseCancelled(string id)
    {
        Debug.Log("[InApp] Purchase " + id + " was cancelled");
        m_eTransactionState = TransactionState.Cancelled;
	}

    void RestoreOk()
    {
        Debug.Log("[InApp] RestoreOk() ");
        foreach (UIInApp inApp in m_inApp)
        {
            // Only non-consumables the store reports as PURCHASED are applied again.
            if (inApp && inApp.inApp.InAppType == InAppElement.TypeOfInApp.NonConsommable && InAppManager.Instance.GetPreviousBuyStatus(inApp.inApp.ProductId) == AInAppService.EProductStatus.PURCHASED)
            {
                // ApplyProduct reads _selection, so it is pointed at each restored item before the
                // call.
                _selection = inApp;
                ApplyProduct(inApp.inApp.ProductId);
            }
        }

		UpdateRemainingClues ();

		ABCOptions.Get().SavePrefs();
	}

	void ConsumeOk (string id) {
		Debug.Log ("[InApp] Consume " + id + " ok.");
        ApplyProduct(id);
    }

	void ApplyProduct(string id)
	{
		Debug.Log ("[InApp] ApplyProduct " + id + ".");
		// Only consumable elements of this type carry a clue count. For other products, no clues
		// are added.
		ABCConsommableInAppElement inAppElement = _selection.inApp as ABCConsommableInAppElement;
		if (inAppElement)
		{
            ABCOptions.Get().RemainingClues += inAppElement.CluesNumber;
			Debug.Log ("[InApp] Thank you for your purchase. You now have " + ABCOptions.Get().RemainingClues + " clues!");
		}

		string packID = id;
		// The three known pack ids become the labels "1", "2" and "3"; any other id is logged
		// unchanged.
		switch (id) 
		{
		case "abc_pack01":
			packID = "1";
			break;
		case "abc_pack02":
			packID = "2";
			break;
		case "abc_pack03":
			packID = "3";
			break;
		}

		EventHitBuilder hit = new EventHitBuilder ()
			.SetEventCategory ("Purchase")
				.SetEventAction ("Clues Pack")
				.SetEventLabel (packID);

		ABCEntryPoint.GoogleAnalytics.LogEvent (hit);

        UpdateRemainingClues();

		// In-game, the store is closed, one clue is spent and the level is auto-solved right away.
		if (m_GameUI != null) 
		{
			m_GameUI.Pop (true);
			AutoSolverUI.ConsumeClue ();
			(Singleton<GameManager>.Instance.GameMode as ABC_InGame_GameMode).AutoSolve ();
		}

		ABCOptions.Get().SavePrefs();
		m_eTransactionState = TransactionState.Completed;
    }
	
    void ConsumeFailed(string id)
    {
        Debug.Log("[InApp] Failed to consume " + id);
        m_eTransactionState = TransactionState.Failed;
	}

	public void BuyAndConsume()
    {
		Debug.Log ("[InApp] BuyAndConsume() " + _selection.inApp.ProductId);
        string id = _selection.inApp.ProductId;
        InAppManager.Instance.OnPurchaseSucceed = PurchaseOk;
        InAppManager.Instance.OnPurchaseFailed = PurchaseFailed;
        InAppManager.Instance.OnPurchaseCancelled = PurchaseCancelled;
        InAppManager.Instance.OnConsummeSucceed = ConsumeOk;
        InAppManager.Instance.OnConsummeFailed = ConsumeFailed;
        // A product already PURCHASED but not yet consumed is consumed now, and a purchased
        // non-consumable is applied without buying again.
        if (InAppManager.Instance.GetPreviousBuyStatus(id) == AInAppService.EProductStatus.PURCHASED)
        {
            if (_selection.inApp.InAppType == InAppElement.TypeOfInApp.Consommable)
            {
                    //At this point, a purchase has happened but products not consumed
                    InAppManager.Instance.ConsumeProduct(id);

            }else ApplyProduct (id);

        }
        else if (InAppManager.Instance.GetPreviousBuyStatus(id) == default(AInAppService.EProductStatus))
        {
            InAppManager.Instance.PurchaseProduct(id);
        }
        else
            Debug.Log ("Can't access the status of product " + id);

    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Runs when the app resumes, not when it pauses, so purchases made outside the app are
        // picked up.
        if (!pauseStatus)
        {
            Restore();
        }
    }
}
