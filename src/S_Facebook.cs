/*
 * Wraps the Facebook SDK for login, logout and sharing, and raises events when it initialises,
 * logs in or logs out. The first instance persists across scene loads and any other copy destroys
 * its GameObject; each Awake then initialises the SDK if needed, or else logs an app activation.
 * Login reports success through its callback before raising OnFacebookLoggedIn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class S_Facebook : MonoBehaviour
{
    public delegate void FacebookInitialized();
    public event FacebookInitialized OnFacebookInitialized;
    
    public delegate void FacebookLoggedIn();
    public event FacebookLoggedIn OnFacebookLoggedIn;
    
    public delegate void FacebookLoggedOut();
    public event FacebookLoggedOut OnFacebookLoggedOut;

    public static S_Facebook Instance { get; private set; }
    private void Awake() {
        if (Instance == null) {
            Instance = this;
            DontDestroyOnLoad(gameObject);

        } else if (Instance != this) {
            Destroy(gameObject);
        }
        
        if (!FB.IsInitialized)
        {
            Debug.Log("Initializing Facebook");
            // The first callback runs when initialisation ends and fires OnFacebookInitialized
            // only on success; the second pauses the game by setting timeScale to 0 while the SDK
            // reports it hidden, and restores 1 when shown again.
            FB.Init(() =>
            {
                if (FB.IsInitialized)
                {
                    Debug.Log("Initialize Facebook SUCCESS");
                    FB.ActivateApp();

                    if(OnFacebookInitialized != null)
                        OnFacebookInitialized();
                }
                else
                {
                    Debug.LogError("Facebook failed to initialize!");
                }
            },
            isGameShown =>
            {
                if (!isGameShown)
                {
                    Time.timeScale = 0;
                }
                else
                {
                    Time.timeScale = 1;
                }
            });
        }
        else
        {
            FB.ActivateApp();
        }
    }

    public void LoginFacebook(Action<bool> loginResult)
    {
        var perms = new List<string>(){"public_profile", "email"};
        FB.LogInWithReadPermissions(perms, result =>
        {
            // Success is judged by FB.IsLoggedIn after the request rather than by the result
            // object, so any request that leaves no login reports false.
            if(FB.IsLoggedIn)
            {
                AccessToken aToken = AccessToken.CurrentAccessToken;
                Debug.Log("Current User Token : " + aToken.UserId + "\nPermissons :\n");
                
                foreach(string perm in aToken.Permissions)
                {
                    Debug.Log(perm);
                }

                loginResult(true);
                
                if(OnFacebookLoggedIn != null)
                    OnFacebookLoggedIn();
            }
            else
            {
                Debug.LogError("User cancelled login!");
                loginResult(false);
            }
        });
    }
    
    public void LogoutFacebook()
    {
        // OnFacebookLoggedOut is raised right after the call, without checking the login state.
        FB.LogOut();
        
        if(OnFacebookLoggedOut != null)
            OnFacebookLoggedOut();
    }

    public void ShareThroughTimeline(Action<bool> shareResult = null)
    {
        FB.ShareLink(
            new System.Uri("https://play.google.com/store/apps/details?id=com.calsaza.CatRescueMatchStory"),
            string.Empty,
            "Come & Play the Game!",
            null,
            result =>
            {
                // The callback reports true whatever the share result contains, and is skipped
                // when none was passed.
                shareResult?.Invoke(true);
            });
    }
    
    public void ShareThroughNotification()
    {
        FB.AppRequest(
            "Hey! Come and join me in Cat Rescue: Match Story!",
            null,
            null,
            null,
            null,
            string.Empty,
            "Cat Rescue: Match Story",
            null);
    }
}
