/*
 * Builds the main menu: a logo, a column of match-mode buttons on the left, a hangar button lower
 * right, and profile, settings and quit icons across the top right. On entering this state it
 * first empties the NetworkPlayersManager player and GUID lists, when that manager exists. Active
 * buttons move to other menu states through MenuStateController or quit the application. Find
 * Match, Ranked Match and Drone Hanger are created with enabled set to false, so MenuButton draws
 * them in the disabled style and never calls their handlers.
 */
using UnityEngine;

public class MainMenuState : MenuBase
{
    public MainMenuState()
    {
    }

    private void Start()
    {
        if (NetworkPlayersManager.instance != null)
        {
            NetworkPlayersManager.instance.networkPlayers.Clear();
            NetworkPlayersManager.instance.playerGUIDs.Clear();
        }

        menuItems.Add(new MenuTexture(Resources.Load("GUI/logo_large") as Texture2D, new Rect(20, -80, buttonWidth, buttonWidth)));
        // The column steps by buttonHeight plus 20. With buttonHeight 96, the four buttons start
        // at nativeHeight/2 minus 116, plus 0, plus 116 and plus 232.
        menuItems.Add(new MenuButton(new GUIContent("Find Match"), FindMatchButton, new Rect(20, (nativeHeight / 2) - buttonHeight - 20, buttonWidth, buttonHeight), false));
        menuItems.Add(new MenuButton(new GUIContent("Ranked Match"), RankedMatchButton, new Rect(20, (nativeHeight / 2), buttonWidth, buttonHeight), false));
        menuItems.Add(new MenuButton(new GUIContent("Public Match"), PublicMatchButton, new Rect(20, (nativeHeight / 2) + buttonHeight + 20, buttonWidth, buttonHeight)));
        menuItems.Add(new MenuButton(new GUIContent("Tournaments"), TournamentButton, new Rect(20, (nativeHeight / 2) + (buttonHeight * 2) + 40, buttonWidth, buttonHeight)));
        menuItems.Add(new MenuButton(new GUIContent("Drone Hanger"), CustomizeDroneButton, new Rect(nativeWidth - nativeWidth / 2, nativeHeight / 1.25f, buttonWidth, buttonHeight), false));

        // The three icons sit 116 units apart. With nativeWidth 1920 and buttonHeight 96 they
        // start at x 1572, 1688 and 1804, and each is 84 by 78.
        menuItems.Add(new MenuButton(new GUIContent(""), ProfileButton, new Rect(nativeWidth - buttonHeight * 3 - 60, 20, 84, 78), true, "ProfileButton"));
        menuItems.Add(new MenuButton(new GUIContent(""), OptionsButton, new Rect(nativeWidth - buttonHeight * 2 - 40, 20, 84, 78), true, "SettingButton"));
        
        menuItems.Add(new MenuButton(new GUIContent(""), QuitButton, new Rect(nativeWidth - buttonHeight - 20, 20, 84, 78), true, "QuitButton"));

    }

    void FindMatchButton()
    {
        
    }

    void RankedMatchButton()
    {
        
    }

    void PublicMatchButton()
    {
        gameObject.GetComponent<MenuStateController>().ChangeState(MenuStateController.MenuState.PublicMatchMenu);
    }

    void TournamentButton()
    {
        gameObject.GetComponent<MenuStateController>().ChangeState(MenuStateController.MenuState.AvailableTournements);
    }

    void CustomizeDroneButton()
    {
    }

    void QuitButton()
    {
        Application.Quit();
    }

    void OptionsButton()
    {
        gameObject.GetComponent<MenuStateController>().ChangeState(MenuStateController.MenuState.Settings);
    }

    void ProfileButton()
    {
        gameObject.GetComponent<MenuStateController>().ChangeState(MenuStateController.MenuState.Profile);
    }

    void CommunityButton()
    {
        
    }
}
