using System.Linq;
using Target.Custom;
using Target.MiniGame.OnlineMatch;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using UnitySceneManager = UnityEngine.SceneManagement.SceneManager;
using Mode = FOnFindCompetitor.FindCompetitorInformation.Type;
using Bet = FOnFindCompetitor.FindCompetitorInformation.BetType;

public class OnlineTests
{
    /// <summary>
    /// Build sets these each time their scene loads. Within one test a field keeps its object from
    /// an earlier load until that scene loads again.
    /// </summary>
    OnlineSelectPlayModeSceneController lobby;
    OnlineCountdownSceneController match;
    OnlineSurvivalSceneController survival;
    StickmanArcherCharacter enemy;
    Text bar;

    /// <summary>
    /// xUnit builds a new instance for each test, so every test begins with Kit.Reset and a fresh
    /// sceneLoaded subscription.
    /// </summary>
    public OnlineTests() { Kit.Reset(); Init(); }

    void Init()
    {
        Kit.StickmanPrefab("Archer");
        // Build runs on every scene load, including loads the game makes itself, such as Loading
        // moving on to Countdown after pairing.
        UnitySceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
    }

    static string Scene { get { return UnitySceneManager.GetActiveScene().name; } }

    /// <summary>
    /// The two frames after the load let the new scene's scripts start and run once before the test
    /// inspects the scene.
    /// </summary>
    static void Load(string scene) { UnitySceneManager.LoadScene(scene); Host.Frame(); Host.Frame(); }

    // The scenes as their scene files hold them (as example/Program.cs builds them).
    void Build(string scene)
    {
        // The canvas and most children are created with false, and the whole tree is activated
        // only at the end. That way every reference is wired before the controllers' activation
        // callbacks run.
        var canvas = Kit.Add<Canvas>("Canvas", null, false);
        var root = canvas.transform;
        var go = canvas.gameObject;
        if (scene == "Select Play Mode")
        {
            lobby = go.AddComponent<OnlineSelectPlayModeSceneController>();
            lobby.selectNameView = Kit.Add<OnlineSelectNameController>("Name", root, false);
            lobby.selectNameView.inputField = Kit.Label("Input", lobby.selectNameView.transform);
            lobby.selectNameView.inputField.gameObject.AddComponent<InputField>();
            lobby.selectModeView = Kit.Add<OnlineSelectModeController>("Mode", root, false);
            lobby.selectModeView.selectBetView = Kit.Add<OnlineSelectBetController>("Bet", root, false);
            lobby.topPlayer = Kit.Add<OnlineTopPlayerController>("Top Player", root, false);
            var record = lobby.playerRecord = Kit.Add<OnlinePlayerRecordController>("Record", root, false);
            // Each public field of the record controller gets a label named after the field, which
            // is how the record test reads every value.
            foreach (var f in typeof(OnlinePlayerRecordController).GetFields())
                f.SetValue(record, Kit.Label(f.Name, record.transform));
        }
        else if (scene == "Loading")
        {
            go.AddComponent<OnlineLoadingCommunicate>();
            // The Loading scene holds only the matchmaking component and a scene controller with a
            // player template under the canvas.
            go.AddComponent<OnlineLoadingSceneController>().playerPrefab = Kit.PlayerTemplate(root);
        }
        else if (scene == "Countdown" || scene == "Survival")
        {
            if (scene == "Countdown") match = go.AddComponent<OnlineCountdownSceneController>();
            else survival = go.AddComponent<OnlineSurvivalSceneController>();
            go.AddComponent<LoadInitializedValue>();
            var prefab = Kit.PlayerTemplate(root);
            Kit.Go("StickmanMovePoint", prefab);
            var barrier = Kit.Go("Barrier", root, false).transform;
            barrier.gameObject.AddComponent<Animator>();
            bar = Kit.Add<Text>("Score Bar", root);
            bar.gameObject.AddComponent<ScoreBarController>();
            var view = Kit.Add<CountdownScoreViewController>("Score View", root);
            // Only the Text fields of the score view get labels, and each label starts at "0".
            foreach (var f in typeof(CountdownScoreViewController).GetFields().Where(f => f.FieldType == typeof(Text)))
                f.SetValue(view, Kit.Label(f.Name, view.transform, "0"));
            var start = Kit.Add<StartMatchController>("Start Match", root, false);
            start.gameObject.AddComponent<Animator>();
            start.text = Kit.Label("Versus", start.transform);
            enemy = Kit.Add<StickmanArcherCharacter>("Computer Stickman", root);
            if (scene == "Countdown")
            {
                match.playerPrefab = prefab; match.barrierPanel = barrier; match.scoreView = view; match.startMatch = start;
                match.countdownView = Kit.Add<Text>("Countdown", root).gameObject.AddComponent<CountdownController>();
                // 180 seconds is the match length, which the countdown test sees as "3:00".
                match.countdownView.duration = 180;
                // The timer's end is what ends a Countdown match and brings up its game-over menu.
                match.countdownView.onCountFinish.AddListener(match.countFinish);
                match.gameOverMenu = Over<OnlineCountdownGameOverController>(root);
                go.AddComponent<OnlineCountdownSequeneAction>();
            }
            else
            {
                survival.playerPrefab = prefab; survival.barrierPanel = barrier; survival.scoreView = view; survival.startMatch = start;
                survival.countupView = Kit.Add<Text>("Countup", root).gameObject.AddComponent<CountupController>();
                // The count-up controller's text is pointed at the Text on its own object, and the
                // survival test reads the clock from there.
                survival.countupView.text = survival.countupView.GetComponent<Text>();
                survival.gameOverMenu = Over<OnlineSurvivalGameOverController>(root);
                go.AddComponent<OnlineSurvivalSequeneAction>();
            }
        }
        go.SetActive(true);
    }

    static T Over<T>(Transform root) where T : MonoBehaviour
    {
        var over = Kit.Add<T>("Game Over", root, false);
        foreach (var f in typeof(T).GetFields().Where(f => f.FieldType == typeof(Text)))
            f.SetValue(over, Kit.Label(f.Name, over.transform));
        // betCoinGameObject is pointed at the transform of the label the loop above created for
        // the betCoin field, found by that name. So T needs a Text field named betCoin.
        typeof(T).GetField("betCoinGameObject").SetValue(over, over.transform.Find("betCoin"));
        return over;
    }

    // Matchmaking as the lobby leaves it (mode and bet set), up to the match scene's 3-2-1 panel.
    void Pair(Mode mode, int coins, Bet bet = Bet.Single)
    {
        // Resetting again lets one test run several pairings, each with a fresh engine, purse and
        // matchmaking state.
        Kit.Reset(); Init();
        FOnUsername.setUsername("Robin");
        GamePref.addCoin(coins);
        OnlineLoadingCommunicate.mode = mode;
        OnlineLoadingCommunicate.betType = bet;
        Load("Loading");
        // Runs game time until matchmaking leaves Loading for the match scene. Two more frames
        // then let that scene's controllers set up their 3-2-1 panel.
        Kit.RunUntil(() => Scene != "Loading");
        Host.Frame(); Host.Frame();
    }

    // What the start panel's animation calls after 3-2-1.
    static void Begin(StartMatchController start) { start.startGame(); start.fullyHide(); Host.Frame(); }

    void Hit(bool headshot)
    {
        // A headshot scores 2 for the player and a plain hit scores 1 (20 headshots give "40").
        // The score bar counts hits, so one of each shows "2" on the bar and "3" as the score.
        enemy.lastHitHeadshot = headshot;
        if (match != null) match.addScore(enemy); else survival.addScore(enemy);
    }

    /// <summary>
    /// A blank name such as three spaces is refused and nothing is stored. Once a name is saved,
    /// the name panel closes and the mode, record and top-player panels open. Reopening the popup
    /// with a callback hands the new name to the callback and leaves the stored name alone.
    /// </summary>
    [Fact]
    public void LobbyAsksANameOnceThenModeAndBetStartMatchmaking()
    {
        Load("Select Play Mode");
        var name = lobby.selectNameView;
        Assert.True(name.gameObject.activeSelf);
        Assert.False(lobby.selectModeView.gameObject.activeSelf);
        name.inputField.text = "   ";
        name.OK();
        Assert.True(name.gameObject.activeSelf);
        Assert.Equal("", FOnUsername.getUsername());
        name.inputField.text = "Robin";
        name.OK();
        Assert.False(name.gameObject.activeSelf);
        Assert.Equal("Robin", FOnUsername.getUsername());
        Assert.True(lobby.selectModeView.gameObject.activeSelf);
        Assert.True(lobby.playerRecord.gameObject.activeSelf);
        Assert.True(lobby.topPlayer.gameObject.activeSelf);
        string again = null;
        name.startPopup(value => again = value);
        name.inputField.text = "Robin Hood";
        name.OK();
        Assert.True(again == "Robin Hood" && FOnUsername.getUsername() == "Robin");

        // With a name already saved, loading the lobby again skips the name panel.
        Load("Select Play Mode");
        Assert.False(lobby.selectNameView.gameObject.activeSelf);
        Assert.True(lobby.selectModeView.gameObject.activeSelf);
        GamePref.addCoin(1000);
        lobby.selectModeView.Survival();
        Assert.False(lobby.selectModeView.gameObject.activeSelf);
        Assert.True(lobby.selectModeView.selectBetView.gameObject.activeSelf);
        lobby.selectModeView.selectBetView.singleButton();
        Host.Frame();
        Assert.Equal("Loading", Scene);
        Assert.Equal(Mode.Survival, OnlineLoadingCommunicate.mode);
        Assert.Equal(Bet.Single, OnlineLoadingCommunicate.betType);
    }

    /// <summary>
    /// With no coins, neither bet starts matchmaking. With 999 coins, Single is still refused and
    /// leaves the earlier bet type in place, while All-in goes ahead.
    /// </summary>
    [Fact]
    public void BetRulesSingleNeedsAThousandAllInAnyCoins()
    {
        FOnUsername.setUsername("Robin");
        Load("Select Play Mode");
        var bet = lobby.selectModeView.selectBetView;
        lobby.selectModeView.Countdown();
        OnlineLoadingCommunicate.betType = Bet.Easy;
        bet.allinButton();
        bet.singleButton();
        Host.Frame();
        Assert.Equal("Select Play Mode", Scene);
        GamePref.addCoin(999);
        bet.singleButton();
        Host.Frame();
        Assert.Equal("Select Play Mode", Scene);
        Assert.Equal(Bet.Easy, OnlineLoadingCommunicate.betType);
        bet.allinButton();
        Host.Frame();
        Assert.Equal("Loading", Scene);
        Assert.Equal(Bet.All_in, OnlineLoadingCommunicate.betType);
        Assert.Equal(Mode.Countdown, OnlineLoadingCommunicate.mode);
    }

    /// <summary>
    /// The win ratio sets wins against wins plus losses and leaves draws out: 2 / (2 + 1) is 66.7%,
    /// shown as "67%". The best survival time of 75 seconds shows as "1:15".
    /// </summary>
    [Fact]
    public void RecordPanelShowsTheSavedRecordAndWinRatio()
    {
        FOnUsername.setUsername("Robin");
        FOnPlayerRecord.saveRecord(new FOnPlayerRecord.Records
        {
            win = 2, draw = 5, lose = 1, mwin = 2, kills = 40, headshot = 7, best_survival_time = 75, best_countdown_score = 12
        });
        Load("Select Play Mode");
        Host.Frame();
        var r = lobby.playerRecord;
        Assert.Equal(new[] { "2", "5", "1", "2", "67%", "40", "7", "1:15", "12" },
            new[] { r.win, r.draw, r.lose, r.mwin, r.win_ratio, r.kills, r.headshot, r.survival_score, r.countdown_score }.Select(t => t.text));

        // A record with no wins and no losses shows "0%".
        FOnPlayerRecord.saveRecord(new FOnPlayerRecord.Records { draw = 4 });
        Load("Select Play Mode");
        Host.Frame();
        Assert.Equal("4", lobby.playerRecord.draw.text);
        Assert.Equal("0%", lobby.playerRecord.win_ratio.text);
    }

    /// <summary>
    /// Pairing happens between 2.8 and 3.1 seconds after Loading starts, and coins are taken only
    /// at pairing. The competitor bets 6572, so the player's 8000 drops to 1428.
    /// </summary>
    [Fact]
    public void MatchmakingPairsAfterThreeSecondsTakesTheBetAndLoadsTheMatch()
    {
        FOnUsername.setUsername("Robin");
        GamePref.addCoin(8000);
        Load("Select Play Mode");
        lobby.selectModeView.Countdown();
        lobby.selectModeView.selectBetView.singleButton();
        Host.Frame();
        Assert.Equal("Loading", Scene);
        Host.Run(2.8f);
        Assert.Equal("Loading", Scene);
        Assert.Equal(8000, GamePref.getCoin());
        Host.Run(0.3f);
        Assert.Equal("Countdown", Scene);
        Assert.Equal("Donaln Trump", OnlineLoadingCommunicate.pairedInformation.competitorName);
        Assert.Equal(6572, OnlineLoadingCommunicate.pairedInformation.theirBetcoin);
        Assert.Equal(1428, GamePref.getCoin());
        Host.Frame();
        Assert.Equal("Countdown", Scene);
        Assert.Equal("Donaln Trump", match.scoreView.competitorName.text);
        Assert.Equal("Robin", match.scoreView.playerName.text);
    }

    /// <summary>
    /// Easy takes 1000 from 8000. All-in takes the whole 500 when the player's purse is the lower
    /// one, and takes 6572 from 9000 when the competitor's is, leaving 2428.
    /// </summary>
    [Fact]
    public void MatchmakingBetIsTheLowerPurseAndEasyCapsAtAThousand()
    {
        Pair(Mode.Countdown, 8000, Bet.Easy);
        Assert.Equal(1000, OnlineLoadingCommunicate.pairedInformation.theirBetcoin);
        Assert.Equal(7000, GamePref.getCoin());
        Pair(Mode.Survival, 500, Bet.All_in);
        Assert.Equal("Survival", Scene);
        Assert.Equal(500, OnlineLoadingCommunicate.pairedInformation.theirBetcoin);
        Assert.Equal(0, GamePref.getCoin());
        Pair(Mode.Countdown, 9000, Bet.All_in);
        Assert.Equal(6572, OnlineLoadingCommunicate.pairedInformation.theirBetcoin);
        Assert.Equal(2428, GamePref.getCoin());
    }

    /// <summary>
    /// Back after one second returns to the lobby, and no pairing follows even four seconds later;
    /// no coins are taken.
    /// </summary>
    [Fact]
    public void CancelAndBackStopThePairingAndBackReturnsToTheLobby()
    {
        FOnUsername.setUsername("Robin");
        GamePref.addCoin(2000);
        OnlineLoadingCommunicate.mode = Mode.Countdown;
        OnlineLoadingCommunicate.betType = Bet.Single;
        Load("Loading");
        Host.Run(1f);
        Object.FindObjectOfType<OnlineLoadingSceneController>().backButton();
        Host.Frame();
        Assert.Equal("Select Play Mode", Scene);
        Host.Run(4f);
        Assert.Equal("Select Play Mode", Scene);
        Assert.Null(OnlineLoadingCommunicate.pairedInformation);
        Assert.Equal(2000, GamePref.getCoin());

        // Calling cancelFind twice does no harm: the scene stays in Loading with no pairing and
        // the coins untouched.
        Load("Loading");
        var find = Object.FindObjectOfType<OnlineLoadingCommunicate>();
        find.cancelFind();
        find.cancelFind();
        Host.Run(4f);
        Assert.Equal("Loading", Scene);
        Assert.Null(OnlineLoadingCommunicate.pairedInformation);
        Assert.Equal(2000, GamePref.getCoin());
    }

    /// <summary>
    /// A match scene loaded without a pairing sends the player back to the lobby within a frame.
    /// </summary>
    [Fact]
    public void UnpairedMatchSceneGoesBackToTheLobby()
    {
        Load("Countdown");
        Host.Frame();
        Assert.Equal("Select Play Mode", Scene);
        Load("Survival");
        Host.Frame();
        Assert.Equal("Select Play Mode", Scene);
    }

    /// <summary>
    /// With 1000 coins, a Single bet stakes all of them. The clock stays at "3:00" through the
    /// three seconds before the start panel's 3-2-1 ends.
    /// </summary>
    [Fact]
    public void CountdownMatchCountsInScoresAndPaysTheWinner()
    {
        Pair(Mode.Countdown, 1000);
        Assert.Equal(0, GamePref.getCoin());
        Assert.True(match.startMatch.gameObject.activeSelf);
        Assert.Equal("Robin <size=42>vs</size> Donaln Trump", match.startMatch.text.text);
        Host.Run(3f);
        Assert.Equal("3:00", match.countdownView.GetComponent<Text>().text);
        Begin(match.startMatch);
        Assert.False(match.startMatch.gameObject.activeSelf);
        Assert.Equal("0:01", match.countdownView.GetComponent<Text>().text);
        Hit(false);
        Hit(true);
        Host.Frame();
        Assert.Equal("2", bar.text);
        Assert.Equal("3", match.scoreView.playerScore.text);
        Assert.Equal("1", match.scoreView.competitorScore.text);

        // The win pays 1900 of the 2000 the two players staked, and the game-over menu shows that
        // amount next to the scores and the headshot count.
        Kit.RunUntil(() => match.gameOverMenu.gameObject.activeSelf);
        Host.Frame();
        var over = match.gameOverMenu;
        Assert.Equal(1900, GamePref.getCoin());
        Assert.Equal(new[] { "You win", "Robin", "3", "1", "Donaln Trump", "1", "1900" },
            new[] { over.title, over.playerName, over.playerScore, over.playerHeadshot, over.competitorName, over.competitorScore, over.betCoin }.Select(t => t.text));

        // Replay goes back through matchmaking and stakes the new 1900 in full, leaving 0.
        over.replayButton();
        Host.Frame();
        Assert.Equal("Loading", Scene);
        Kit.RunUntil(() => Scene != "Loading");
        Assert.Equal("Countdown", Scene);
        Assert.Equal(0, GamePref.getCoin());
    }

    /// <summary>
    /// A loss pays nothing and hides the bet label. A draw at 1 to 1 hands back the 1000 bet. A win
    /// with 1234 staked on each side pays 2345 of the 2468 in play.
    /// </summary>
    [Fact]
    public void CountdownPayoutDrawBetBackWinWithHouseShareLossNothing()
    {
        Pair(Mode.Countdown, 1000);
        Begin(match.startMatch);
        Kit.RunUntil(() => match.gameOverMenu.gameObject.activeSelf);
        Host.Frame();
        Assert.Equal(0, GamePref.getCoin());
        Assert.Equal("You lose", match.gameOverMenu.title.text);
        Assert.False(match.gameOverMenu.betCoin.gameObject.activeSelf);

        Pair(Mode.Countdown, 1000);
        Begin(match.startMatch);
        Hit(false);
        Kit.RunUntil(() => match.gameOverMenu.gameObject.activeSelf);
        Host.Frame();
        Assert.Equal(1000, GamePref.getCoin());
        Assert.Equal("Draw Match", match.gameOverMenu.title.text);

        Pair(Mode.Countdown, 1234);
        Begin(match.startMatch);
        Hit(true);
        Kit.RunUntil(() => match.gameOverMenu.gameObject.activeSelf);
        Host.Frame();
        Assert.Equal(1234 + 1111, GamePref.getCoin());
        // Finishing the count a second time, or going back after the game-over menu, changes no
        // coins.
        match.countFinish();
        Host.Frame();
        Assert.Equal(2345, GamePref.getCoin());
        match.backButton();
        Host.Frame();
        Assert.Equal("Select Play Mode", Scene);
        Assert.Equal(2345, GamePref.getCoin());
    }

    /// <summary>
    /// startCount runs its callback when the 3-2-1 ends. Leaving mid-match removes the server
    /// simulator and gives back none of the bet.
    /// </summary>
    [Fact]
    public void BackMidMatchSendsTheQuitAndReturnsToTheLobby()
    {
        Pair(Mode.Countdown, 1000);
        Begin(match.startMatch);
        bool again = false;
        match.startMatch.startCount(() => again = true);
        Begin(match.startMatch);
        Assert.True(again);
        for (int hit = 0; hit < 20; hit++) Hit(true);
        Assert.Equal("40", match.scoreView.playerScore.text);
        Assert.NotNull(GameObject.Find("Countdown Server Simulator"));
        match.backButton();
        Host.Frame();
        Assert.Equal("Select Play Mode", Scene);
        Assert.Null(GameObject.Find("Countdown Server Simulator"));
        Assert.Equal(0, GamePref.getCoin());
    }

    /// <summary>
    /// Survival pays when the match ends, 2098 of the 2468 staked. The game-over menu follows about
    /// two seconds later and shows a time of 1:00.
    /// </summary>
    [Fact]
    public void SurvivalMatchCountsUpScoresAndTheEndWinsAndPays()
    {
        Pair(Mode.Survival, 1234);
        Assert.True(survival.startMatch.gameObject.activeSelf);
        Begin(survival.startMatch);
        Hit(false);
        Hit(true);
        Host.Run(6.9f);
        Assert.Equal("2", bar.text);
        Assert.Equal("3", survival.scoreView.playerScore.text);
        Assert.Equal("2", survival.scoreView.competitorScore.text);
        Assert.Equal("0:07", survival.countupView.text.text);

        Kit.RunUntil(() => GamePref.getCoin() > 0, 60f);
        Assert.Equal(1234 + 864, GamePref.getCoin());
        Host.Run(1.9f);
        Assert.False(survival.gameOverMenu.gameObject.activeSelf);
        Host.Run(0.2f);
        Host.Frame();
        var over = survival.gameOverMenu;
        Assert.True(over.gameObject.activeSelf);
        Assert.Equal(new[] { "You win", "1:00", "Robin", "3", "1", "Donaln Trump", "2098" },
            new[] { over.title, over.time, over.playerName, over.playerScore, over.playerHeadshot, over.competitorName, over.betCoin }.Select(t => t.text));
    }

    /// <summary>
    /// A hit of 1000 damage kills the player at once and removes the survival simulator. The
    /// game-over menu appears about two seconds later, with the bet lost and its label hidden.
    /// </summary>
    [Fact]
    public void SurvivalDeathLosesTheBetAndShowsGameOverAfterTwoSeconds()
    {
        Pair(Mode.Survival, 1000);
        Begin(survival.startMatch);
        Host.Run(1f);
        survival.player.GetComponentInChildren<CharacterDamageReceiver>().onBeHit.Invoke(1000, null);
        Host.Frame();
        Assert.Null(GameObject.Find("Survival Server Simulator"));
        Host.Run(1.5f);
        Assert.False(survival.gameOverMenu.gameObject.activeSelf);
        Host.Run(0.6f);
        Host.Frame();
        Assert.True(survival.gameOverMenu.gameObject.activeSelf);
        Assert.Equal("You died", survival.gameOverMenu.title.text);
        Assert.False(survival.gameOverMenu.betCoin.gameObject.activeSelf);
        Assert.Equal(0, GamePref.getCoin());
        survival.backButton();
        Host.Frame();
        Assert.Equal("Select Play Mode", Scene);
    }
}
