/*
 * Wraps the Facebook SDK for login, score board loading, score posting and achievement posting,
 * and reports results through static events. Each public request sets isRunning and an action
 * code. If the player is not logged in, the request starts a read-permission login and restores
 * the code, so SocialComplete can replay it (1 load, 2 post score, 5 achievement) once login
 * finishes. Graph results pass through HandleResult, and both failures and most completed requests
 * end in Cancel. Cancel clears isRunning, sets the logged-in flag from the outcome and may show a
 * localized alert. The player's id and name are kept in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Prime31;
using UnityEngine;

public class SocialLogic : ScriptableObject
{
    /// <summary>
    /// Last board parsed by LoadScoreHandleResult; PostScoreInternal reads it to skip posting a
    /// score lower than the player's stored one.
    /// </summary>
    List<SocialLogicHighscoreItem> latestScoreList = new List<SocialLogicHighscoreItem>();
    public delegate void ScoreListUpdate(List<SocialLogicHighscoreItem> list);
    /// <summary>
    /// Raised with the freshly parsed board after each successful load.
    /// </summary>
    public static event ScoreListUpdate scoreListUpdate;
    public delegate void FacebookPostUpdate(bool didSucceed);
    /// <summary>
    /// Raised with true when a score is posted or already beaten on the board, and with false when
    /// posting fails or the write permission is still missing after the publish login.
    /// </summary>
    public static event FacebookPostUpdate facebookPostUpdate;
    public delegate void FacebookLoginUpdate(bool didSucceed);
    /// <summary>
    /// Raised from SocialComplete with true and from Cancel with the outcome, so it also fires when
    /// score loads and posts finish or fail, not only on logins.
    /// </summary>
    public static event FacebookLoginUpdate facebookLogin;

    private static SocialLogic _instance = null;

    /// <summary>
    /// Kept separately from FB.IsLoggedIn; Cancel overwrites it with each request's outcome.
    /// </summary>
    bool isLoggedIn = false;
    string appId = "YOUR_FACEBOOK_APP_ID";

    string userFacebookId = string.Empty;
    string username = string.Empty;
    bool isInitialized = false;
    /// <summary>
    /// Set while a request or login is in flight; LoadScore, Login and PostAchievement return early
    /// while it is true, while PostScore does not check it.
    /// </summary>
    bool isRunning = false;
    /// <summary>
    /// Request to replay after login: 0 none, 1 load scores, 2 post score, 5 post achievement; read
    /// by SocialComplete.
    /// </summary>
    int action = 0;
    
    /// <summary>
    /// Needed for posting scores; requested only when posting, through the publish login in
    /// SocialPostScoreBegin.
    /// </summary>
    List<string> permissionsWrite = new List<string>() 
    {
        "publish_actions"
    };

    /// <summary>
    /// Requested by the plain login in SocialBegin.
    /// </summary>
    List<string> permissionsRead = new List<string>() 
    {
        "public_profile",
        "user_friends"
    };
    
    /// <summary>
    /// Arguments kept across a login so SocialComplete can replay PostScore or PostAchievement with
    /// them.
    /// </summary>
    int postScoreTmp = 0;
    int postAchievementTmp = 0;

    public static SocialLogic Instance
    {
        get
        {
            // Created lazily as a ScriptableObject, so the first access builds the shared instance
            // that later accesses return.
            if ( _instance == null )
            {
                _instance = ScriptableObject.CreateInstance<SocialLogic>();
            }
            return _instance;
        }
    }

    public void Initialize()
    {
        // isInitialized is set before FB.Init runs, so later calls do nothing even if
        // initialization fails.
        if ( !this.isInitialized )
        {
            isInitialized = true;
            if (!FB.IsInitialized) 
            {
                FB.Init(this.OnInitComplete, this.OnHideUnity);
            } 
            else 
            {
                // Already initialized, signal an app activation App Event
                FB.ActivateApp();
            }
        }
    }
    
    void OnInitComplete()
    {
        string miscLogStr = string.Format("OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'", FB.IsLoggedIn, FB.IsInitialized);        
        Debug.Log(miscLogStr);
        
        // A session that the SDK already holds counts as logged in here, and the board is loaded
        // right away.
        if ( FB.IsInitialized ) 
        {
            FB.ActivateApp();
            if ( FB.IsLoggedIn )
            {
                this.isLoggedIn = true;
                this.LoadScore();               
            }
        } 
        else 
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }       
    }

    public string facebookId
    {
        get
        {
            // The stored value wins; the field is only the fallback when nothing has been saved
            // yet.
            return PlayerPrefs.GetString( "SocialFacebookId", userFacebookId );
        }
    }
    
    public string facebookUsername
    {
        get
        {
            return PlayerPrefs.GetString( "SocialFacebookName", username );
        }
    }

    void OnHideUnity(bool isGameShown) 
    {
        Debug.Log("Is game shown: " + isGameShown );
    }

    public bool IsUserLoggedIn
    {
        get
        {   
            return isLoggedIn;
        }
    }

    public bool HasLoadedScore
    {
        get
        {
            // False both before any load and after a load that returned an empty board.
            return latestScoreList != null && latestScoreList.Count > 0;
        }
    }

    public void Login()
    {       Debug.Log("LOGIN " + isRunning);
        if ( this.isRunning )
        {
            return;
        }

        this.isRunning = true;
        // Login itself never replays anything; because this resets action to 0, callers that need
        // a replay set action again after Login returns.
        this.action = 0;
        

        // Already logged in: nothing to wait for, so the next request may run.
        if ( isLoggedIn )
        {
            this.isRunning = false;
            return;
        }

        // The read-permission login ends in SocialBeginHandleResult.
        this.SocialBegin();
    }

    public void PostScore( int score )
    {
        Debug.Log("POST " + isRunning);
        // With no isRunning guard, every call starts a new attempt.
        this.isRunning = true;
        this.action = 2;
        this.postScoreTmp = score;

        if ( this.isLoggedIn != true )
        {
            // Cleared so Login is not stopped by its own guard; action is set again afterwards
            // because Login resets it to 0, which lets SocialComplete replay this post.
            this.isRunning = false;  
            this.Login();
            this.action = 2;
        }
        else 
        {
            // cancelAction is false, so a missing write permission leads to the publish login
            // without an alert. Example: a token granting only public_profile and user_friends
            // goes to SocialPostScoreBegin; after that login succeeds, SocialComplete sees action
            // 2 and calls PostScore again, which now reaches PostScoreInternal.
            if ( this.HasPermissions(permissionsWrite, false) )
            {
                this.PostScoreInternal( this.postScoreTmp );
            }
            else 
            {
                this.SocialPostScoreBegin(); 
            }
        }  
    }
    
    // Loads the highscore
    public void LoadScore()
    {
        Debug.Log("LOAD: " + isRunning);
        if ( this.isRunning )
        {
            return;
        }

        this.isRunning = true;
        this.action = 1;
        Debug.Log("is loeed in: " + FB.IsLoggedIn);
        if ( !this.isLoggedIn )
        {
            // Same replay pattern as PostScore: clear the flag, log in, then restore action 1.
            isRunning = false;  
            this.Login();
            this.action = 1;
            return;
        }

        Debug.Log("get score: /" + appId + "/scores");
        // The result arrives in LoadScoreHandleResult, which clears isRunning through Cancel.
        FB.API("/" + appId + "/scores", HttpMethod.GET, LoadScoreHandleResult );

    }

    void LoadScoreHandleResult(IGraphResult result)
    {
        if ( this.HandleResult(result) )
        {
            List<SocialLogicHighscoreItem> list = new List<SocialLogicHighscoreItem>();

            // Used to flag the player's own row; when no id is stored, only rows without a user id
            // match.
            string facebookid = PlayerPrefs.GetString( "SocialFacebookId", string.Empty );
            var scoreboard = result.ResultDictionary as Dictionary<string, object>;
            
            // Expected shape: a data list whose entries each hold a score and a user object with
            // name and id; other keys are ignored.
            foreach (var entry in scoreboard)
            {   
                if ( entry.Key == "data") 
                {
                    IList datalist = entry.Value as IList;
                    
                    for(int i = 0; i < datalist.Count; i++) 
                    {                   
                        string id = string.Empty;
                        string name = string.Empty;
                        // Fields missing from an entry keep these defaults, so a row without a
                        // score shows 0.
                        int score = 0;
                        Dictionary<string, object> singledata = datalist[i] as Dictionary<string, object>;
                        
                        foreach (var single in singledata)
                        {                            
                            switch( single.Key )
                            {
                                case "score":
                                    // int.Parse throws on a score value that is not an integer.
                                    score = int.Parse( single.Value.ToString() );
                                    break;
                                case "user":
                                    Dictionary<string, object> user = single.Value as Dictionary<string, object>;
                                    foreach (var userdata in user)
                                    {
                                        switch( userdata.Key )
                                        {
                                            case "name":
                                                name = userdata.Value.ToString();
                                                break;
                                            case "id":
                                                id = userdata.Value.ToString();
                                                break;
                                        }
                                    }
                                    break;
                            }
                        }

                        // A score of 1000 or more is flagged as master. score is passed twice, so
                        // scoreRaw always equals score.
                        bool isMaster = score >= 1000;
                        bool isMe = facebookid == id;
                        SocialLogicHighscoreItem item = new SocialLogicHighscoreItem( name, id, score, score, isMe, isMaster );          
                        Debug.Log( item );             
                        list.Add( item );
                    }
                }
            }
            
            // Replaced as a whole, so rows from an earlier load do not linger.
            latestScoreList = list;

            if ( scoreListUpdate != null )
            {
                scoreListUpdate( list );
            }
            // On success, Cancel also raises facebookLogin(true) and marks the player logged in;
            // the empty message shows no alert.
            this.Cancel( string.Empty, true);
            
        } 
        else 
        {
            this.Cancel( string.Empty, false );
        }
    }
    
    /* Achievements */
    
    public void PostAchievement( int id )
    {
        Debug.Log("Post achievement: " + isRunning );
        if ( this.isRunning )
        {
            return;
        }

        this.isRunning = true;
        this.action = 5;        
        Debug.Log("is loeed in: " + FB.IsLoggedIn);
        if ( !this.isLoggedIn )
        {
            isRunning = false;  
            // The id is stored only on this path, so that SocialComplete can replay it after
            // login.
            postAchievementTmp = id;
            this.Login();
            this.action = 5;    
            return;  
        }

        Debug.Log("post achievement " + id );

        // The achievement is identified by a URL built from the numeric id.
        string achievementURL = "http://www.gamestudio.example/achievement-99rockets-"+id+".html";
        Dictionary<string, string> formData = new Dictionary<string, string>() 
        {
            { "achievement", achievementURL } 
        };

        // The result only goes to the log.
        FB.API( "/me/achievements", HttpMethod.POST, this.AchievementCallback, formData );
    }

    void AchievementCallback( IGraphResult result )
    {
        Debug.Log("post achievement result: " + result );
        // Clears isRunning without going through Cancel, so the logged-in flag and facebookLogin
        // are left untouched.
        this.isRunning = false;
        
        if ( result != null )
        {
            Debug.Log(result );
        }
    }

    /* End* The* Achievements */

    
    void SocialPostScoreBegin()
    {   
        Debug.Log("FB: Social Score Login");      
        // Publish login; its result goes to SocialPostScoreBeginHandleResult.
        FB.LogInWithPublishPermissions(permissionsWrite, this.SocialPostScoreBeginHandleResult);    
    }

    void SocialBegin()
    {
        Debug.Log("FB: Social Login");       
        FB.LogInWithReadPermissions(permissionsRead, this.SocialBeginHandleResult);    
    }

    /// <summary>
    /// Returns true only for a non-null, non-cancelled result with no error and a non-empty raw
    /// body. Each failing case has already called Cancel, so callers just stop; a user cancel shows
    /// no alert, and the other failures show the generic one.
    /// </summary>
    bool HandleResult( IResult result)
    {
        Debug.Log(result );
        Debug.Log("Is logged in : " + isLoggedIn + ", fb: " + FB.IsLoggedIn);
        if( result == null )
        {
            Debug.Log("FB: Social Callback: null value");
            this.Cancel("NULL", false);
            return false;
        }
        
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("FB: Social Callback: error value: " + result.Error);
            this.Cancel("NULL", false);
            return false;
        }
        
        if (result.Cancelled)
        {
            Debug.Log("FB: Social Callback: user cancel");
            this.Cancel("CANCEL", false);
            return false;
        }
        
        if ( string.IsNullOrEmpty(result.RawResult ))
        {
            Debug.Log("FB: Social Callback: error rawresult null");
            this.Cancel("NULL", false);
            return false;
        }        
        
        return true;
    }


    /// <summary>
    /// Checks each requested name against the comma-joined list of granted permissions with a
    /// substring test. With cancelAction true, a failure runs Cancel with the permission alert;
    /// PostScore passes false so it can move on to the publish login quietly.
    /// </summary>
    bool HasPermissions( List<string> askPermissions, bool cancelAction = true )
    {
        if ( AccessToken.CurrentAccessToken == null )
        {
            Debug.Log("Permission no access token");
            if ( cancelAction == true )
            {
                this.Cancel("MISSING_PERMISSION", false);
            }
            return false;
        }
        var permissions = Utilities.ToCommaSeparateList(AccessToken.CurrentAccessToken.Permissions);
        Debug.Log("FB: Permissions: " + permissions );
        foreach( string perm in askPermissions )
        {
            Debug.Log("   - " + perm );
            if ( !permissions.Contains(perm))
            {
                Debug.Log("failed on permission: " + perm);
                if ( cancelAction )
                {
                    this.Cancel("MISSING_PERMISSION", false);
                }
                return false;
            }
        }
        return true;
    }

    
    void SocialPostScoreBeginHandleResult( IResult result )
    {
        if( this.HandleResult( result ) )
        {             
            Debug.Log("FB: Social Login Post score: " + result.RawResult);
            if ( this.HasPermissions(permissionsWrite) )
            {
                this.SocialComplete();
            }
            else 
            {
                // HasPermissions has already run Cancel here, so the player sees the permission
                // alert and listeners get both facebookLogin(false) and this false.
                if ( facebookPostUpdate != null )
                {
                    facebookPostUpdate(false);  
                }
            }
        }
    }		

    void SocialBeginHandleResult(IResult result)
    {
        if( this.HandleResult( result ) )
        {  
            Debug.Log("FB: Social Login Success ");

            if ( this.HasPermissions(permissionsRead) )
            {
                // The profile is fetched only when no id has been saved; a saved id skips straight
                // to SocialComplete.
                if ( string.IsNullOrEmpty( PlayerPrefs.GetString( "SocialFacebookId", string.Empty ) ) )
                {
                    SocialGrabUserInformation();
                } 
                else 
                {
                    this.SocialComplete();
                }
            }
        }
    }

    void SocialGrabUserInformation()  
    {
        Debug.Log("Fetch user information" );        
        // gender is used only to pass it to GameAnalytics; values other than male or female are
        // ignored.
        FB.API( "/me?fields=id,name,gender", HttpMethod.GET, SocialGrabUserInformationHandleResult );
    }


    void SocialGrabUserInformationHandleResult( IGraphResult result ) 
    {     
        Debug.Log(result);
        if( this.HandleResult( result ) )
        {  
            foreach(var entry in result.ResultDictionary)
            {
                Debug.Log("item: " + entry.Key + " - " + entry.Value);
                string value = string.Empty;
                switch( entry.Key )
                {
                    case "name":
                        value = entry.Value.ToString();
                        username = value;
                        PlayerPrefs.SetString("SocialFacebookName", value);
                        break;
                        
                    case "id":
                        value = entry.Value.ToString();
                        userFacebookId = value;
                        PlayerPrefs.SetString("SocialFacebookId", value);      
                        GameAnalyticsSDK.GameAnalytics.SetFacebookId(value);            
                        break;
                    case "gender":
                        value = entry.Value.ToString();    
                        if ( value == "male" )
                        {
                            GameAnalyticsSDK.GameAnalytics.SetGender(GameAnalyticsSDK.GAGender.Male);
                        } 
                        else if ( value == "female" )
                        {
                            GameAnalyticsSDK.GameAnalytics.SetGender(GameAnalyticsSDK.GAGender.Female);
                        }
                        
                        break;
                }
            }
        }
        
        this.SocialComplete();
    }

    /// <summary>
    /// Ends a login: clears isRunning, marks the player logged in, raises facebookLogin(true), then
    /// replays the stored action; action 0 from a plain Login replays nothing.
    /// </summary>
    void SocialComplete() 
    {       
        this.isRunning = false;
        this.isLoggedIn = true;

        if ( facebookLogin != null )
        {
            facebookLogin(this.isLoggedIn);
        }

        // The replayed call finds isRunning cleared and isLoggedIn set, so it goes straight on to
        // its Graph request.
        switch( this.action )
        {
            case 1:
                this.LoadScore();
                break;
            case 2:
                this.PostScore( this.postScoreTmp );
                break;
            case 5:
                this.PostAchievement( this.postAchievementTmp );
                break;
        }        
    }

    void PostScoreInternal( int score )
    {
        // Posts unless the loaded board already holds a higher score of the player's. Example:
        // with an isMe row of 120, a score of 100 is skipped, while 120 or 150 is posted because
        // the test is strict. An empty or never-loaded board always posts.
        bool shallIPost = true;
        foreach( SocialLogicHighscoreItem item in latestScoreList )
        { 
            Debug.Log("  - " + item.isMe + ", " + item.score + " , " + score );
            if ( item.isMe && item.score > score )
            {
                shallIPost = false;
            }
        }

        
        Debug.Log("post score: " + score + ", shall we post. " + shallIPost );
        if ( shallIPost )
        {
            Dictionary<string, string> formData = new Dictionary<string, string>() 
            {
                { "score", score.ToString() } 
            };
            FB.API( "/me/scores", HttpMethod.POST, this.PostScoreInternalHandleResult, formData );
        }
        else
        {
            // The board already holds a higher score of the player's, so it counts as saved.
            this.Cancel(string.Empty, true);
            if ( facebookPostUpdate != null )
            {
                facebookPostUpdate(true);
            }
        }
    }

    void PostScoreInternalHandleResult( IGraphResult result )
    {
        if( this.HandleResult( result ) )
        {
            Debug.Log("Social successfull post score");
            // Cancel with success keeps the logged-in flag true and, with an empty message, shows
            // no alert.
            this.Cancel(string.Empty, true);

            if ( facebookPostUpdate != null )
            {
                facebookPostUpdate(true);
            }
        } else {
            this.Cancel(string.Empty, false);
            if ( facebookPostUpdate != null )
            {
                facebookPostUpdate(false);
            }
        }
    }

    /// <summary>
    /// Shared end of most requests: clears isRunning, sets isLoggedIn to didSucceed and raises
    /// facebookLogin with it, even after a successful score load or post. msg picks the alert: NULL
    /// gives the generic error and MISSING_PERMISSION the permission error, while CANCEL or an
    /// empty string shows none.
    /// </summary>
    void Cancel( string msg, bool didSucceed)
    {
        this.isRunning = false;
        Debug.Log("Social:Cancel: " + didSucceed + " - " + msg);
        
        isLoggedIn = didSucceed;

        if ( facebookLogin != null )
        {
            facebookLogin(didSucceed);
        }

        string errorMsg = string.Empty;
        if ( msg == "NULL" )
        {
            errorMsg = I2.Loc.LocalizationManager.GetTermTranslation("social_error_generic");
        }
        else if ( msg == "CANCEL" )
        {
            // no message on cancel
        } 
        else if ( msg == "MISSING_PERMISSION" )
        {
            errorMsg = I2.Loc.LocalizationManager.GetTermTranslation("social_error_permission");
        }

        // Title and button text are looked up on every call, but they are used only when an alert
        // is shown.
        string alertTitle = I2.Loc.LocalizationManager.GetTermTranslation("social_error_title");
        string alertClose = I2.Loc.LocalizationManager.GetTermTranslation("social_error_close");

        if ( errorMsg != string.Empty )
        {
            EtceteraAndroid.showAlert( alertTitle, errorMsg, alertClose );      
        }
    }
    
}
