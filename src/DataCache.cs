/*
 * Acts as the boot screen: it fetches a version string from the web, shows the lobby connection
 * status, and waits until the lobby connection is up and the fetched version equals the analytics
 * app version. Then it hands off to the menu. If the versions differ, it shows a button that opens
 * the download page and quits.
 */
using UnityEngine;
using WelteVia;

public class DataCache : MonoBehaviour {
	
	private string[] levels;

    public static string version = null;
	public static string ourVersion;

  public Texture2D baseTexture;
  public Texture2D fullTexture;
	
	public GUIStyle style;
	public GUIStyle connectionStyle;
	
	void Start () {
    StartCoroutine(LoadVersion());
	}
	
	/// <summary>
	/// Runs the hand-off only once. Destroy(this) removes this component after adding
	/// MenuStateController, loading the Menu level, queueing music and switching to the login
	/// screen.
	/// </summary>
	public void Update() {
		if (ServerLobbyConnect.instance.connectedToServerLobby && version != null && version == GoogleUniversalAnalytics.Instance.appVersion) {
			Debug.Log("All done?");
			this.gameObject.AddComponent<MenuStateController>();
			Application.LoadLevel("Menu");
			this.gameObject.GetComponent<MusicController>().QueueMusic();
			this.gameObject.GetComponent<MenuStateController>().ChangeState(MenuStateController.MenuState.LoginScreen);
			Destroy(this);
		}
	}

    public void OnGUI()
    {
			// This is integer arithmetic on the screen size. At 1920x1080, 48*1080/1920 gives 27,
			// so the label spans a height of 1053.
			float aHeight = 48 * Screen.height / Screen.width;
	    Rect rect = new Rect(0, 0, Screen.width, Screen.height-aHeight);

			GUI.Label(rect, (ServerLobbyConnect.instance.connectedToServerLobby)?"Connected to ServerLobby":"Connecting to ServerLobby ...",connectionStyle);

	    // The old-version button appears only after a successful fetch. If the fetch fails,
	    // version stays null, so neither the button nor the menu hand-off ever happens.
	    if (version != null && version != GoogleUniversalAnalytics.Instance.appVersion)
	    {	
	        int w = 600, h = 40;
	        if (GUI.Button(new Rect((Screen.width - w) / 2, (Screen.height - h) / 2, w, h), "You are using an OLD version click here to download the latest version."))
	        {
				Application.OpenURL("http://game.example/downloads");
				Application.Quit();
	        }
	    }
    }

    public System.Collections.IEnumerator LoadVersion()
    {
        WWW www = new WWW("http://game.example/data/version.txt");
        yield return www;
        if (www.error == null)
            version = www.text;
    }
}
