/*
 * Connects the game to GameSparks and signals when remote configs can be loaded. Creating the
 * singleton assigns the availability and authentication handlers. When the service becomes
 * available, a player with no stored name is registered under a random name and password and then
 * logged in, a stored player is logged in, and an already authenticated one goes straight on. Each
 * success path ends in loadConfigs. updateConfig looks up a downloadable by short code and hands
 * its modification time and URL to a callback, and after authentication the account's user id is
 * copied into Saves.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;
using System;

public class SocialManager {

    /// <summary>
    /// Invoked after each successful login path; when it is null that step is skipped.
    /// </summary>
    public static canLoadConfigs loadConfigsDel;

    public SocialManager()
    {
        // The handlers are assigned, not added, and exist only once instance has been read for the
        // first time.
        GS.GameSparksAvailable = GameSparksAvailable;
        GS.GameSparksAuthenticated = GameSparksAuthenticated;
    }
    private static SocialManager _instance = null;
    public static SocialManager instance
    {
        get
        {
            if (_instance == null) _instance = new SocialManager();
            return _instance;
        }
    }
    public void StartUnit() { }
    public void PostScores(int score) { }

    void loadConfigs()
    {
        if (loadConfigsDel != null)
        {
            loadConfigsDel();
        }
    }
    public void setPlayerName(string newPlayerName){
        PlayerPrefs.SetString("PlayerName", newPlayerName);
    }
    public string getPlayerName()
    {
        return PlayerPrefs.GetString("PlayerName", string.Empty);
    }
    public void setPlayerPassword(string newPlayerPassword){
        PlayerPrefs.SetString("PlayerPassword", newPlayerPassword);
    }
    // A player registered before passwords were kept has none saved and was registered with "1".
    public string getPlayerPassword()
    {
        return PlayerPrefs.GetString("PlayerPassword", "1");
    }

    void GameSparksAvailable(bool f)
    {
        if (f)
        {
            UnityEngine.Debug.Log("=============================  GameSparksAvailable  =========================");
            if (getPlayerName().Length<1){
                // The name and password are kept only once registered, so a failed registration is tried again.
                string newPlayerName = "Player-" + Utils.getRandomStr(6);
                string newPlayerPassword = Utils.getRandomStr(16);
                new RegistrationRequest().SetDisplayName(newPlayerName).SetUserName(newPlayerName).SetPassword(newPlayerPassword).Send((response) => {
                    if (response.HasErrors)
                    {
                        Debug.Log("GameSparksLogin error " + response.Errors.JSON);
                    }
                    else
                    {
                        setPlayerName(newPlayerName);
                        setPlayerPassword(newPlayerPassword);
                        new AuthenticationRequest().SetUserName(getPlayerName()).SetPassword(getPlayerPassword()).Send((_response) => {
                            if (_response.HasErrors)
                            {
                                Debug.Log("GameSparksLogin error " + _response.Errors.JSON);
                            }
                            else
                            {
                                loadConfigs();
                            }
                        });
                    }    
                });
            }
            else if (!GS.Authenticated)
            {
                // A stored player is logged in again only when the session is not already
                // authenticated.
                new AuthenticationRequest().SetUserName(getPlayerName()).SetPassword(getPlayerPassword()).Send((_response) => {
                    if (_response.HasErrors)
                    {
                        Debug.Log("GameSparksLogin error " + _response.Errors.JSON);
                    }
                    else
                    {
                        loadConfigs();
                    }
                });
            }
            else {
                loadConfigs();
            }
        }
    }

    public void updateConfig(string configType, getLinkToConfigDelegate del)
    {
        new GetDownloadableRequest().SetShortCode(configType).Send((response) =>
        {
            if (!response.HasErrors)
            {
                // Called only on success; on error the callback is never invoked, so the caller
                // gets no reply.
                del(configType, (DateTime)response.LastModified, response.Url);
            }
        });
    }
    public delegate void getLinkToConfigDelegate(string configType, DateTime modifTime, string link);
    public bool isCanLoad
    {
        get{
            return GameSparks.Core.GS.Authenticated;
        }
    }

    void GameSparksAuthenticated(string s)
    {
        UnityEngine.Debug.Log("=============================  GameSparksAuthenticated " + s + " =========================");
        new AccountDetailsRequest().Send((responseUI) => {
            // The id is stored only when ScriptData is present, and stays in memory until
            // Saves.save() runs.
            if(responseUI.ScriptData != null)
            {
                Saves.instance.setGSPlayerId(responseUI.UserId);
            }
        });
    }
}
