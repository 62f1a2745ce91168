/*
 * Builds the login screen: a titled panel holding email and password fields and a status line,
 * with Login and Register buttons beneath it and settings and quit icons in the top-right corner.
 * The email field is prefilled from the "Email" player preference. Login can be pressed or
 * triggered by Return through MenuBase. It logs out any current account, switches to the loading
 * state and hands that state the typed credentials. SetStatus lets other code show a red error and
 * clear the password, whether or not Start has run yet.
 */
using UnityEngine;

public class LoginMenuState : MenuBase
{
    private MenuTextField email;
    private MenuPasswordField password;
    private MenuLable loginLabel;
    private string savedEmail = string.Empty;

    /// <summary>
    /// Kept so that a status set before Start runs still becomes the label's initial text.
    /// </summary>
    private string statusMessage = string.Empty;

    public LoginMenuState()
    {
    }

    private void Start()
    {
		savedEmail = PlayerPrefs.GetString("Email", string.Empty);

        // Reserves three rows of buttonHeight plus 20 padding, centred on half the canvas height.
        // The three layout calls below fill exactly that height.
        MenuPanel mainPanel = new MenuPanel("Login", new Rect(20, nativeHeight / 2.0f, buttonWidth * 2.0f + 40, 0), buttonHeight, 3);
        menuItems.Add(mainPanel);

        float[] widths = { 2.0f * buttonWidth / 3, 4.0f * buttonWidth / 3 };
        Rect[] rects = mainPanel.GetNextLayoutRects(widths, buttonHeight);

        menuItems.Add(new MenuLable("Email", rects[0]));
        email = new MenuTextField(savedEmail, rects[1]);
        menuItems.Add(email);

        rects = mainPanel.GetNextLayoutRects(widths, buttonHeight);
        menuItems.Add(new MenuLable("Password", rects[0]));
        password = new MenuPasswordField(string.Empty, rects[1]);
        menuItems.Add(password);

        rects = mainPanel.GetNextLayoutRects(new [] {2.0f * buttonWidth}, buttonHeight);
        loginLabel = new MenuLable(statusMessage, rects[0]);
        menuItems.Add(loginLabel);

        // Placed 20 units below the panel's yMax. That value is only final after all three layout
        // rows have been taken, so these buttons must be added after the rows.
        menuItems.Add(new MenuButton(new GUIContent("Login"), LoginButton, new Rect(20, mainPanel.rectangle.yMax + 20, buttonWidth, buttonHeight)));
        menuItems.Add(new MenuButton(new GUIContent("Register"), RegisterButton, new Rect(20 + buttonWidth, mainPanel.rectangle.yMax + 20, buttonWidth, buttonHeight)));
        menuItems.Add(new MenuButton(new GUIContent(""), OptionsButton, new Rect(nativeWidth - buttonHeight * 2 - 40, 20, 84, 78), true, "SettingButton"));
        menuItems.Add(new MenuButton(new GUIContent(""), QuitButton, new Rect(nativeWidth - buttonHeight - 20, 20, 84, 78), true, "QuitButton"));

        // Makes the Return key act as the Login button.
        SetDefaultAction(LoginButton);
    }

    void LoginButton()
    {
        if (uLobby.AccountManager.isLoggedIn)
            uLobby.AccountManager.LogOut();

        // The typed email and password are copied onto LoadingMenuState after the state change has
        // been requested.
        gameObject.GetComponent<MenuStateController>().ChangeState(MenuStateController.MenuState.LoadingMenu);
        gameObject.GetComponent<LoadingMenuState>().email = email.text;
        gameObject.GetComponent<LoadingMenuState>().password = password.text;
    }

    void RegisterButton()
    {
        gameObject.GetComponent<MenuStateController>().ChangeState(MenuStateController.MenuState.RegisterScreen);
    }

    void OptionsButton()
    {
        gameObject.GetComponent<MenuStateController>().ChangeState(MenuStateController.MenuState.Settings);
    }

    void QuitButton()
    {
        Application.Quit();
    }

    public void SetStatus(string statusText)
    {
        // Uses Unity rich-text colour tags, so the message is shown in red.
        statusMessage = "<color=#ff0000ff>" + statusText + "</color>";

        if (loginLabel != null)
            loginLabel.text = "<color=#ff0000ff>" + statusText + "</color>";

        // The null checks cover calls made before Start has created the label and fields.
        if (password != null)
            password.text = string.Empty;

    }
}
