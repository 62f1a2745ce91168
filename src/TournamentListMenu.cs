/*
 * Lists the tournaments the lobby reports as active, shown as logo buttons in a scrolling window.
 * Start requests the names. SetActiveTournaments then creates a placeholder entry for each name
 * and asks for its details, and SetTournament fills in the model and starts a logo download. An
 * entry appears only once its model and logo are both present and the current time lies between
 * its start and end. Clicking it hands the entry to TournementPage through a static field and
 * switches menu state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using uLobby;

public class TournamentListMenu : MenuBase
{
    /// <summary>
    /// Keyed by tournament name; each entry fills in across several RPC replies and the logo
    /// download.
    /// </summary>
    Dictionary<string, TournementEntry> tournementList = new Dictionary<string, TournementEntry>();

    Vector2 tournementSelectionPos = Vector2.zero;
    
    float nextSearch;

    void Start()
    {
        Lobby.AddListener(this);
        Lobby.RPC("GetActiveTournaments", Lobby.lobby);
        menuItems.Add(new MenuButton(new GUIContent("Cancel"), CancelButton, new Rect(20, nativeHeight - buttonHeight - 20, buttonWidth, buttonHeight), true, "Button"));
    }

    [RPC]
    void SetActiveTournaments(string[] tournementNames)
    {
        Debug.Log("retrieved tournament list");

        for (int i = 0; i < tournementNames.Length; i++)
        {
            Debug.Log("tournament info requested [" + tournementNames[i] + "]");
            tournementList.Add(tournementNames[i], new TournementEntry(tournementNames[i],null,null));
            Lobby.RPC("GetTournament", Lobby.lobby, tournementNames[i]);
        }
    }

    [RPC]
    void SetTournament(string tournementName, WelteVia.TournamentModel tournementModel)
    {
        // Details can arrive for a name not yet listed, so a placeholder is added first instead of
        // failing on lookup.
        if (!tournementList.ContainsKey(tournementName))
        {
            tournementList.Add(tournementName, new TournementEntry(tournementName,null, null));
        }
        tournementList[tournementName].name = tournementName;
        tournementList[tournementName].model = tournementModel;
        StartCoroutine(GetLogo(tournementName));
    }

    IEnumerator GetLogo(string tournementName)
    {
        Debug.Log("Downloading tournament logo:" + tournementList[tournementName].model.logoPath);        
        WWW www = new WWW(tournementList[tournementName].model.logoPath);
        // Yielding the WWW resumes after the download completes, and its texture then becomes the
        // entry's logo.
        yield return www;
        tournementList[tournementName].logo = www.texture;
        www.Dispose();
    }

    void OnGUI()
    {
        // Base menu items are drawn first, so the list window draws over them.
        base.OnGUI();
        DrawTournamentList();
    }

    void DrawTournamentList()
    {
        GUILayout.BeginArea(new Rect(100.0f, 100.0f, 1620.0f, 580), GUI.skin.window);
        
        GUILayout.BeginHorizontal(GUILayout.ExpandWidth(true));
        GUILayout.Label("Active Tournaments:");
        GUILayout.EndHorizontal();

        // The empty message depends only on the entry count, so tournaments that are listed but
        // not loaded or out of their date range leave the scroll view blank.
        if (tournementList.Count > 0)
        {
            tournementSelectionPos = GUILayout.BeginScrollView(tournementSelectionPos, GUILayout.ExpandHeight(true));

            foreach (TournementEntry i in tournementList.Values)
            {
                if (i.model!=null && i.logo != null && DateTime.Now > i.model.starts && DateTime.Now < i.model.ends)
                {
                    if (GUILayout.Button(i.logo, GUI.skin.customStyles[3]))
                    {
                        gameObject.GetComponent<MenuStateController>().ChangeState(MenuStateController.MenuState.TournementPage);
                        // TournementPage.Start reads this static field, so it is set in the same
                        // click as the state change.
                        TournementPage.tournement = i;
                        Lobby.RemoveListener(this);
                    }
                }
            }
            GUILayout.EndScrollView();
        }
        else
        {
            GUILayout.Label("No tournements are currently available");
        }
        GUILayout.EndArea();
    }

    void CancelButton()
    {
        Lobby.RemoveListener(this);
        gameObject.GetComponent<MenuStateController>().ChangeStateBack();
    }

    void QuitButton()
    {
        Application.Quit();
    }
}
