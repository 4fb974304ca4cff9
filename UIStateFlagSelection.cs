using UnityEngine;

/// <summary>
/// The flags of the flag atlas to choose from; the chosen one is highlighted and becomes the
/// career's flag, saved on the way back to the profile.
/// </summary>
public class UIStateFlagSelection : IUIStateBehaviour
{
    public PRButton BackButton;
    public FlagPage Page;
    public UIAtlas FlagAtlas;

    private FlagDelegate m_selected;
    private bool m_filled;

    public override void Init()
    {
        BackButton.ButtonClicked += Back;
        Page.Selected += FlagSelected;
    }

    private void FlagSelected(FlagDelegate flag)
    {
        if (m_selected != null)
            m_selected.Highlight(false);
        m_selected = flag;
        flag.Highlight(true);
        GameController.Career.Flag = flag.GetFlag();
    }

    public override void Activate()
    {
        gameObject.SetActive(true);
        if (!m_filled)
        {
            Page.SetData(FlagAtlas.spriteList.ConvertAll(sprite => sprite.name));
            // Each flag is named after its code, so a touch can tell them apart.
            foreach (Transform flag in Page.FlagGrid.transform)
                flag.name = "Flag_" + flag.GetComponent<FlagDelegate>().GetFlag();
            Page.FlagGrid.Reposition();
            m_filled = true;
        }
    }

    public override void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public override void Back()
    {
        GameController.Career.Save();
        GameController.UI.ChangeState(UIController.State.PlayerProfile);
    }

    public override void ConnectionStateChanged(bool isOnline)
    {
        if (!isOnline)
            GameController.UI.ChangeState(UIController.State.OfflineWelcome);
    }
}
