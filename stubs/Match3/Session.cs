// Stand-in for the match-3 engine's session and field: starting a level, its end (win/lose) and the views it switches.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SessionAssistant : MonoBehaviourAssistant<SessionAssistant>
{
    public CPanel homeView;
    public CPanel preLevelView;
    public CPanel levelView;
    public Text moveCounter;
    public Transform singleBoosterSpawnPoint;
    public BoosterButton currentMBooster;
    public List<BoosterButton> currentMBoosters = new List<BoosterButton>();
    // A level is in play from StartSession until it is won, lost or quit: only then has the board a result.
    bool inPlay;

    // The engine opens on the home view.
    void Start()
    {
        C_HomeState.ChangeHomeState(C_HomeState.HomeState.Home);
    }

    public void ShowView(CPanel _view)
    {
        homeView.SetVisible(false);
        preLevelView.SetVisible(false);
        levelView.SetVisible(false);
        _view.SetVisible(true);
    }

    // Plays _design, or the selected level when null. The stand-in has no test mode (_test).
    public void StartSession(LevelDesign _design, bool _test)
    {
        if (_design != null)
        {
            LevelDesign.selected = _design;
            SessionInfo.current = new SessionInfo(_design);
        }
        SessionInfo session = SessionInfo.current;
        ShowView(levelView);
        inPlay = true;
        moveCounter.text = session.moves.ToString();
        ColoredBackground.SetTargetColor(session.design.color, 0.5f);
        C_HomeState.ChangeHomeState(C_HomeState.HomeState.Standby);
        if (session.mBooster is ISingleUseBooster) BoosterAssistant.main.Run(session.mBooster);
    }

    // The level is won with _movesLeft moves left.
    public void Win(int _movesLeft)
    {
        if (!inPlay) { Debug.Log("No level in play."); return; }
        inPlay = false;
        SessionInfo session = SessionInfo.current;
        session.Complete(_movesLeft);
        CurrentUser.main.SetScore(session.level, session.GetScore());
        UserUtils.WriteProfileOnDevice(CurrentUser.main);
        if (CatRescue.Instance.catRescueMode)
        {
            CatRescueWinningPanel.Instance.SetMoveBonus(_movesLeft);
            CatRescueWinningPanel.Instance.ShowWinningPanel();
        }
        else
        {
            WinningPanel.Instance.SetMoveBonus(_movesLeft);
            LevelProgress.Instance.LevelIncrement();
            WinningPanel.Instance.ShowWinningPanel();
        }
    }

    // The level is lost: a life burns and the session ends.
    public void Lose()
    {
        if (!inPlay) { Debug.Log("No level in play."); return; }
        CurrentUser.main.lifeSystem.BurnLife();
        if (CatRescue.Instance.catRescueMode)
        {
            CatRescue.Instance.BurnLife();
            CatRescue.Instance.ShowLose();
        }
        UserUtils.WriteProfileOnDevice(CurrentUser.main);
        ItemCounter.RefreshAll();
        Quit();
        FieldAssistant.main.RemoveField();
    }

    public void Quit()
    {
        inPlay = false;
        ShowView(homeView);
        C_HomeState.ChangeHomeState(C_HomeState.HomeState.Home);
        CatRescue.Instance.CatRescueModeoff();
    }
}

// The field's objects (flying effects) are the children of the FieldAssistant object.
public class FieldAssistant : MonoBehaviourAssistant<FieldAssistant>
{
    public Transform sceneFolder
    {
        get { return transform; }
    }

    public void RemoveField()
    {
        transform.DestroyChilds();
        ColoredBackground.SetEmpty();
    }
}
