// The start. Unity starts the game by loading a scene and calling the scripts' messages; this program plays
// that part and no more: it builds the online mode's scenes as their scene files hold them when
// UnitySceneManager.sceneLoaded says a scene loads, registers the prefabs they load, runs frames with Host, and
// plays one session as a person would, printing what each screen shows.
using System;
using System.Linq;
using Target.Custom;
using Target.MiniGame.OnlineMatch;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnitySceneManager = UnityEngine.SceneManagement.SceneManager;
using UnityEngine.UI;

/// <summary>
/// Main drives the session. BuildScene, run from the sceneLoaded handler, wires each scene and
/// stores the controllers that Main reads in the two fields.
/// </summary>
static class Program
{
    /// <summary>
    /// Set when "Select Play Mode" is built, and replaced each time that scene loads again.
    /// </summary>
    static OnlineSelectPlayModeSceneController lobby;
    /// <summary>
    /// Set when "Countdown" is built; Main reads it only after that scene has loaded.
    /// </summary>
    static OnlineCountdownSceneController match;

    static void Main(string[] args)
    {
        // The first argument, when given, is the name typed into the lobby; otherwise the default
        // is used.
        string playerName = args.Length > 0 ? args[0] : "Robin";
        Host.Reset();
        // Silences Debug.Log output, including the simulations' server messages, so the console
        // holds only the lines this program writes.
        Debug.unityLogger.logEnabled = false;
        RegisterPrefabs();
        // Subscribed before the first load, so every scene is built as it comes in, including
        // those the game's own code loads later.
        UnitySceneManager.sceneLoaded += (scene, mode) => BuildScene(scene.name);

        Load("Select Play Mode");
        Show("Lobby asks for a name", lobby.selectNameView.transform);
        lobby.selectNameView.inputField.text = playerName;
        lobby.selectNameView.OK();
        Host.Frame();
        Show("Lobby", lobby.transform);

        lobby.selectModeView.Countdown();
        Console.WriteLine("> Countdown chosen; bet view shown: " + lobby.selectModeView.selectBetView.gameObject.activeSelf);
        lobby.selectModeView.selectBetView.allinButton();
        Host.Frame();
        // The printed scene name is what shows whether the bet moved on to matchmaking.
        Console.WriteLine("> All in with " + GamePref.getCoin() + " coins: refused, still in \"" + UnitySceneManager.GetActiveScene().name + "\"");

        // The two frames after the back button give the scene it loads time to be built and
        // started, as in Load.
        lobby.backButton();
        Host.Frame();
        Host.Frame();
        // Found by type, because the Start Menu builder only calls checkDailyReward and keeps no
        // reference to what that shows.
        var daily = UnityEngine.Object.FindObjectOfType<DailyRewardController>();
        Show("Start menu opens the daily reward, today ticked", daily.transform);
        daily.CollectButton();
        // A second of frames passes before the menu is printed, so whatever collecting started has
        // time to run.
        Host.Run(1f);
        Show("Start menu after the daily reward", UnityEngine.Object.FindObjectOfType<Canvas>().transform);

        OnlineSceneManager.loadSelectMode();
        Host.Frame();
        Host.Frame();
        lobby.selectModeView.Countdown();
        // Taken before the all-in, so the last line compares the total before the bet with the
        // total after the match.
        int coinsBefore = GamePref.getCoin();
        lobby.selectModeView.selectBetView.allinButton();
        Host.Frame();
        Console.WriteLine("> All in with " + coinsBefore + " coins: matchmaking (\"" + UnitySceneManager.GetActiveScene().name + "\")");

        // Waits at most ten seconds of frames for matchmaking in the Loading scene to move on to
        // Countdown.
        Kit.RunUntil(() => UnitySceneManager.GetActiveScene().name == "Countdown");
        Console.WriteLine("> Paired with " + OnlineLoadingCommunicate.pairedInformation.competitorName + ", bet "
            + OnlineLoadingCommunicate.pairedInformation.theirBetcoin + " taken: coins " + GamePref.getCoin());

        // Two frames, as in Load, so the Countdown scene is built and started before its views are
        // read.
        Host.Frame();
        Host.Frame();
        Show("Match start", match.startMatch.transform);
        // Four steps of 0.75 seconds run three seconds of frames in all, and each count is printed
        // after its step.
        foreach (var count in new[] { "3", "2", "1", "START" })
        {
            Host.Run(0.75f);
            Console.WriteLine("  " + count);
        }
        // The match is started by hand and the start overlay is hidden before the hits.
        match.startMatch.startGame();
        match.startMatch.fullyHide();
        Host.Frame();

        // The first archer found that is not the player counts as the enemy; the Countdown builder
        // places one such archer, the Computer Stickman.
        var enemy = UnityEngine.Object.FindObjectsOfType<StickmanArcherCharacter>().First(s => s != match.player);
        // Three hits, the second one a headshot. The flag is set on the enemy before each addScore
        // call, and a tenth of a second runs before the score texts are printed.
        foreach (var headshot in new[] { false, true, false })
        {
            enemy.lastHitHeadshot = headshot;
            match.addScore(enemy);
            Host.Run(0.1f);
            Console.WriteLine("> Hit" + (headshot ? " (headshot)" : "") + ": score bar " + match.GetComponentInChildren<ScoreBarController>().GetComponent<Text>().text
                + ", " + match.scoreView.playerName.text + " " + match.scoreView.playerScore.text
                + " - " + match.scoreView.competitorName.text + " " + match.scoreView.competitorScore.text
                + ", time left " + match.countdownView.GetComponent<Text>().text);
        }

        // Runs until the game-over menu shows or RunUntil's ten seconds of frames are spent. The
        // extra frame lets the menu start before it is printed.
        Kit.RunUntil(() => match.gameOverMenu.gameObject.activeSelf);
        Host.Frame();
        Show("Game over", match.gameOverMenu.transform);
        Console.WriteLine("> Coins before the match " + coinsBefore + ", after " + GamePref.getCoin());
    }

    /// <summary>Loads a scene: it is built at the end of one frame and starts in the next.</summary>
    static void Load(string scene)
    {
        UnitySceneManager.LoadScene(scene);
        Host.Frame();
        Host.Frame();
    }

    /// <summary>
    /// Prints the screen title, then the name and text of each active Text under root;
    /// GetComponentsInChildren without includeInactive leaves hidden labels out.
    /// </summary>
    static void Show(string screen, Transform root)
    {
        Console.WriteLine("[" + screen + "]");
        foreach (var text in root.GetComponentsInChildren<Text>())
            Console.WriteLine("  " + text.name + ": " + text.text);
    }

    /// <summary>
    /// Registers the resources the scenes load: the Archer stickman and the Daily Reward popup with
    /// its seven day items.
    /// </summary>
    static void RegisterPrefabs()
    {
        var archer = Kit.StickmanPrefab("Archer");

        var daily = new GameObject("Daily Reward");
        Host.AddResource("Daily Reward", daily);
        daily.AddComponent<RectTransform>();
        // The controller, its Popup and the collect button all sit on the one popup root, and the
        // day items hang under it too.
        var controller = daily.AddComponent<DailyRewardController>();
        controller.popup = daily.AddComponent<Popup>();
        controller.collectButton = Kit.Go("Collect", daily.transform).transform;
        // i from 0 to 6 gives items Day 1 to Day 7, each with its day label and a Tick object.
        controller.items = Enumerable.Range(0, 7).Select(i =>
        {
            var item = Kit.Add<DailyRewardItemController>("Day " + (i + 1), daily.transform);
            item.dayText = Kit.Label("DayText", item.transform, "Day " + (i + 1)).transform;
            item.tick = Kit.Go("Tick", item.transform).transform;
            return item;
        }).ToArray();
    }

    /// <summary>
    /// The canvas starts inactive, so no component added below runs Awake before its fields are
    /// set; activating it at the end wakes them fully wired. Views added with active false stay
    /// hidden.
    /// </summary>
    static void BuildScene(string scene)
    {
        var canvas = Kit.Add<Canvas>("Canvas", null, false);
        var root = canvas.transform;
        switch (scene)
        {
            case "Select Play Mode":
                // Stored for Main, which reaches the name, mode, bet and back controls through it.
                lobby = canvas.gameObject.AddComponent<OnlineSelectPlayModeSceneController>();
                lobby.selectNameView = Kit.Add<OnlineSelectNameController>("Name", root, false);
                lobby.selectNameView.inputField = Kit.Label("Input", lobby.selectNameView.transform);
                lobby.selectNameView.inputField.gameObject.AddComponent<InputField>();
                Kit.Label("Title", lobby.selectNameView.transform, "Enter your name");
                lobby.selectModeView = Kit.Add<OnlineSelectModeController>("Mode", root, false);
                lobby.selectModeView.selectBetView = Kit.Add<OnlineSelectBetController>("Bet", root, false);
                lobby.topPlayer = Kit.Add<OnlineTopPlayerController>("Top Player", root, false);
                var record = lobby.playerRecord = Kit.Add<OnlinePlayerRecordController>("Record", root, false);
                record.win = Kit.Label("Win", record.transform);
                record.draw = Kit.Label("Draw", record.transform);
                record.lose = Kit.Label("Lose", record.transform);
                record.mwin = Kit.Label("Max win streak", record.transform);
                record.win_ratio = Kit.Label("Win ratio", record.transform);
                record.kills = Kit.Label("Kills", record.transform);
                record.headshot = Kit.Label("Headshots", record.transform);
                record.survival_score = Kit.Label("Best survival", record.transform);
                record.countdown_score = Kit.Label("Best countdown", record.transform);
                break;

            // The Start Menu activates its canvas before checkDailyReward and returns, so the
            // shared activation at the end is skipped.
            case "Start Menu":
                var coin = Kit.Label("Coins", root, "0");
                coin.gameObject.AddComponent<TextValueCountTo>();
                coin.gameObject.AddComponent<CoinController>();
                canvas.gameObject.SetActive(true);
                DailyRewardController.checkDailyReward();
                return;

            case "Loading":
                canvas.gameObject.AddComponent<OnlineLoadingCommunicate>();
                // The Loading controller gets as its player prefab a player template that
                // Kit.PlayerTemplate builds inactive.
                canvas.gameObject.AddComponent<OnlineLoadingSceneController>().playerPrefab = Kit.PlayerTemplate(root);
                Kit.Label("Title", root, "Finding a competitor...");
                break;

            case "Countdown":
                match = canvas.gameObject.AddComponent<OnlineCountdownSceneController>();
                match.playerPrefab = Kit.PlayerTemplate(root);
                match.barrierPanel = Kit.Go("Barrier", root, false).transform;
                match.barrierPanel.gameObject.AddComponent<Animator>();
                Kit.Add<Text>("Score Bar", root).gameObject.AddComponent<ScoreBarController>();
                var view = match.scoreView = Kit.Add<CountdownScoreViewController>("Score View", root);
                view.playerName = Kit.Label("Player", view.transform);
                view.playerScore = Kit.Label("Player Score", view.transform, "0");
                view.competitorName = Kit.Label("Competitor", view.transform);
                view.competitorScore = Kit.Label("Competitor Score", view.transform, "0");
                match.countdownView = Kit.Add<Text>("Countdown", root).gameObject.AddComponent<CountdownController>();
                // 180 seconds, which the countdown's first frame shows as 3:00 because
                // secondsToString rounds up.
                match.countdownView.duration = 180;
                // The event link the scene file holds: when the count reaches zero, the match's
                // countFinish runs.
                match.countdownView.onCountFinish.AddListener(match.countFinish);
                match.startMatch = Kit.Add<StartMatchController>("Start Match", root, false);
                match.startMatch.gameObject.AddComponent<Animator>();
                match.startMatch.text = Kit.Label("Versus", match.startMatch.transform);
                var over = match.gameOverMenu = Kit.Add<OnlineCountdownGameOverController>("Game Over", root, false);
                // Each public Text field of the game-over controller gets a label named after the
                // field with its first letter raised; a field named score would get a label Score.
                foreach (var field in typeof(OnlineCountdownGameOverController).GetFields().Where(f => f.FieldType == typeof(Text)))
                    field.SetValue(over, Kit.Label(char.ToUpper(field.Name[0]) + field.Name.Substring(1), over.transform));
                // Reads betCoin, so it comes after the loop that fills the Text fields.
                over.betCoinGameObject = over.betCoin.transform;
                // The archer the builder places for the computer opponent, beside the player's.
                Kit.Add<StickmanArcherCharacter>("Computer Stickman", root);
                canvas.gameObject.AddComponent<OnlineCountdownSequeneAction>();
                break;
        }
        // Activating the canvas runs Awake on every component added above, now that their fields
        // are set.
        canvas.gameObject.SetActive(true);
    }
}
