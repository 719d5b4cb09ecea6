/// <summary>
/// Holds one Facebook score board row built by SocialLogic: name, id, score, a raw score set to the
/// same value there, and flags for the current player and for scores of 1000 or more.
/// </summary>
public class SocialLogicHighscoreItem 
{
    public string username;
    public string id;
    public int score;
    public int scoreRaw;
    public bool isMe;
    public bool isMaster;

    public SocialLogicHighscoreItem( string uName, string uId, int uScore, int uScoreRaw, bool uIsMe, bool uIsMaster)
    {
        this.username = uName;
        this.id = uId;
        this.score = uScore;
        this.scoreRaw = uScoreRaw;
        this.isMe = uIsMe;
        this.isMaster = uIsMaster;
    }

    public override string ToString()
    {
        return string.Format( "[SocialLogicHighscoreItem] User: {0}, Id: {1} Score: {2}, Score Raw: {3}, Me: {4}, Master: {5}", this.username, this.id, this.score, this.scoreRaw, this.isMe, this.isMaster );
    }
}
