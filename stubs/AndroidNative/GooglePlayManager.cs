// Stand-in for the Android Native plug-in's singleton base and Google Play leaderboard: prints which board was asked for.
public class SA_Singleton<T> where T : class, new()
{
    static T instance;
    public static T Instance { get { return instance ??= new T(); } }
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
    public string lastLeaderBoardName;

    public void ShowLeaderBoard(string leaderBoardName)
    {
        lastLeaderBoardName = leaderBoardName;
        System.Console.WriteLine("Google Play: leaderboard " + leaderBoardName);
    }
}
