// The game's scenes and prefabs, built in code in place of the editor's scene files: only the
// objects that the scripts find by name or are wired to, with blank placeholder sprites.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene and prefab in code, so the game's scripts find the objects they look up by
/// name or tag, and the fields they need are filled. Register maps each scene name to a builder
/// that Engine.LoadNow calls on every load, and stores the prefab objects as resources. Builders
/// create objects with Make and attach components through small helpers. Buttons go through
/// Host.AddButton so the host can press them by name. Positions are in world units of an
/// orthographic camera whose view is 10.8 by 19.2 units; blocks are cell wide, and every sprite is
/// a blank picture named after what it stands for.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Block size and grid spacing in world units; nine cells span 10.8 units, the full width of
    /// the view and of the floors.
    /// </summary>
    const float cell = 1.2f;

    /// <summary>
    /// This must run before the first LoadNow. Scenes are stored as builder actions, so each load
    /// builds fresh objects.
    /// </summary>
    public static void Register()
    {
        Engine.scenes["MainMenu"] = MainMenu;
        Engine.scenes["Settings"] = Settings;
        Engine.scenes["Tutorial"] = Tutorial;
        Engine.scenes["LevelMode"] = LevelMode;
        Engine.scenes["InfinityMode"] = InfinityMode;
        // Resources.Add takes each prefab's whole hierarchy out of the loaded objects and their
        // scripts out of the frame loop, so prefabs never run and survive scene loads.
        Resources.Add("GridElement", GridElement());
        Resources.Add("Blox", Blox("Blox", "veg"));
        Resources.Add("BloxFruits", Blox("BloxFruits", "fruit"));
        Resources.Add("Triblox", Triblox("Triblox", "veg"));
        Resources.Add("TribloxFruits", Triblox("TribloxFruits", "fruit"));
        Resources.Add("TribloxTutorial", Triblox("TribloxTutorial", "veg"));
        Resources.Add("FlyCombo", FlyItem("FlyCombo"));
        Resources.Add("FlyScore10", FlyItem("FlyScore10"));
    }

    /// <summary>
    /// Every object here is made through this method; passing active false makes an object start
    /// hidden, as ConfirmButtons does.
    /// </summary>
    public static GameObject Make(string name, float x, float y, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The text sits on its own object; Host.Show prints it only while that object is active and
    /// the text is not empty.
    /// </summary>
    static Text Label(string name, string text = "", Transform parent = null)
    {
        Text label = Add<Text>(Make(name, 0, 0, parent));
        label.text = text;
        return label;
    }

    static SpriteRenderer Picture(string name, float x, float y, Transform parent = null, bool active = true)
    {
        SpriteRenderer picture = Add<SpriteRenderer>(Make(name, x, y, parent, active));
        picture.sprite = new Sprite(name);
        return picture;
    }

    /// <summary>
    /// Trigger boxes are used for sensors and for grid and matrix cells; solid boxes are used for
    /// blocks, pieces and floors.
    /// </summary>
    static BoxCollider2D Box(GameObject go, float width, float height, bool trigger, float offset_x = 0, float offset_y = 0)
    {
        BoxCollider2D box = Add<BoxCollider2D>(go);
        box.size = new Vector2(width, height);
        box.offset = new Vector2(offset_x, offset_y);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// For example, Sprites("veg", 7) gives veg0 to veg6.
    /// </summary>
    static List<Sprite> Sprites(string prefix, int count)
    {
        return Enumerable.Range(0, count).Select(i => new Sprite(prefix + i)).ToList();
    }

    /// <summary>
    /// 0-6 blocks, 7-10 arrows, 11 the block that matches any picture.
    /// </summary>
    static List<Sprite> BlockSprites(string set)
    {
        // This gives 12 sprites in all, so a block type from 0 to 11 indexes it, the same range
        // Host.Show prints as 0-9, A and B.
        return Sprites(set, 7).Concat(Arrows()).Append(new Sprite("any")).ToList();
    }

    /// <summary>
    /// The four arrows, pictures 7-10.
    /// </summary>
    static List<Sprite> Arrows()
    {
        // The sprites are named arrow0 to arrow10 and the first seven are dropped, so the arrows
        // are named arrow7 to arrow10, matching their block indexes.
        return Sprites("arrow", 11).Skip(7).ToList();
    }

    /// <summary>
    /// The object named GameControl with its sound and the scene's controlling script.
    /// </summary>
    static T GameControl<T>() where T : MonoBehaviour
    {
        // The AudioSource goes on the same object as the controlling script.
        GameObject control = Make("GameControl", 0, 0);
        Add<AudioSource>(control);
        return Add<T>(control);
    }

    static List<Color> Colors(int count)
    {
        // The colours fade from yellow toward red; Colors(4) has green values 1, 0.75, 0.5 and
        // 0.25.
        return Enumerable.Range(0, count).Select(i => new Color(1, 1f - i / (float)count, 0)).ToList();
    }

    static (Camera main, Camera gui) Cameras()
    {
        // The tag lets Camera.main find this camera, and the name lets Host.ToScreen find it. A
        // size of 9.6 maps 1920 pixels to 19.2 units, 100 pixels per unit, so world (1.2, 0) is
        // pixel (660, 960).
        GameObject main = Make("MainCamera", 0, 0);
        main.tag = "MainCamera";
        main.transform.localPosition = new Vector3(0, 0, -10);
        Camera main_camera = Add<Camera>(main);
        main_camera.orthographicSize = 9.6f;
        // The GUI camera has no tag, so Camera.main never returns it.
        Camera gui_camera = Add<Camera>(Make("GUICamera", 0, 0));
        gui_camera.transform.localPosition = new Vector3(0, 0, -10);
        gui_camera.orthographicSize = 9.6f;
        return (main_camera, gui_camera);
    }

    static void MainMenu()
    {
        Cameras();
        Label("GameLevel");
        LevelButtonScript next = LevelArrow("next_level", 2.4f, LevelButtonScript.ButtonType.next);
        LevelButtonScript prev = LevelArrow("prev_level", -2.4f, LevelButtonScript.ButtonType.prev);
        // Each level arrow is given the other's sprite, so either script can reach its partner.
        next.another_button = prev.button_sprite;
        prev.another_button = next.button_sprite;
        GameObject control = Make("MainMenuControl", 0, 0);
        Add<AudioSource>(control);
        MainMenuControl menu = Add<MainMenuControl>(control);
        menu.rank_colors = Colors(7);
        menu.overlay_plate_levels_white = Make("overlay_plate_levels_white", 0, 0);
        menu.overlay_plate_white = Make("overlay_plate_white", 0, 0);
        Label("TotalScore");
        Label("GameRank");
        Picture("RankStar", 0, 6);
        Label("GameModes");
        // GameModesText is a child of its button, so it is shown and hidden together with it.
        Label("GameModesText", "", Host.AddButton("GameModesButton", menu.GameModeButtonPress).transform);
        Host.AddButton("Settings", menu.SettingsButtonPress);
        Host.AddButton("Play", menu.PlayButtonPress);
        Text play_text = Label("PlayText");
        // The script gets three texts to choose from and the Text it writes into.
        LanguageScript language = Add<LanguageScript>(play_text.gameObject);
        language.multi_text = new List<string> { "play", "играть", "开始" };
        language.this_text = play_text;
        Add<ScaleAnim>(Picture("PlayGlow", 0, 0).gameObject).transform.localScale = new Vector3(0.75f, 0.75f, 1);
        RankStarsScript rank = Add<RankStarsScript>(Picture("RankStars", 0, 4).gameObject);
        // There are 60 star sprites, stars0 to stars59.
        rank.stars_1_100 = Sprites("stars", 60);
        Label("CurrentLevelText");
        Label("CurrentRankText");
        Label("CurrentHighScore");
        Add<MainMenuScript>(Make("MainMenu", 0, 0));
        // The floor is 1 unit tall and centred at -8.3, so its top is at -7.8. IdleBlox, centred
        // at -7.2 and one cell tall, has its bottom at -7.8 and starts resting on it.
        Box(Make("MenuFloor", 0, -8.3f), 10.8f, 1, false);
        GameObject idle = Picture("IdleBlox", -3.6f, -7.2f).gameObject;
        Add<Rigidbody2D>(idle);
        Box(idle, cell, cell, false);
        Add<ObjectsIdleAnimate>(idle);
        GameObject crack = Make("BloxCrack", 2.4f, -7.2f);
        Add<AudioSource>(crack).clip = new AudioClip();
        BloxCrackScript burst = Add<BloxCrackScript>(crack);
        // There are four 0.5-unit quarters, offset by 0.3 around the burst's centre, filled in the
        // order top-left, top-right, bottom-left, bottom-right, then assigned to crack1 to crack4
        // in that order. Their mass of 100 and solid boxes make them physical fragments.
        Rigidbody2D[] fragments = new[] { (-0.3f, 0.3f), (0.3f, 0.3f), (-0.3f, -0.3f), (0.3f, -0.3f) }.Select((offset, i) =>
        {
            GameObject fragment = Picture("BloxCrack" + (i + 1), 2.4f + offset.Item1, -7.2f + offset.Item2, crack.transform).gameObject;
            fragment.tag = "BloxCrack";
            Box(fragment, 0.5f, 0.5f, false);
            Rigidbody2D body = Add<Rigidbody2D>(fragment);
            body.mass = 100;
            return body;
        }).ToArray();
        (burst.crack1, burst.crack2, burst.crack3, burst.crack4) = (fragments[0], fragments[1], fragments[2], fragments[3]);
    }

    static LevelButtonScript LevelArrow(string name, float x, LevelButtonScript.ButtonType type)
    {
        // Both level arrows sit at y -2 and are scaled by 1.3; MainMenu places them at x 2.4 and
        // -2.4.
        SpriteRenderer arrow = Picture(name, x, -2);
        arrow.transform.localScale = new Vector3(1.3f, 1.3f, 1);
        LevelButtonScript button = Add<LevelButtonScript>(arrow.gameObject);
        button.buttonType = type;
        button.button_sprite = arrow;
        return button;
    }

    static void Settings()
    {
        Cameras();
        SettingsScript settings = Add<SettingsScript>(Make("SettingsControl", 0, 0));
        Label("GameVersionText");
        settings.BlocksSet = Label("BlocksSet").gameObject;
        // The two set pictures are 12 units apart under blocks_list, a child of BlocksSet.
        Transform list = Make("blocks_list", 0, 0, settings.BlocksSet.transform).transform;
        Picture("vegetables", 0, 0, list);
        Picture("fruits", 12, 0, list);
        // The set arrows mirror the level arrows at x ±3.6 and y 2, and each is linked to the
        // other's sprite.
        BlocksSetScript next = SetArrow("next_set", 3.6f, BlocksSetScript.ButtonType.next, settings.BlocksSet.transform);
        BlocksSetScript prev = SetArrow("prev_set", -3.6f, BlocksSetScript.ButtonType.prev, settings.BlocksSet.transform);
        next.another_button = prev.button_sprite;
        prev.another_button = next.button_sprite;
        settings.SettingsButtons = Make("SettingsButtons", 0, 0);
        Host.AddButton("Back", settings.BackButtonPress, settings.SettingsButtons.transform);
        Host.AddButton("Erase", settings.EraseProgress, settings.SettingsButtons.transform);
        // ConfirmButtons starts inactive, so Yes and No are neither printed nor pressable until a
        // script shows it.
        settings.ConfirmButtons = Make("ConfirmButtons", 0, 0, null, false);
        Host.AddButton("Yes", settings.YesButton, settings.ConfirmButtons.transform);
        Host.AddButton("No", settings.NoButton, settings.ConfirmButtons.transform);
    }

    static BlocksSetScript SetArrow(string name, float x, BlocksSetScript.ButtonType type, Transform parent)
    {
        SpriteRenderer arrow = Picture(name, x, 2, parent);
        arrow.transform.localScale = new Vector3(1.3f, 1.3f, 1);
        BlocksSetScript button = Add<BlocksSetScript>(arrow.gameObject);
        button.buttonType = type;
        button.button_sprite = arrow;
        return button;
    }

    /// <summary>
    /// The grid, the blocks' container and the floor under the grid, whose top is at y -7.8.
    /// </summary>
    static void Field()
    {
        // SetGridElement is called while the scene is built, before any script's Start runs.
        Add<GridBehaviourScript>(Make("GameGrid", 0, 0)).SetGridElement();
        Make("Bloxes", 0, 0);
        Box(Make("floor", 0, -8.3f), 10.8f, 1, false);
    }

    static void Tutorial()
    {
        var cameras = Cameras();
        Field();
        GameTutorialScript tutorial = GameControl<GameTutorialScript>();
        tutorial.TutorialText = Label("TutorialText");
        // The notice has a fixed text, so Host.Show prints it whenever its object is active.
        tutorial.TutorialNoticeText = Label("TutorialNoticeText", "tap to continue").gameObject;
        (tutorial.MainCamera, tutorial.GUICamera) = cameras;
        tutorial.GUICanvas = Add<CanvasScaler>(Make("GUICanvas", 0, 0));
    }

    /// <summary>
    /// The pause panel's buttons and texts shared by both play modes, and the pause button.
    /// </summary>
    static void PauseButton(GameObject control)
    {
        // The pause button sits near the top-right corner (the view's top edge is y 9.6) and is
        // linked to the scene's control object.
        GameObject pause = Picture("PauseButton", 4.5f, 8.8f).gameObject;
        pause.transform.localScale = new Vector3(1.2f, 1.2f, 1);
        Add<PauseButtonScript>(pause).game_control = control;
        Make("overlay_pause", 0, 0);
    }

    static ComboBonusScript ComboBonus()
    {
        SpriteRenderer button = Picture("ComboBonus", 3.0f, 8.8f);
        button.transform.localScale = new Vector3(1.2f, 1.2f, 1);
        ComboBonusScript combo = Add<ComboBonusScript>(button.gameObject);
        combo.blox_set = Sprites("veg", 7);
        combo.blox_set_fruits = Sprites("fruit", 7);
        combo.arrow_set = Arrows();
        combo.bonus_light = Picture("bonus_light", 3.0f, 8.8f, button.transform, false).gameObject;
        // Each combo_bonus_N container is an inactive child of the bonus button with one picture
        // inside; the containers are assigned below, through those pictures' parents.
        combo.c2_fruit = Picture("c2_fruit", 3.0f, 8.8f, Make("combo_bonus_2", 3.0f, 8.8f, button.transform, false).transform);
        combo.c3_fruit = Picture("c3_fruit", 3.0f, 8.8f, Make("combo_bonus_3", 3.0f, 8.8f, button.transform, false).transform);
        combo.c4_arrow = Picture("c4_arrow", 3.0f, 8.8f, Make("combo_bonus_4", 3.0f, 8.8f, button.transform, false).transform);
        combo.c5_fruit = Picture("c5_fruit", 3.0f, 8.8f, Make("combo_bonus_5", 3.0f, 8.8f, button.transform, false).transform);
        combo.combo_bonus_2 = combo.c2_fruit.transform.parent.gameObject;
        combo.combo_bonus_3 = combo.c3_fruit.transform.parent.gameObject;
        combo.combo_bonus_4 = combo.c4_arrow.transform.parent.gameObject;
        combo.combo_bonus_5 = combo.c5_fruit.transform.parent.gameObject;
        return combo;
    }

    static void LevelMode()
    {
        var cameras = Cameras();
        Field();
        GameControlScript game = GameControl<GameControlScript>();
        (game.MainCamera, game.GUICamera) = cameras;
        game.GUICanvas = Add<CanvasScaler>(Make("GUICanvas", 0, 0));
        game.figure_types = Sprites("figure", 60);
        game.figure_type = Picture("figure_type", -3.0f, 8.8f);
        game.combo_bonus = ComboBonus();
        PauseButton(game.gameObject);
        // The level buttons and texts are children of LevelInfoScreen, so deactivating that screen
        // hides them all from Host.Show and Host.Press.
        GameObject info = game.LevelInfoScreen = Make("LevelInfoScreen", 0, 0);
        Label("LevelName", "", info.transform);
        Label("LevelTask", "", info.transform);
        game.figure_type_task = Picture("figure_type_task", 0, 2, info.transform);
        Label("ButtonNextText", "", Host.AddButton("GameButtonNext", game.NextButtonAction, info.transform).transform);
        Host.AddButton("GameButtonAds", game.ShowRewardVideo, info.transform);
        Host.AddButton("GameButtonRestart", game.RestartGame, info.transform);
        Host.AddButton("GameButtonResume", game.UnPauseLevel, info.transform);
        Host.AddButton("GameButtonMenu", game.BackToMainMenu, info.transform);
        // The bonus animation's picture and numbers all start inactive at y -3.
        BonusAnimationScript bonus = Add<BonusAnimationScript>(Make("BonusAnimation", 0, -3, info.transform));
        bonus.blox_set = Sprites("veg", 7);
        bonus.blox_set_fruits = Sprites("fruit", 7);
        bonus.arrow_set = Arrows();
        bonus.cb_item_sprite = Picture("cb_item", 0, -3, bonus.transform, false);
        bonus.cb_item = bonus.cb_item_sprite.gameObject;
        bonus.cb2_number = Make("cb2_number", 0, -3, bonus.transform, false);
        bonus.cb3_number = Make("cb3_number", 0, -3, bonus.transform, false);
        bonus.cb5_bumber = Make("cb5_number", 0, -3, bonus.transform, false);
        // BonusPlace starts hidden and holds the bonus title and description.
        game.BonusPlace = Make("BonusPlace", 0, -3, info.transform, false);
        game.BonusTitle = Label("BonusTitle", "", game.BonusPlace.transform);
        game.BonusDesc = Label("BonusDesc", "", game.BonusPlace.transform);
        GameObject ads_bonus = Picture("AdsBonusButton", 1.5f, 8.8f).gameObject;
        ads_bonus.transform.localScale = new Vector3(1.2f, 1.2f, 1);
        Add<AdsBonusScript>(ads_bonus);
        Label("AdsBonusText", "", ads_bonus.transform);
        // The probe is linked to the control script as a Transform.
        game.CheckMatrix = CheckMatrix();
    }

    /// <summary>
    /// The probe of 5 × 5 cells, row by row from the top row, parked off the grid.
    /// </summary>
    static Transform CheckMatrix()
    {
        GameObject matrix = Make("CheckMatrix", 12, 12);
        CheckMatrixScript check = Add<CheckMatrixScript>(matrix);
        for (int k = 0; k < 25; k++)
        {
            // The x and y offsets run from -2 to 2 cells around (12, 12), top row first. For
            // example, k 0 is at (9.6, 14.4), k 12 at (12, 12) and k 24 at (14.4, 9.6).
            GameObject element = Picture("matrix_element_" + k, 12 + (k % 5 - 2) * cell, 12 - (k / 5 - 2) * cell, matrix.transform).gameObject;
            element.tag = "MatrixElement";
            Box(element, 0.2f, 0.2f, true);
            // figure_matrix is filled in k order, so index k is row k / 5 and column k % 5.
            check.figure_matrix.Add(Add<MatrixElementScript>(element));
        }
        return matrix.transform;
    }

    static void InfinityMode()
    {
        var cameras = Cameras();
        Field();
        GameControlInfinityScript game = GameControl<GameControlInfinityScript>();
        (game.MainCamera, game.GUICamera) = cameras;
        game.GUICanvas = Add<CanvasScaler>(Make("GUICanvas", 0, 0));
        // Four colours of speed.
        game.speed_sprites = Colors(4);
        game.combo_bonus = ComboBonus();
        PauseButton(game.gameObject);
        // The score, progress bar and speed text start at their zero state: "0", empty and "x1".
        Label("TotalScore", "0");
        Add<Image>(Make("ProgressBar", 0, 9)).fillAmount = 0;
        Label("SpeedRateText", "x1");
        Label("LevelName");
        Label("LevelTask");
        Host.AddButton("RestartButton", game.RestartGame);
        Host.AddButton("GameButtonResume", game.UnpauseLevel);
        Host.AddButton("GameButtonMenu", game.BackToMainMenu);
    }

    static GameObject GridElement()
    {
        // The grid cell prefab is tagged GridElement and has a small trigger box;
        // GridBehaviourScript instantiates it when it builds the grid.
        GameObject element = Picture("GridElement", 0, 0).gameObject;
        element.tag = "GridElement";
        Box(element, 0.2f, 0.2f, true);
        Add<GridElementScript>(element);
        return element;
    }

    static GameObject Blox(string name, string set)
    {
        GameObject blox = Picture(name, 0, 0).gameObject;
        blox.tag = "Blox";
        Add<Rigidbody2D>(blox);
        Box(blox, cell, cell, false);
        BloxBehaviour behaviour = Add<BloxBehaviour>(blox);
        // A block gets the full 12-sprite list of its set and a child blox_base picture.
        behaviour.blox_elements = BlockSprites(set);
        behaviour.blox_base = Picture("blox_base", 0, 0, blox.transform);
        return blox;
    }

    /// <summary>
    /// A column of three pictures, element1 on top, in a solid box, with the bottom sensor just
    /// under it and the side sensors just beside it. It waits unsimulated until it falls.
    /// </summary>
    static GameObject Triblox(string name, string set)
    {
        GameObject piece = Make(name, 0, 0);
        Rigidbody2D body = Add<Rigidbody2D>(piece);
        body.gravityScale = 0;
        // The solid box is 1.2 by 3.6, spanning y -1.8 to 1.8 around the piece, and the three
        // pictures sit one cell apart at 1.2, 0 and -1.2.
        Box(piece, cell, 3 * cell, false);
        // This renderer on the piece itself becomes elem_base through Pictures.
        Add<SpriteRenderer>(piece);
        Picture("element1", 0, cell, piece.transform);
        Picture("element2", 0, 0, piece.transform);
        Picture("element3", 0, -cell, piece.transform);
        // The bottom sensor spans y -2.0 to -1.8, just below the body. The side sensors are
        // centred at ±0.7 with width 0.2, so they lie just outside the half-width of 0.6, and at
        // 3.4 tall they are slightly shorter than the body.
        Sensor("sensor_bottom", 0, -1.9f, 0.6f, 0.2f, piece.transform);
        Sensor("sensor_left", -0.7f, 0, 0.2f, 3.4f, piece.transform);
        Sensor("sensor_right", 0.7f, 0, 0.2f, 3.4f, piece.transform);
        // Only the tutorial prefab gets the tutorial behaviour and a finger child; the other
        // prefabs get TribloxBehaviour.
        if (name == "TribloxTutorial")
        {
            TribloxTutorialBehaviour tutorial = Add<TribloxTutorialBehaviour>(piece);
            tutorial.triblox_elements = BlockSprites(set);
            (tutorial.elem_base, tutorial.element1, tutorial.element2, tutorial.element3) = Pictures(piece);
            (tutorial.sensor_bottom, tutorial.sensor_left, tutorial.sensor_right) = Sensors(piece);
            tutorial.finger = Add<TutorialFingerScript>(Picture("finger", 1.4f, 0, piece.transform).gameObject);
        }
        else
        {
            TribloxBehaviour triblox = Add<TribloxBehaviour>(piece);
            triblox.triblox_elements = BlockSprites(set);
            (triblox.elem_base, triblox.element1, triblox.element2, triblox.element3) = Pictures(piece);
            (triblox.sensor_bottom, triblox.sensor_left, triblox.sensor_right) = Sensors(piece);
        }
        return piece;
    }

    static (SpriteRenderer, SpriteRenderer, SpriteRenderer, SpriteRenderer) Pictures(GameObject piece)
    {
        // This takes the first three children in the transform's listing, which Triblox creates as
        // element1 to element3 before the sensors; the sensors have no renderer and fall beyond
        // index 2.
        SpriteRenderer[] pictures = piece.transform.Cast<Transform>().Select(t => t.GetComponent<SpriteRenderer>()).ToArray();
        return (piece.GetComponent<SpriteRenderer>(), pictures[0], pictures[1], pictures[2]);
    }

    static (SensorScript, SensorScript, SensorScript) Sensors(GameObject piece)
    {
        // Nulls are dropped because the element pictures and the finger have no SensorScript,
        // leaving bottom, left and right in creation order.
        SensorScript[] sensors = piece.transform.Cast<Transform>().Select(t => t.GetComponent<SensorScript>()).Where(s => s != null).ToArray();
        return (sensors[0], sensors[1], sensors[2]);
    }

    static SensorScript Sensor(string name, float x, float y, float width, float height, Transform parent)
    {
        GameObject sensor = Make(name, x, y, parent);
        Box(sensor, width, height, true);
        return Add<SensorScript>(sensor);
    }

    static GameObject FlyItem(string name)
    {
        GameObject item = Picture(name, 0, 0).gameObject;
        // The sprites are combo_x0 to combo_x5.
        Add<FlyItemsScript>(item).combo_sprites = Sprites("combo_x", 6);
        return item;
    }
}
