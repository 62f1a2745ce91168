/*
 * Runs account registration. Start registers with the lobby, subscribes to registration events and
 * builds five labelled input rows with Cancel, Register and quit buttons. Update keeps the
 * username to letters only and capitalised. Register checks that the passwords match and the
 * emails match and that neither is empty, then asks the lobby to check the handle. The
 * HandleAvailable reply starts RegisterAccount only for code 0. Success or Cancel removes the
 * subscriptions and listener and returns to the previous menu state. A failure keeps them so the
 * user can try again.
 */
using UnityEngine;

public class RegisterMenu : MenuBase
{
    private MenuTextField handle;
    private MenuTextField email;
    private MenuTextField confirmEmail;
    private MenuPasswordField password;
    private MenuPasswordField confirmPassword;
    private string statusMessage = string.Empty;

    public RegisterMenu()
    {
    }

    private void Start()
    {
        // Paired with RemoveListener and the event removals in CancelButton and
        // OnAccountRegistered. Each exit from this screen has to undo all three.
        uLobby.Lobby.AddListener(this);

        uLobby.AccountManager.OnAccountRegistered += OnAccountRegistered;
        uLobby.AccountManager.OnRegisterFailed += OnRegisterFailed;

        MenuPanel mainPanel = new MenuPanel("Register", new Rect(20, nativeHeight / 2.0f, buttonWidth * 2.0f + 40, 0), buttonHeight, 5);
        menuItems.Add(mainPanel);

        float[] widths = { buttonWidth, buttonWidth };
        Rect[] rects = mainPanel.GetNextLayoutRects(widths, buttonHeight);

        menuItems.Add(new MenuLable("Username", rects[0]));
        // The fields start with placeholder words. Update turns "username" into "Username" on the
        // next frame.
        handle = new MenuTextField("username", rects[1]);
        menuItems.Add(handle);

        rects = mainPanel.GetNextLayoutRects(widths, buttonHeight);
        menuItems.Add(new MenuLable("Email", rects[0]));
        email = new MenuTextField("email", rects[1]);
        menuItems.Add(email);

        rects = mainPanel.GetNextLayoutRects(widths, buttonHeight);
        menuItems.Add(new MenuLable("Confirm Email", rects[0]));
        confirmEmail = new MenuTextField("email", rects[1]);
        menuItems.Add(confirmEmail);

        rects = mainPanel.GetNextLayoutRects(widths, buttonHeight);
        menuItems.Add(new MenuLable("Password", rects[0]));
        password = new MenuPasswordField("password", rects[1]);
        menuItems.Add(password);

        rects = mainPanel.GetNextLayoutRects(widths, buttonHeight);
        menuItems.Add(new MenuLable("Confirm Password", rects[0]));
        confirmPassword = new MenuPasswordField("password", rects[1]);
        menuItems.Add(confirmPassword);

        menuItems.Add(new MenuButton(new GUIContent("Cancel"), CancelButton, new Rect(20, mainPanel.rectangle.yMax + 20, buttonWidth, buttonHeight)));
        menuItems.Add(new MenuButton(new GUIContent("Register"), RegisterButton, new Rect(20 + buttonWidth, mainPanel.rectangle.yMax + 20, buttonWidth, buttonHeight)));
        menuItems.Add(new MenuButton(new GUIContent(""), QuitButton, new Rect(nativeWidth - buttonHeight - 20, 20, 84, 78), true, "QuitButton"));
    }

    private void Update()
    {
        // Strips at most one non-letter per frame and returns straight away. Once all characters
        // are letters, it capitalises the handle. Example: "ab1c" becomes "abc" on one frame and
        // "Abc" on the next. A one-character handle is left as typed.
        if (handle.text.Length > 1)
        {
            char[] chars = handle.text.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                bool isLetter = char.IsLetter(chars[i]);
                if (!isLetter)
             {
                    handle.text = handle.text.Remove(i, 1);
                    return;
                }
            }

            handle.text = handle.text.Substring(0, 1).ToUpper() + handle.text.Remove(0, 1).ToLower();
        }
    }

    void CancelButton()
    {
        uLobby.AccountManager.OnAccountRegistered -= OnAccountRegistered;
        uLobby.AccountManager.OnRegisterFailed -= OnRegisterFailed;

        uLobby.Lobby.RemoveListener(this);
        gameObject.GetComponent<MenuStateController>().ChangeStateBack();
    }

    void RegisterButton()
    {
        // The checks run in the order password, email, handle. The first failing check sets
        // statusMessage, and nothing is sent.
        if (password.text == confirmPassword.text && password.text != string.Empty)
        {
            if (email.text == confirmEmail.text && email.text != string.Empty)
            {
                if (handle.text != string.Empty)
                {
        // The answer comes back through the HandleAvailable RPC, not as a return value.
        uLobby.Lobby.RPC("CheckHandle", uLobby.Lobby.lobby, handle.text);
                }
                else
                {
                    this.statusMessage = "unacceptable handel";
                }
            }
            else
            {
                this.statusMessage = "unacceptable Email";
            }
        }
        else
        {
            this.statusMessage = "unacceptable password";
        }
    }

    void QuitButton()
    {
        Application.Quit();
    }

    [RPC]
    private void HandleAvailable(string returnedHandle, int available)
    {
        string availability = string.Empty;

        // These words are only for the log. Codes other than 0, 1 and 2 leave the string empty.
        switch (available)
        {
            case 0:
                availability = "Available";
                break;
                
            case 1:
                availability = "Duplicate";
                break;

            case 2:
                availability = "Invalid";
                break;
        }

        Debug.Log(returnedHandle + " " + availability);

        if (available == 0)
        {
            // Reads the fields as they are when the reply arrives, so any edits made while waiting
            // are what gets registered.
            uLobby.AccountManager.RegisterAccount(email.text, password.text, handle.text);
        }
        else
        {
            this.statusMessage = "unacceptable handel";
        }
    }

    void OnAccountRegistered(uLobby.Account account)
    {
        statusMessage = "New account " + account.name + " registered.";

        Debug.Log(statusMessage);

        // Unsubscribing here matches CancelButton, so these handlers stop running once this screen
        // is left.
        uLobby.AccountManager.OnAccountRegistered -= OnAccountRegistered;
        uLobby.AccountManager.OnRegisterFailed -= OnRegisterFailed;

        uLobby.Lobby.RemoveListener(this);
        gameObject.GetComponent<MenuStateController>().ChangeStateBack();
    }

    void OnRegisterFailed(string accountName, uLobby.AccountError error)
    {
        statusMessage = "Failed to register account " + accountName + " - ";
        Debug.Log(statusMessage);

        // statusMessage is logged twice: once with only the account name, and again with the
        // reason appended.
        switch (error)
        {
            case uLobby.AccountError.AlreadyRegistered:
                statusMessage += "name already registered";
                Debug.Log(statusMessage);

                break;

            default:
                statusMessage += "unknown error occurred";
                Debug.Log(statusMessage);
                break;
        }
    }
}
