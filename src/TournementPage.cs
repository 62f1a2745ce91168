/*
 * Shows the details of the tournament chosen in the list menu and lets the player join its queue
 * or go back. Start reads the static tournement entry, so that entry must be set, with its model
 * and logo loaded, before this menu starts. Both buttons stop lobby listening before changing menu
 * state, and Join Queue passes the entry's name to MenuStateController.JoinQueue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using uLobby;

public class TournementPage : MenuBase
{
    /// <summary>
    /// Set by TournamentListMenu when a listed tournament is clicked.
    /// </summary>
    public static TournementEntry tournement;

    // Use this for initialization
    void Start()
    {
        Lobby.AddListener(this);
        MenuPanel panel = new MenuPanel(tournement.model.name, new Rect(20, nativeHeight / 2, nativeWidth - 40, 0), buttonHeight, 7);
        menuItems.Add(panel);

        float[] spacer = { buttonWidth, buttonWidth };
        menuItems.Add(new MenuTexture(tournement.logo, new Rect(100, 200, 300, 300)));

        menuItems.Add(new MenuLable(tournement.model.name, new Rect(450, 200, 1300, 50)));
        menuItems.Add(new MenuLable("Starts: " + tournement.model.starts + " - Ends: " + tournement.model.ends, new Rect(450, 250, 1300, 100)));
        menuItems.Add(new MenuLable(tournement.model.description, new Rect(450, 350, 1300, 1000)));

        menuItems.Add(new MenuButton(new GUIContent("Cancel"), CancelButton, new Rect(50, nativeHeight - buttonHeight - 50, buttonWidth, buttonHeight), true, "Button"));
        menuItems.Add(new MenuButton(new GUIContent("Join Queue"), JoinQueue, new Rect(nativeWidth-buttonWidth-50, nativeHeight - buttonHeight - 50, buttonWidth, buttonHeight), true, "Button"));
    }

    // Update is called once per frame
    void Update()
    {
    }

    void CancelButton()
    {
        Lobby.RemoveListener(this);
        gameObject.GetComponent<MenuStateController>().ChangeStateBack();
    }
    
    void JoinQueue()
    {
        Lobby.RemoveListener(this);
        gameObject.GetComponent<MenuStateController>().JoinQueue(tournement.name);
    }
}
