/*
 * Keeps a stack of page ids whose last entry is the current page, and turns pushes and pops into
 * Show calls on UIManager panels. ChangePage moves a page to the top, so an id appears at most
 * once. BackPage pops one page or unwinds to a given one. Only popped pages are hidden through
 * HidePage, while showing a page also hides the panels it covers, such as the lobby.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamePage : MonoBehaviour
{
    private static GamePage _Instance;
    public static GamePage Instance { get { return _Instance; } }
    void Awake() { _Instance = this; }

    List<GamePageID> GamePages = new List<GamePageID>();

    public GamePageID CurPage
    {
        get
        {
            if(GamePages.Count == 0)
                return GamePageID.None;

            return GamePages[GamePages.Count - 1];
        }
    }
       
    public void Clear()
    {
        BackPage(GamePageID.None);
    }

    public void ChangePage(GamePageID page)
    {
        if (CurPage == page)
            return;

        // Removing first keeps ids unique: with [Lobby, Vehicles, Achieve], ChangePage(Vehicles)
        // gives [Lobby, Achieve, Vehicles].
        GamePages.Remove(page);
        GamePages.Add(page);
        ShowPage(page);
    }

    public bool HavBackPage()
    {
        return GamePages.Count > 1;
    }

    public void BackPage()
    {
        // The bottom page is never popped, so with one entry this only shows it again.
        if(GamePages.Count > 1)
        {
            HidePage(CurPage);
            GamePages.Remove(CurPage);
        }
        
        ShowPage(CurPage);
    }

    public void BackPage(GamePageID page)
    {
        // Pops until page is on top. If page is not in the stack, as with None from Clear, the
        // stack empties and ShowPage gets None, which matches no case.
        while(GamePages.Count > 0 && page != CurPage)
        {
            HidePage(CurPage);
            GamePages.Remove(CurPage);
        }

        ShowPage(CurPage);
    }

    private void HidePage(GamePageID page)
    {
        switch(page)
        {
            case GamePageID.Title: UIManager.Instance.Title.Show(false); break;

            case GamePageID.Vehicles: UIManager.Instance.Vehicles.Show(false); break;
            case GamePageID.Achieve: UIManager.Instance.Achieve.Show(false); break;
            case GamePageID.Setting: UIManager.Instance.Setting.Show(false); break;
        }
    }

    private void ShowPage(GamePageID page)
    {
        switch(page)
        {
            case GamePageID.Title: UIManager.Instance.Title.Show(true); break;

            case GamePageID.Lobby: 
                UIManager.Instance.Stage.Show(false);
                UIManager.Instance.StageEnd.Show(false);
                UIManager.Instance.Lobby.Show(true);
                break;
            case GamePageID.Vehicles:
                UIManager.Instance.Lobby.Show(false);
                UIManager.Instance.Vehicles.Show(true);
                break;
            case GamePageID.Achieve:
                UIManager.Instance.Lobby.Show(false);
                UIManager.Instance.Achieve.Show(true);
                break;
            case GamePageID.Setting:
                UIManager.Instance.Setting.Show(true);
                break;

            case GamePageID.Stage:
                UIManager.Instance.Lobby.Show(false);
                UIManager.Instance.Stage.Show(true);
                break;
        }
    }
}
