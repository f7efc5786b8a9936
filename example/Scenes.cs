/*
 * Builds the three scenes that Program registers with Engine, creating objects with Make and
 * adding the project's components with the field values a scene would hold. Intro plays a video
 * whose end leads to a LoadScene aimed at MainMenu. MainMenu sets up audio, save data and a HUD
 * whose side panels start hidden. Game puts the player under the camera and builds the HUD with
 * its game-over entry, the GameController, and an InfiniteSlide fed with pieces, coins and three
 * biomes. Pieces, coins and rows are made through Engine.Prefab, so they stay out of the scene and
 * survive loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// The game's three scenes, built in code from the project's classes with their fields set as the
/// scenes set them: placeholder clips and no art.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Ground colliders made by Piece go on this layer, and the player's terrainLayer mask is 1
    /// &lt;&lt; 8 = 256, so only those colliders count as terrain.
    /// </summary>
    const int GroundLayer = 8;

    public static void Register()
    {
        // These names must match the SceneName strings set below and Program's default "Intro"; a
        // name that is not registered makes Engine log the failed load instead.
        Engine.Register("Intro", Intro);
        Engine.Register("MainMenu", MainMenu);
        Engine.Register("Game", Game);
    }

    static void Intro()
    {
        Make("Screen").AddComponent<lockScreenRotation>();
        Make("Sound Level").AddComponent<SetSoundLevel>();
        // The Intro loader points at MainMenu. The video trigger gets this loader's object with
        // the method name "Load", and the same LoadScene as its failsafe.
        LoadScene loader = Make("Loader").AddComponent<LoadScene>();
        loader.SceneName = "MainMenu";
        GameObject video = Make("Intro Video");
        video.AddComponent<VideoPlayer>().clip = new VideoClip("Intro", 3);
        TriggerOnVideoEnd trigger = video.AddComponent<TriggerOnVideoEnd>();
        trigger.Target = loader.gameObject;
        trigger.Function = "Load";
        trigger.failsafe = loader;
    }

    static void MainMenu()
    {
        Audio();
        Make("Save Data").AddComponent<SimpleSaveLoad>().saveExtension = ".dat";
        Make("Background").AddComponent<bl_ImageClamp>().Speed = 0.05f;
        // In MainMenu this is the only LoadScene, so Program's "Play" command loads Game through
        // it.
        Make("Play Button").AddComponent<LoadScene>().SceneName = "Game";
        GameObject logo = Make("Logo");
        logo.AddComponent<DeactivateObject>();
        Animator logoAnim = logo.AddComponent<Animator>();
        // An event calling Deactivate at 2 on the Show clip is added before the clip is played.
        // The logo's own DeactivateObject carries that method name.
        logoAnim.AddEvent("Show", 2, "Deactivate");
        logoAnim.Play("Show");

        GameObject hud = Make("HUD");
        Animator hudAnim = hud.AddComponent<Animator>();
        hudAnim.AddEvent("Start", 0, "PlayMainMenu");
        hudAnim.Play("Start");
        HUDController menus = hud.AddComponent<HUDController>();
        menus.UIDelay = 0.5f;
        // The panels are children of the HUD, so hiding the HUD would hide them all. Their names
        // are the ones Program's status line prints.
        menus.mainMenu = Make("Main Menu", hud);
        menus.optionsMenu = Make("Options Menu", hud);
        // The OptionController sits on the hidden options panel. Program's Find still reaches it
        // for Quality and Pause, because Engine.Objects does not skip inactive objects.
        menus.optionsMenu.AddComponent<OptionController>();
        menus.soundMenu = Make("Sound Menu", hud);
        // SoundLevel sits on the HUD itself, not on the sound panel, while its slider is a child
        // of the sound panel. The listener sends every slider change to SetVolumeLevel.
        SoundLevel sound = hud.AddComponent<SoundLevel>();
        sound.soundSlider = Make("Volume Slider", menus.soundMenu).AddComponent<Slider>();
        sound.soundSlider.onValueChanged.AddListener(sound.SetVolumeLevel);
        menus.creditsMenu = Make("Credits", hud);
        menus.creditsMenu.AddComponent<ClickToClose>();
        menus.highscoreMenu = Make("High Scores", hud);
        menus.highscoreMenu.AddComponent<ClickToClose>();
        // The high-score panel is both the table's holder and closable by click; rows are copied
        // from the ScoreRow prefab, at most maxCount = 5 of them.
        HighScoreViewer table = menus.highscoreMenu.AddComponent<HighScoreViewer>();
        table.maxCount = 5;
        table.rowPrefab = ScoreRow();
        foreach (GameObject panel in new[] { menus.optionsMenu, menus.soundMenu, menus.creditsMenu, menus.highscoreMenu })
        {
            // While a scene is being built, Engine.SetActive makes no lifecycle calls, so these
            // panels are simply inactive from the start and only Main Menu shows.
            panel.SetActive(false);
        }
    }

    static void Game()
    {
        Audio();
        SimpleSaveLoad save = Make("Save Data").AddComponent<SimpleSaveLoad>();
        save.saveExtension = ".dat";

        GameObject camera = Make("Camera");
        // Gravity 0 keeps the camera's body from falling. The player is a child of the camera,
        // 1.95 up, with its own body at gravity 2.
        camera.AddComponent<Rigidbody2D>().gravityScale = 0;
        GameObject player = Make("Player", camera, 0, 1.95f);
        player.tag = "Player";
        player.AddComponent<Rigidbody2D>().gravityScale = 2;
        player.AddComponent<BoxCollider2D>().size = new Vector2(1, 0.9f);
        Animator playerAnim = player.AddComponent<Animator>();
        // An event calling GameOver is added at 1 on the Death clip.
        playerAnim.AddEvent("Death", 1, "GameOver");
        SlidingPlayer slider = player.AddComponent<SlidingPlayer>();
        player.AddComponent<LockRotation>().target = player.transform;
        // Health 3 matches the three heart objects given to the HeartDisplayController below.
        slider.Health = 3;
        slider.movespeed = 6;
        slider.accelerationRate = 1;
        slider.jumpForce = new Vector3(0, 10, 0.4f);
        slider.afterJumpForceTime = 0.25f;
        // With GroundLayer 8 this is 256, the mask for the Ground colliders that Piece makes.
        slider.terrainLayer = 1 << GroundLayer;
        slider.jumpDust = Make("Jump Dust", player).AddComponent<ParticleSystem>();
        slider.hitEffect = Source(player, "Hit", 0.3f);
        slider.deathEffect = Source(player, "Death", 1);
        slider.jumpEffect = Source(player, "Jump", 0.3f);
        Parallax hills = Make("Hills", camera, 0, 4).AddComponent<Parallax>();
        hills.offsetToResetFrom = new Vector3(-20, 0, 0);
        hills.offsetSpeed = 2;
        // The hill strip is made of two parts, the second placed 20 units to the right of the
        // first.
        hills.parts = new[] { Make("Hills A", hills.gameObject).transform, Make("Hills B", hills.gameObject, 20, 0).transform };
        GameObject sky = Make("Sky", camera, 0, 8);
        sky.AddComponent<MeshRenderer>();
        sky.AddComponent<mountainScroller>().offsetSpeed = 0.1f;

        GameObject hud = Make("HUD");
        Animator hudAnim = hud.AddComponent<Animator>();
        // An event calling EnableHighScoreMenu is put at 0.5 on the HUD's GameOverOpen clip.
        hudAnim.AddEvent("GameOverOpen", 0.5f, "EnableHighScoreMenu");
        HUDController menus = hud.AddComponent<HUDController>();
        Text score = Label("Score", hud, "0");
        Text best = Label("Best", hud, "0");
        HeartDisplayController hearts = Make("Hearts", hud).AddComponent<HeartDisplayController>();
        hearts.hearts = new[] { Make("Heart 1", hearts.gameObject), Make("Heart 2", hearts.gameObject), Make("Heart 3", hearts.gameObject) };
        slider.HPController = hearts;
        menus.highscoreMenu = Make("Game Over", hud);
        HighScoreViewer table = Make("Table", menus.highscoreMenu).AddComponent<HighScoreViewer>();
        table.maxCount = 5;
        table.rowPrefab = ScoreRow();
        GameObject entry = Make("Entry", menus.highscoreMenu);
        InputField entryField = entry.AddComponent<InputField>();
        // The entry field starts disabled, so Program's "type" command does not find it until
        // something enables it.
        entryField.enabled = false;
        entry.AddComponent<Text>();
        PassInitialsToGameController pass = entry.AddComponent<PassInitialsToGameController>();
        pass.ScoreText = score;
        // Ending the edit hands the typed initials to SaveTextToScore, which also holds the score
        // label.
        entryField.onEndEdit.AddListener(pass.SaveTextToScore);
        // The game-over panel and everything under it start hidden.
        menus.highscoreMenu.SetActive(false);

        GameController game = Make("Game Controller").AddComponent<GameController>();
        game.currentScoreText = score;
        game.highScoreText = best;
        game.score = save;
        // The GameController gets the same save component and HUD animator created above, so its
        // scores and the game-over clip go through them.
        game.hudAnim = hudAnim;
        game.HighscoreColor = Color.yellow;
        // The one-up effect is a prefab kept out of the scene; its ParticleSystem is added after
        // Engine.Prefab, on the same object.
        game.OneUp = Engine.Prefab(new GameObject("One Up Effect"));
        game.OneUp.AddComponent<ParticleSystem>();
        Make("Options").AddComponent<OptionController>();
        // In Game this is the only LoadScene, so Program's "Menu" command returns to MainMenu
        // through it.
        Make("Menu Button").AddComponent<LoadScene>().SceneName = "MainMenu";

        InfiniteSlide slide = Make("Slide").AddComponent<InfiniteSlide>();
        Make("Backgrounds", slide.gameObject);
        slide.moveDir = slide.transform;
        // The step of 8 along x equals the width of every Ground collider and the generator's
        // Length, so the pieces laid out join end to end.
        slide.distance = new Vector3(8, 0, 0);
        slide.backgroundParallax = 0.5f;
        slide.generator = Engine.Prefab(new GameObject("Generator"));
        slide.generator.AddComponent<SlideGenerator>().Length = 8;
        // The generator prefab carries a trigger box 1 wide and 30 high.
        Box(slide.generator, 1, 30, true);
        // The three coin prefabs score 1, 2 and 5.
        GameObject[] coins = { Coin("Bronze Coin", 1), Coin("Silver Coin", 2), Coin("Gold Coin", 5) };
        GameObject tree = Engine.Prefab(new GameObject("Tree"));
        GameObject flat = Piece("Flat"), gate = Piece("Gate"), ramp = Piece("Ramp");
        GameObject spikes = Piece("Spikes");
        // The spike sits 2 up in its piece, above the ground at 1, as a 1 by 1 trigger doing 1
        // damage.
        Box(Make("Spike", spikes, 0, 2), 1, 1, true).AddComponent<DamageField>().Damage = 1;
        GameObject rock = Piece("Falling Rock");
        // The rock starts 24 up with direction (0, -3), and a 2 by 1 trigger holding a Cleaner
        // lies 20 below the piece's origin.
        GameObject stone = Make("Rock", rock, 0, 24);
        Box(stone, 1, 1, true).AddComponent<DamageField>().Damage = 1;
        stone.AddComponent<MovingObstacle>().dir = new Vector2(0, -3);
        Box(Make("Cleaner", rock, 0, -20), 2, 1, true).AddComponent<Cleaner>();
        GameObject bird = Piece("Bird");
        GameObject flyer = Make("Flyer", bird, 0, 9);
        BasicMovement flight = flyer.AddComponent<BasicMovement>();
        flight.dir = new Vector3(-1, 0, 0);
        flight.speed = 2;
        flyer.AddComponent<KillSoundOnDeath>().source = Source(flyer, "Wings", 1);
        Animator flap = flyer.AddComponent<Animator>();
        // A Play event is added at each whole second from 1 to 300 of the Fly clip, which is
        // played at once.
        for (int second = 1; second <= 300; second++)
        {
            flap.AddEvent("Fly", second, "Play");
        }
        flap.Play("Fly");
        flyer.AddComponent<PlaySoundOnAnimation>().sound = new AudioClip("Caw", 0.5f);
        GameObject sign = Piece("Checkpoint");
        GameObject post = Box(Make("Post", sign, 0, 3), 1, 4, true);
        GameObject flag = Make("Flag", post, 0, 3);
        // The flag starts inactive. The post's ActivationTrigger is given it, and the post also
        // carries a Wave animation trigger, a chime source and PlaySoundOnTrigger.
        flag.SetActive(false);
        post.AddComponent<ActivationTrigger>().Object = flag;
        post.AddComponent<Animator>();
        post.AddComponent<AnimationTrigger>().animationName = "Wave";
        Source(post, "Chime", 0.5f);
        post.AddComponent<PlaySoundOnTrigger>();
        // Meadow and Caves give each part a spawnRarity and their own spacing or background
        // settings. Gauntlet sets fixedSeries with all rarities at 0 over five parts: flat,
        // spikes, flat, coin ring, flat.
        slide.Biomes = new[]
        {
            new Biome { name = "Meadow", parts = new[] { Part(flat, 0), Part(Coins("Coin Line", coins, CoinController.SpawnMode.line), 0), Part(spikes, 40), Part(Coins("Coin Curve", coins, CoinController.SpawnMode.curve), 30), Part(sign, 60) }, Entrance = gate, Exit = ramp, background = tree, backgroundDistance = new Vector3(8, 0, 0), backgroundOffset = new Vector3(0, 6, 2) },
            new Biome { name = "Caves", parts = new[] { Part(flat, 0), Part(rock, 30), Part(bird, 40), Part(Coins("Coin Circle", coins, CoinController.SpawnMode.circle), 20), Part(spikes, 45) }, Entrance = gate, minDistance = 3, maxDistance = 8 },
            new Biome { name = "Gauntlet", parts = new[] { Part(flat, 0), Part(spikes, 0), Part(flat, 0), Part(Coins("Coin Ring", coins, CoinController.SpawnMode.circle), 0), Part(flat, 0) }, minDistance = 5, fixedSeries = true },
        };
    }

    /// <summary>
    /// With no parent the object is a scene root; x and y are local to the parent, and z is always
    /// 0.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        GameObject made = new GameObject(name);
        made.transform.SetParent(parent?.transform);
        made.transform.localPosition = new Vector3(x, y, 0);
        return made;
    }

    /// <summary>
    /// Each call adds one more AudioSource to the owner, carrying a placeholder clip of the given
    /// length.
    /// </summary>
    static AudioSource Source(GameObject owner, string clip, float length)
    {
        AudioSource source = owner.AddComponent<AudioSource>();
        source.clip = new AudioClip(clip, length);
        return source;
    }

    static Text Label(string name, GameObject parent, string text)
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Returns the owner instead of the collider, so calls can go on chaining on the object, as
    /// with .layer and AddComponent below.
    /// </summary>
    static GameObject Box(GameObject owner, float width, float height, bool trigger)
    {
        BoxCollider2D box = owner.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return owner;
    }

    /// <summary>
    /// Each scene builds its own AudioManager, with eight sources on one object; Program's status
    /// reads four of them as music.
    /// </summary>
    static void Audio()
    {
        GameObject owner = Make("Audio Manager");
        AudioManager audio = owner.AddComponent<AudioManager>();
        audio.mainMenu = Source(owner, "Menu Theme", 60);
        audio.inGame = Source(owner, "Game Theme", 60);
        audio.HighScore = Source(owner, "High Score Theme", 60);
        audio.ButtonSound = Source(owner, "Click", 0.2f);
        audio.OneUpSound = Source(owner, "One Up", 1);
        audio.CountDown = Source(owner, "Countdown", 3);
        audio.DeathSound = Source(owner, "Death Theme", 5);
        audio.SoundFX = Source(owner, "Effects", 1);
    }

    /// <summary>A table row: its position label, score and initials, the initials being its entry field.</summary>
    static GameObject ScoreRow()
    {
        // The row is a prefab, so it stays out of the scene until copied. Its own Text is the
        // position label that Program prints.
        GameObject row = Engine.Prefab(new GameObject("Score Row"));
        row.AddComponent<Text>();
        row.AddComponent<SetTextBasedOnHeritage>();
        ScoreRowController controller = row.AddComponent<ScoreRowController>();
        controller.ScoreField = Label("Score", row, "0");
        controller.InitialsField = Label("Initials", row, "AAA");
        // The input field shares the Initials object, so typing replaces what that label shows.
        // onValueChanged goes to ForceUpperCase and onEndEdit to SetNewScoreInitials.
        controller.InitialInputField = controller.InitialsField.gameObject.AddComponent<InputField>();
        controller.InitialInputField.onValueChanged.AddListener(controller.ForceUpperCase);
        controller.InitialInputField.onEndEdit.AddListener(controller.SetNewScoreInitials);
        return row;
    }

    static GameObject Piece(string name)
    {
        GameObject piece = Engine.Prefab(new GameObject(name));
        // Every piece carries a solid 8 by 1 Ground collider, 1 up, on GroundLayer; Box returns
        // the Ground object, so the layer is set on it.
        Box(Make("Ground", piece, 0, 1), 8, 1, false).layer = GroundLayer;
        return piece;
    }

    static SlidePart Part(GameObject part, float rarity)
    {
        // The rarity goes to spawnRarity.
        return new SlidePart { part = part, spawnRarity = rarity };
    }

    static GameObject Coin(string name, int score)
    {
        GameObject coin = Engine.Prefab(new GameObject(name));
        // The coin is a trigger circle of radius 0.3. It gets a coin sound source and a CoinGrab
        // holding its score.
        coin.AddComponent<CircleCollider2D>().isTrigger = true;
        coin.GetComponent<CircleCollider2D>().radius = 0.3f;
        Source(coin, "Coin", 0.3f);
        coin.AddComponent<CoinGrab>().score = score;
        return coin;
    }

    static GameObject Coins(string name, GameObject[] coins, CoinController.SpawnMode mode)
    {
        GameObject piece = Piece(name);
        // The coin group sits 1.5 up, just above the piece's Ground at 1. Its curve rises from 0
        // to 1 at the middle and falls back to 0.
        CoinController group = Make("Coins", piece, 0, 1.5f).AddComponent<CoinController>();
        group.Coins = coins;
        group.spawnMode = mode;
        group.coinDistance = new Vector2(1, 0.5f);
        group.spawnCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        return piece;
    }
}
