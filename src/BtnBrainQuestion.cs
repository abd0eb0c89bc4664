/*
 * Button for one entry in the brain question list. It keeps the localized name that
 * BrainQuestionUI compares by key to find buttons it has already created.
 */
using UnityEngine;

public class BtnBrainQuestion : BtnElement
{
    public UISprite   newQuestionSprite;
	public Color openedQuestion;
	public Color openedQuestionHover;
	public Color completeQuestion;
	public Color completeQuestionHover;
	public UILabel label;
	public UIButton button;
    public GameObject basicSprite;
    public GameObject validatedSprite;

    private Loc m_name;

    public Loc GetName()
    {
        return m_name;
    }

	public void Init( int iId, Loc sName, GameObject oMenuParent, GameObject oDragPanel, bool bComplete)
	{
		base.Init(iId, oMenuParent, oDragPanel);

        m_name = sName;

		if(label)
		{
            label.text = sName.txt;
		}

		UpdateState(iId, bComplete);
	}

	/// <summary>
	/// Re-applies the id and switches the colours and sprites between the opened look and the
	/// complete look.
	/// </summary>
	public void UpdateState(int index, bool bComplete)
	{
        SetName(index);
        button.hover = bComplete ? completeQuestionHover : openedQuestionHover;
        button.defaultColor = bComplete ? completeQuestion : openedQuestion;
        basicSprite.SetActive(!bComplete);
        validatedSprite.SetActive(bComplete);
	}
}
