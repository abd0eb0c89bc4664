/*
 * Shows an examined inventory item. LoadItem only stores the item; UpdateDesc fills the name and a
 * colour-tagged description and shows the modify button only when the item has a modify action
 * list. OnModify runs that list when the game mode allows interaction, and with pad input the
 * right trigger's release calls it. Disabling the view clears the item.
 */
using UnityEngine;

using AC;


public class ItemViewUI : GameUI
{
    public UILabel LabelItemName;
    public UILabel LabelItemDescription;

    public Color colorOffComment;
    public Color colorDescription;

    public UIButton modifyButton;

    /// <summary>
    /// OnShow and OnModify dereference this, so they need an earlier LoadItem.
    /// </summary>
    private InvItem mCurrentItem;

    public GameObject zoomModeInterface;
    public GameObject normalModeInterface;
    public Transform anchor3D;


    public ItemViewUI()
	{
           
	}

    public InvItem currentItem
    {
        get
        {
            return mCurrentItem;
        }
        set
        {
            mCurrentItem = value;
        }
    }

    public void OnModify()
    {
        if (mCurrentItem.modifyActionList != null)
        {
            if (!ABC_InGame_GameMode.CanInteract())
            {
                return;
            }

            AC.AdvGame.RunActionListAsset(mCurrentItem.modifyActionList);
        }
    }

    public void LoadItem(InvItem item)
    {
        currentItem = item;
    }

   

    private void OnZoomTerminate()
    {
    }

    void Update()
    {
          if (StateHandler.PadInput)
            {
                if (InputMatching.GetButtonUp(InputMatching.InputKey.ButtonTriggerRU))
                {
                    OnModify();
                }
            }
       
    }

    public void UpdateDesc()
    {
        OnShow();
    }
    /// <summary>
    /// The off comment comes first, then the description, each prefixed with an NGUI colour tag and
    /// followed by a blank line; empty translations are skipped, and the label hides when both are
    /// empty.
    /// </summary>
    private void OnShow()
    {
        LabelItemName.text = LocalizationManager.GetTranslationByKey(mCurrentItem.label);
        
        string locOff = LocalizationManager.GetTranslationByKey(mCurrentItem.offCommentID);
        
        string locDesc = LocalizationManager.GetTranslationByKey(mCurrentItem.descriptionID);
        
        string fullDesc = string.Empty;

        if (!string.IsNullOrEmpty(locOff))
        {
            fullDesc = GetColorCode(colorOffComment);
            fullDesc += locOff + "\n\n";
        }

        if (!string.IsNullOrEmpty(locDesc))
        {
            fullDesc += GetColorCode(colorDescription);
            fullDesc += locDesc + "\n\n";
        }

        if (mCurrentItem.modifyActionList != null)
        {
            NGUITools.SetActive(modifyButton.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(modifyButton.gameObject, false);
        }

        LabelItemDescription.text = fullDesc;
        NGUITools.SetActive(LabelItemDescription.gameObject, !string.IsNullOrEmpty(fullDesc));
    }

    /// <summary>
    /// Truncates each channel, so Color(1, 0.5, 0) gives 255, 127, 0 and the tag [FF7F00]; alpha is
    /// ignored.
    /// </summary>
    private static string GetColorCode(Color c)
    {
        int r = (int)(c.r * 255);
        int g = (int)(c.g * 255);
        int b = (int)(c.b * 255);
        string code = "[" + r.ToString("X2") + g.ToString("X2") + b.ToString("X2") + "]";
        return code;
    }


  



    public void OnClose()
    {

        HUDManager.mainHUDScript.OnExamineClose();

        return;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        currentItem = null;
      
    }
}
