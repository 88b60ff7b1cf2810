/*
 * Builds every scene in code for a headless run. Start stores the loaded Settings in a static
 * field, resets the engine and player prefs, opens the App42 data file, maps web hosts, registers
 * Build as the engine's scene builder and loads the first scene. Build creates the managers once,
 * then the named scene's objects through Obj, Add and Label, while Assets fills still-null sprite
 * and clip fields with blank art and silent clips. Animator triggers are mapped to Clip calls,
 * whose coroutine fires each event at its delay. Start must run before any build, since Managers
 * and Intro read the stored settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using com.shephertz.app42.paas.sdk.csharp;
using UnityEngine;
using UnityEngine.UI;

/// <summary>What a user can change for a run: who plays, in which language, and the backend's data file.</summary>
public class Settings
{
    /// <summary>
    /// Each initializer is the value kept when the settings file omits that field, since
    /// deserialization fills a freshly constructed instance.
    /// </summary>
    public string playerId = "player1";
    public string language = "English";
    public string platform = "Android";
    public int coins = 20;
    /// <summary>
    /// Relative to the settings file's folder once Load has run; e.g. settings at
    /// /run/settings.json with this default gives /run/app42-data.json.
    /// </summary>
    public string app42Data = "app42-data.json";
    // The photos' host, pointed at this machine: a run reaches no outside address.
    public Dictionary<string, string> webHosts = new Dictionary<string, string> { { "graph.facebook.com", "127.0.0.1:8080" } };

    public static Settings Load(string path)
    {
        // IncludeFields is required because every setting is a public field; without it the JSON
        // values would be skipped and all defaults kept.
        Settings settings = JsonSerializer.Deserialize<Settings>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true });
        // Path.Combine returns its second part unchanged when that part is already absolute, so an
        // absolute app42Data in the file stays as written.
        settings.app42Data = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), settings.app42Data);
        return settings;
    }
}

/// <summary>
/// Builds the game's scenes as their scene files would: the objects, their components and wired
/// fields, and the animation events that the scenes' clips call.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Shared by Start and the builders; Managers and Intro read it, so it must be set before the
    /// first scene is built.
    /// </summary>
    static Settings settings;

    /// <summary>Starts the game in the named scene (the intro, as the build does).</summary>
    public static void Start(Settings runSettings, string firstScene = "Intro")
    {
        settings = runSettings;
        // Runs first, so the scene loaded below is built after the engine reset and with no player
        // prefs left from an earlier run.
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        App42Server.Open(settings.app42Data);
        WWW.hostMap = settings.webHosts;
        // Assigned before LoadScene so the first load already goes through Build.
        Engine.SceneBuilder = Build;
        Engine.LoadScene(firstScene);
    }

    static void Build(string name)
    {
        // Managers are created only when no MainGameManager instance exists; AdMobAds and
        // AnalyticsManager call DontDestroyOnLoad on that object, which keeps it across scene
        // loads.
        if (!MainGameManager.Instance) Managers();
        switch (name)
        {
            case "Intro": Intro(); break;
            case "HomeScreen": Home(); break;
            case "GameField": Field(); break;
            // The question database tool's scene: it numbers the questions and logs the JSON.
            case "QuestionsDatabase": Obj("QuestionsDatabase").AddComponent<JsonFormatDb>(); break;
            // An unknown name throws ArgumentException.
            default: throw new ArgumentException("No scene named " + name);
        }
    }

    /// <summary>
    /// Parents before setting the active flag; an inactive parent keeps its children out of the
    /// active hierarchy even when they are active themselves, e.g. the labels under the inactive
    /// FriendsWindow.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Creates a child named name, adds a T and runs Assets on it so its unset art and clip fields
    /// are filled.
    /// </summary>
    static T Add<T>(string name, GameObject parent, bool active = true) where T : Component, new()
    {
        return Assets(Obj(name, parent, active).AddComponent<T>());
    }

    static Text Label(string name, GameObject parent, bool active = true) { return Add<Text>(name, parent, active); }

    /// <summary>Blank art and silent clips for every unset sprite and clip field, as dragged into the inspector.</summary>
    static T Assets<T>(T component) where T : Component
    {
        // Graphic components such as Image and Text are returned as they are, so an Image made
        // through Add has no sprite unless one is assigned afterwards.
        if (component is Graphic) return component;
        foreach (FieldInfo field in component.GetType().GetFields())
        {
            // Fields already set are left alone, so anything wired before Assets runs is kept.
            if (field.GetValue(component) != null) continue;
            if (field.FieldType == typeof(AudioClip)) field.SetValue(component, new AudioClip { name = field.Name });
            if (field.FieldType == typeof(Sprite)) field.SetValue(component, Art(field.Name));
            // Sprite arrays get a single blank sprite named after the field.
            if (field.FieldType == typeof(Sprite[])) field.SetValue(component, new[] { Art(field.Name) });
        }
        return component;
    }

    static Sprite Art(string name)
    {
        // The 1x1 texture and the sprite both carry the field's name, which is what the screen
        // listing prints for an image.
        Sprite sprite = Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    /// <summary>Calls an animation clip's events at their times (seconds from the trigger).</summary>
    static void Clip(MonoBehaviour owner, params (float at, Action call)[] events) { owner.StartCoroutine(PlayClip(events)); }

    /// <summary>
    /// Times count from when the coroutine starts and must be listed in ascending order: a later
    /// entry with an earlier time runs at once after its predecessor instead of waiting. Entries
    /// with equal times run in the same frame in list order.
    /// </summary>
    static IEnumerator PlayClip((float at, Action call)[] events)
    {
        float start = Time.time;
        foreach ((float at, Action call) in events)
        {
            // The 0.001 s tolerance lets an event due exactly at a frame's time run in that frame
            // despite float rounding; WaitUntil rechecks each frame.
            if (Time.time < start + at - 0.001f) yield return new WaitUntil(() => Time.time >= start + at - 0.001f);
            call();
        }
    }

    /// <summary>
    /// All managers live on one Managers object; MainGameManager gets the player id, language and
    /// coins from the run's settings.
    /// </summary>
    static void Managers()
    {
        GameObject managers = Obj("Managers");
        MainGameManager main = managers.AddComponent<MainGameManager>();
        main.LocalPlayerId = settings.playerId;
        main.LocalLanguage = settings.language;
        main.PlayerCoins = settings.coins;
        managers.AddComponent<SessionHandler>();
        managers.AddComponent<PhotosLoader>();
        managers.AddComponent<AdMobAds>();
        managers.AddComponent<AnalyticsManager>();
    }

    static void Intro()
    {
        GameObject root = Obj("Intro");
        LoadScene intro = root.AddComponent<LoadScene>();
        intro.curPlatform = root.AddComponent<PlatformConstants>();
        // Enum.Parse is case-sensitive here and throws when settings.platform names no CurPlatform
        // value.
        intro.curPlatform.currentPlatform = Enum.Parse<PlatformConstants.CurPlatform>(settings.platform);
        intro.animatorComponent = root.AddComponent<Animator>();
        intro.olimpicSource = Add<AudioSource>("OlimpicSource", root);
        intro.crackSource = Add<AudioSource>("CrackSource", root);
        intro.crowdSource = Add<AudioSource>("CrowdSource", root);
        intro.mainImage = Add<Image>("MainImage", root);
        intro.olympicImage = Add<Image>("OlympicImage", root);
        // Called after the wiring above, so only the intro's still-null clip and sprite fields get
        // blank assets.
        Assets(intro);
        // Only the Start trigger plays the clip: sounds at 0.5, 1 and 1.5 s, then the move to the
        // home screen at 2.5 s.
        intro.animatorComponent.onTrigger = trigger =>
        {
            if (trigger == "Start")
                Clip(intro, (0.5f, intro.OlimpicSound), (1f, intro.CrackSound), (1.5f, intro.CrowdSound), (2.5f, intro.GoHomeScreen));
        };
    }

    static void Home()
    {
        GameObject root = Obj("HomeScreen");
        HomeScreen home = root.AddComponent<HomeScreen>();
        home.userService = root.AddComponent<UserService>();
        home.aiScript = root.AddComponent<AILogic>();
        home.aiScript.homeScreenScript = home;
        home.gamesListText = Label("GamesList", root);
        Add<DragScrollRect>("GamesScroll", root).homeScript = home;
        Add<PushWindow>("PushWindow", root).notificationMessage = Label("NotificationMessage", root);
        Popup(root);

        GameObject friends = Obj("FriendsWindow", root, false);
        FBFriendsContainer container = friends.AddComponent<FBFriendsContainer>();
        container.friendsWindow = friends;
        container.searchField = Label("SearchField", friends);
        container.contentTrans = Obj("FriendsContent", friends).transform;
        GameObject item = Obj("FriendItem");
        item.tag = "listItem";
        // Assets fills blankAvatar here, which the photo image then receives as its sprite.
        FriendsListItem itemScript = Assets(item.AddComponent<FriendsListItem>());
        itemScript.friendName = Label("FriendName", item);
        itemScript.friendPhoto = Add<Image>("FriendPhoto", item);
        itemScript.friendPhoto.sprite = itemScript.blankAvatar;
        itemScript.playButton = Add<Button>("PlayButton", item);
        // The item is made without a parent and handed to MakePrefab as the template for friend
        // rows.
        container.listItemPrefab = Engine.MakePrefab(item);

        GameObject preview = Obj("PreviewWindow", root, false);
        home.previewWindow = preview;
        home.fieldPreview = preview.AddComponent<FieldPreview>();
        // The preview board passes no GamePlay and no challenge confirmation, so its DrawPaths
        // reads cell values from the current session, which ShowFinishedGame sets.
        TriggerCells trigger = BoardParts(preview, null, home.fieldPreview.cells = Board(preview, null));
        // GetComponent finds the PathChecker that BoardParts just added, so this must come after
        // it.
        home.aiScript.pathChecker = preview.GetComponent<PathChecker>();
        home.previewAnimator = preview.AddComponent<Animator>();
        // Any trigger name plays the preview clip: cell types at 0.3 s, paths at 0.6 s,
        // highlighting at 1 s.
        home.previewAnimator.onTrigger = name =>
            Clip(trigger, (0.3f, trigger.SetsCellType), (0.6f, trigger.DrawPaths), (1f, trigger.HighlightCells));
    }

    static void Popup(GameObject root)
    {
        PopupSystem popup = Add<PopupSystem>("Popup", root, false);
        popup.popupText = Label("PopupText", popup.gameObject);
        popup.cancelBtnText = Label("CancelText", popup.gameObject);
        popup.storeBtn = Obj("StoreButton", popup.gameObject);
        popup.storeBtnText = Label("StoreText", popup.storeBtn);
        // The store window is made under root, beside the popup rather than inside it, and starts
        // hidden like it.
        popup.storeWindow = Obj("StoreWindow", root, false);
    }

    /// <summary>The 5 x 4 hexagon cells, named "Cellx,y"; odd columns sit half a cell lower.</summary>
    static Cell[] Board(GameObject parent, GameObject challengeConfirmation)
    {
        Cell[] cells = new Cell[20];
        for (int y = 0; y < 4; y++)
            for (int x = 0; x < 5; x++)
            {
                GameObject go = Obj("Cell" + x + "," + y, parent);
                // Columns step 90 across and rows 100 down, with odd columns 50 lower; e.g.
                // Cell3,2 sits at (370, 150).
                go.transform.position = new Vector3(100 + x * 90, 400 - y * 100 - (x % 2) * 50, 0);
                go.AddComponent<Image>().sprite = Resources.Load<Sprite>("Board/hexagon");
                go.AddComponent<AlphaRaycastFilter>();
                Cell cell = Assets(go.AddComponent<Cell>());
                cell.cellX = x;
                cell.cellY = y;
                cell.cellTitle = Label("Title", go, false);
                cell.pressedImage = Obj("Pressed", go, false);
                cell.redImage = Obj("Red", go, false);
                cell.blueImage = Obj("Blue", go, false);
                cell.blackImage = Obj("Black", go, false);
                cell.highlightedImage = Add<Image>("Highlighted", go, false).gameObject;
                cell.categoryImage = Add<Image>("Category", go, false).gameObject;
                cell.cellAnimator = go.AddComponent<Animator>();
                cell.cellAudioSource = go.AddComponent<AudioSource>();
                cell.challengeConfirmation = challengeConfirmation;
                // Stored at x + y * 5, the same index Game.cellValues and cellCategories use, so
                // cells[7] is Cell2,1.
                cells[x + y * 5] = cell;
            }
        return cells;
    }

    /// <summary>The board's path checking, highlighting, path drawing and animation-event parts.</summary>
    static TriggerCells BoardParts(GameObject board, GamePlay play, Cell[] cells)
    {
        // play is null for the home preview, so PathChecker, DrawPaths and TriggerCells then get
        // no GamePlay.
        PathChecker checker = board.AddComponent<PathChecker>();
        checker.playScript = play;
        EndGame endGame = board.AddComponent<EndGame>();
        endGame.pathChecker = checker;
        endGame.cells = cells;
        // Checker and EndGame refer to each other, and EndGame shares the board's cell array.
        checker.endGameScript = endGame;
        DrawPaths paths = board.AddComponent<DrawPaths>();
        paths.playScript = play;
        paths.cells = cells;
        paths.pathsParent = Obj("Paths", board).transform;
        // The path template has no parent; DrawPaths parents each drawn path under the Paths
        // object.
        paths.pathPrefab = Engine.MakePrefab(Obj("Path"));
        TriggerCells trigger = Assets(board.AddComponent<TriggerCells>());
        trigger.playScript = play;
        trigger.cells = cells;
        trigger.endGameScript = endGame;
        trigger.drawPathsScript = paths;
        trigger.cellsAudioSource = board.AddComponent<AudioSource>();
        return trigger;
    }

    static void Field()
    {
        GameObject root = Obj("GameField");
        GamePlay play = root.AddComponent<GamePlay>();
        play.userService = root.AddComponent<UserService>();
        play.opponentNameText = Label("OpponentName", root);
        play.cashText = Label("Cash", root);
        play.coinsText = Label("Coins", root);
        play.freeTimersText = Label("FreeTimers", root);
        play.freeSwitchesText = Label("FreeSwitches", root);
        play.freeLettersText = Label("FreeLetters", root);
        play.freeBombsText = Label("FreeBombs", root);
        play.wonChallengePopup = Add<Image>("WonChallengePopup", root, false).gameObject;
        GameObject board = Obj("Board", root);
        // The confirmation image sits inactive under the board, and the same object goes to every
        // cell and to GamePlay.
        play.challengeConfirmation = Add<Image>("ChallengeConfirmation", board, false).gameObject;
        play.cells = Board(board, play.challengeConfirmation);
        TriggerCells trigger = BoardParts(board, play, play.cells);
        play.pathDrawScript = trigger.drawPathsScript;
        // Must follow BoardParts, which adds the PathChecker found here.
        play.questionTab = Question(root, play, board.GetComponent<PathChecker>());
        Add<LoadChallenge>("LoadChallenge", root);
        Popup(root);
        Add<CoinsTrigger>("CoinsTrigger", root).coinsSource = root.AddComponent<AudioSource>();
        // Add returns the NonActiveInTime component; the Image goes on its object.
        Add<NonActiveInTime>("Flash", root, false).gameObject.AddComponent<Image>();

        StartingPopup start = Add<StartingPopup>("StartingPopup", root, false);
        start.tipImage = Add<Image>("TipImage", start.gameObject);
        start.pointsImage = Add<Image>("PointsImage", start.gameObject);
        start.tipText = Label("TipText", start.gameObject);
        start.challengeButton = Obj("ChallengeButton", start.gameObject);
        start.shuffleButton = Obj("ShuffleButton", start.gameObject);
        start.startAnimator = start.gameObject.AddComponent<Animator>();
        play.startingPopup = start;

        // The board's clip plays as the scene opens; a shuffle button sets the "Shuffle" trigger.
        List<(float, Action)> appear = new List<(float, Action)> { (0.2f, trigger.PlayCellsAppearSound) };
        // One ShowCell event per cell, all at 0.3 s, in array order: row 0 left to right, then row
        // 1, and so on.
        foreach (Cell cell in play.cells)
        {
            // The object's name, e.g. Cell2,1, is copied for the lambda, which passes it to
            // ShowCell.
            string cellName = cell.name;
            appear.Add((0.3f, () => trigger.ShowCell(cellName)));
        }
        // Then at 0.8 s the categories and the icon sound, at 1.2 s cell types, at 1.4 s paths and
        // at 1.6 s the starting popup.
        appear.AddRange(new (float, Action)[] { (0.8f, trigger.ShowCategories), (0.8f, trigger.PlayIconsAppearSound), (1.2f, trigger.SetsCellType), (1.4f, trigger.DrawPaths), (1.6f, trigger.ShowPopup) });
        // Started while the scene is built, so these times count from the build.
        Clip(trigger, appear.ToArray());
        board.AddComponent<Animator>().onTrigger = name =>
        {
            // Only Shuffle is handled: sound, whitening, shuffle, then categories, types and
            // paths, spread from 0.1 to 1.4 s.
            if (name == "Shuffle")
                Clip(trigger, (0.1f, trigger.PlayShuffleSound), (0.3f, trigger.WhiteAllCells), (0.6f, trigger.ShuffleAction), (0.9f, trigger.ShowCategories), (1.2f, trigger.SetsCellType), (1.4f, trigger.DrawPaths));
        };
    }

    /// <summary>
    /// Builds the question panel under root, wired to GamePlay and to the board's PathChecker.
    /// </summary>
    static QuestionTab Question(GameObject root, GamePlay play, PathChecker checker)
    {
        GameObject panel = Obj("QuestionTab", root);
        QuestionTab tab = Assets(panel.AddComponent<QuestionTab>());
        tab.playScript = play;
        tab.checkPath = checker;
        tab.challengeModeTitle = Obj("ChallengeTitle", panel, false);
        tab.redCellBack = Add<Image>("RedCellBack", panel, false).gameObject;
        tab.blueCellBack = Add<Image>("BlueCellBack", panel, false).gameObject;
        tab.blackCellBack = Add<Image>("BlackCellBack", panel, false).gameObject;
        tab.roundText = Label("CategoryName", panel);
        tab.categoryImage = Add<Image>("CategoryImage", panel);
        tab.questionText = Label("Question", panel);
        tab.timerText = Label("Timer", panel);
        tab.coinsOnQuestTabText = Label("QuestionCoins", panel);
        tab.letterBtn = Obj("LetterButton", panel, false);
        tab.bombBtn = Obj("BombButton", panel, false);
        tab.flagActionButton = Obj("FlagButton", panel, false);
        tab.continueScreen = Obj("ContinueScreen", panel, false);
        tab.continueTitle = Label("ContinueTitle", tab.continueScreen);
        tab.noMoreTimeScreen = Obj("NoMoreTimeScreen", panel, false);
        tab.noMoreTimeTitle = Label("NoMoreTimeTitle", tab.noMoreTimeScreen);
        tab.WrongAnim = Obj("WrongAnim", panel, false);
        tab.CorrectAnim = Obj("CorrectAnim", panel, false);
        tab.questionAudioSource = panel.AddComponent<AudioSource>();
        tab.americanQuestion = Obj("AmericanQuestion", panel, false);
        AnswerButton[] answers = new AnswerButton[4];
        // Four answer objects named Answer1 to Answer4 under the multiple-choice panel, each with
        // its own image, label, button and hidden flag image.
        for (int i = 0; i < 4; i++)
        {
            answers[i] = Add<AnswerButton>("Answer" + (i + 1), tab.americanQuestion);
            answers[i].buttonSprite = answers[i].gameObject.AddComponent<Image>();
            answers[i].answerText = Label("AnswerText", answers[i].gameObject);
            answers[i].btnScript = answers[i].gameObject.AddComponent<Button>();
            answers[i].flagImage = Add<Image>("Flag", answers[i].gameObject, false);
        }
        tab.answer1Button = answers[0];
        tab.answer2Button = answers[1];
        tab.answer3Button = answers[2];
        tab.answer4Button = answers[3];

        tab.openQuestion = Obj("OpenQuestion", panel, false);
        Keybord keyboard = tab.openQuestion.AddComponent<Keybord>();
        keyboard.questionTab = tab;
        keyboard.wordText = Label("Word", tab.openQuestion);
        keyboard.lettersParent = Obj("Letters", tab.openQuestion).transform;
        // The letter template holds only a Text and has no parent.
        GameObject letter = Obj("Letter");
        letter.AddComponent<Text>();
        keyboard.letterPrefab = Engine.MakePrefab(letter);
        tab.keyBoardScript = keyboard;

        tab.questionAnimator = panel.AddComponent<Animator>();
        // ShowQuestion plays the appear sound at 0.1 s; HideQuestion plays the disappear sound at
        // 0.1 s and unpresses the cell at 0.5 s; other names are ignored.
        tab.questionAnimator.onTrigger = name =>
        {
            if (name == "ShowQuestion") Clip(tab, (0.1f, tab.PlayQuestAppearSound));
            if (name == "HideQuestion") Clip(tab, (0.1f, tab.PlayQuestDisappearSound), (0.5f, tab.UnPressCell));
        };
        return tab;
    }
}
