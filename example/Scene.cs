/*
 * Creates the scene's objects in code, adds their components and wires every reference the scripts
 * use, in the state the game starts in. At that point the menu objects are active, while the HUD
 * groups, the tutorial text, the win/lose panel and both catapult managers are inactive. Templates
 * for cloned objects sit under an inactive Prefabs holder, so they never run or collide
 * themselves. Build clears the engine first, so each call starts from an empty scene at time 0,
 * and nothing gets Awake or Start until the first Engine.Frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's one scene as the engine would load it: its objects, the scripts of src/ on them and
/// every public field wired. Prefabs sit under an inactive holder, so only their clones run.
/// </summary>
public class Scene
{
    public GameObject gameManager;
    public MenuControl menu;
    public ResourceData resources;
    public BarManagement bars;
    public GameObject panicBar, warBar, texts, indicators, incrementDecrement, catapultManager, catapultManager2;
    public GameObject menuButtons, logo, winLosePanel;
    public SpriteRenderer sky;
    public Text tutText, freeVillagerText, panelText;
    /// <summary>
    /// One row of five indicators per resource, in the order soldier, bread, faith, crown, as
    /// Create hands them to ResourceData.
    /// </summary>
    public Image[][] indicatorRows = new Image[4][];
    public Transform feedbackParent, bulletParent, warriorParent;
    public List<Collider2D> targets = new List<Collider2D>();
    public List<GameObject> villagers = new List<GameObject>();
    public GameObject mainCamera, lightObject;
    public Texture2D cursorTexture = new Texture2D();

    public static Scene Build()
    {
        Engine.Reset();
        Scene scene = new Scene();
        scene.Create();
        return scene;
    }

    private static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f, bool active = true)
    {
        GameObject gameObject = new GameObject(name, parent);
        // The position is relative to parent, so a child's world position is its parent's plus x
        // and y.
        gameObject.transform.localPosition = new Vector3(x, y, 0f);
        gameObject.SetActive(active);
        return gameObject;
    }

    private static T With<T>(GameObject gameObject, bool enabled = true) where T : Behaviour, new()
    {
        T component = gameObject.AddComponent<T>();
        component.enabled = enabled;
        return component;
    }

    private static Collider2D Box(GameObject gameObject, float size, bool isTrigger)
    {
        Collider2D box = gameObject.AddComponent<Collider2D>();
        box.size = new Vector2(size, size);
        box.isTrigger = isTrigger;
        return box;
    }

    private void Create()
    {
        // An object is active in the hierarchy only if all its parents are, so every template
        // under this inactive holder stays out of the frame loop and physics. Their clones,
        // created under other parents, do run.
        Transform prefabs = Make("Prefabs", null, 0f, 0f, false).transform;

        mainCamera = Make("Main Camera");
        // Camera.main looks the camera up by this tag, and CameraShake.Shake finds its component
        // through Camera.main.
        mainCamera.tag = "MainCamera";
        mainCamera.transform.localPosition = new Vector3(0f, 0f, -10f);
        With<Camera>(mainCamera);
        With<CameraShake>(mainCamera);

        gameManager = Make("GameManager");
        gameManager.tag = "GameManager";
        menu = With<MenuControl>(gameManager);
        // ResourceData, BarManagement and WarriorSpawn start disabled, so the frame loop sends
        // them no Start or Update until something enables them.
        resources = With<ResourceData>(gameManager, false);
        bars = With<BarManagement>(gameManager, false);
        WarriorSpawn warriorSpawn = With<WarriorSpawn>(gameManager, false);
        With<SetCursor>(gameManager).cursorTexture = cursorTexture;

        panicBar = Make("PanicBar", null, -400f, 450f, false);
        warBar = Make("WarBar", null, 400f, 450f, false);
        bars.panicBar = With<Image>(panicBar);
        bars.warBar = With<Image>(warBar);
        texts = Make("Texts", null, 0f, 0f, false);
        // Shown only while Texts is active. Status prints it in its resource line and leaves it
        // out of the general list of texts.
        freeVillagerText = With<Text>(Make("FreeVillagerText", texts.transform));
        resources.freeVillagerText = freeVillagerText;
        indicators = Make("Indicators", null, 0f, 0f, false);
        for (int row = 0; row < 4; row++)
        {
            indicatorRows[row] = new Image[5];
            for (int slot = 0; slot < 5; slot++)
            {
                // Each count starts at 2, so slots 1 and 2 start lit.
                indicatorRows[row][slot] = With<Image>(Make("Indicator" + row + slot, indicators.transform), slot == 1 || slot == 2);
            }
        }
        resources.soldierIndicators = indicatorRows[0];
        resources.breadIndicators = indicatorRows[1];
        resources.faithIndicators = indicatorRows[2];
        resources.crownIndicators = indicatorRows[3];
        incrementDecrement = Make("IncrementDecrement", null, 0f, 0f, false);

        sky = With<SpriteRenderer>(Make("BackgroundSky"));
        tutText = With<Text>(Make("TutText", null, 0f, 0f, false));
        winLosePanel = Make("WinLosePanel", null, 0f, 0f, false);
        With<Image>(winLosePanel);
        panelText = With<Text>(Make("PanelText", winLosePanel.transform));
        menuButtons = Make("MenuButtons");
        logo = Make("Logo");

        feedbackParent = Make("Feedback").transform;
        bars.feedbackParent = feedbackParent;
        for (int i = 0; i < 4; i++)
        {
            GameObject icon = Make("Icon" + i, prefabs);
            With<MoveAndFadeOut>(icon);
            With<Image>(Make("Image", icon.transform));
            With<Text>(Make("Label", icon.transform));
            bars.Icons[i] = icon;
            // Feedback targets sit at y 100 and x -450, -150, 150 and 450; for example, i = 2
            // gives -450 + 300 * 2 = 150.
            bars.targetPos[i] = Make("FeedbackTarget" + i, null, -450f + 300f * i, 100f).transform;
        }

        GameObject warrior = Make("Warrior", prefabs);
        With<WarriorMovement>(warrior);
        warriorSpawn.warriorPrefab = warrior;
        // The spawn point is (1000, -300), and clones go under Warriors, whose active children
        // Status prints.
        warriorSpawn.spawnPosition = Make("SpawnPosition", null, 1000f, -300f);
        warriorParent = Make("Warriors").transform;
        warriorSpawn.warriorParent = warriorParent;

        GameObject shot = Make("Shot", prefabs);
        // The body lets each clone fall under gravity. The target boxes are triggers and this box
        // is not, so a shot overlapping a target sends OnTriggerEnter2D to the scripts on both
        // objects.
        shot.AddComponent<Rigidbody2D>();
        Box(shot, 20f, false);
        With<DirectionSet>(shot).fireAfterHit = Make("Fire", prefabs);
        bulletParent = Make("Shots").transform;
        // The two managers mirror each other, with catapults at world x -600 - 100 = -700 and 600
        // + 100 = 700, both at y -200.
        catapultManager = MakeCatapult("CatapultManager", -600f, -100f, shot);
        catapultManager2 = MakeCatapult("CatapultManager2", 600f, 100f, shot);

        menu.panicBar = panicBar;
        menu.warBar = warBar;
        menu.Texts = texts;
        menu.indicators = indicators;
        menu.IncrementDecrement = incrementDecrement;
        menu.catapultManager = catapultManager;
        menu.catapultManager2 = catapultManager2;
        menu.backgroundSky = sky.gameObject;
        menu.tutText = tutText;
        menu.WinLosePanel = winLosePanel;
        menu.menuButtons = menuButtons;
        menu.logo = logo;

        Transform[] villagerTargets = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            // Four patrol points shared by both villagers, at y -350 and x -300, -100, 100 and
            // 300. The two villagers start at -200 and 200, between them.
            villagerTargets[i] = Make("VillagerTarget" + i, null, -300f + 200f * i, -350f).transform;
        }
        for (int i = 0; i < 2; i++)
        {
            GameObject villager = Make("Villager" + i, null, -200f + 400f * i, -350f);
            Animator animator = With<Animator>(villager);
            animator.state = "VillagerWalkAnim";
            // Walk turns to drink while VillagerDrink is true and back once it is false; the frame
            // loop applies these after Update.
            animator.AddTransition("VillagerWalkAnim", "VillagerDrinkAnim", "VillagerDrink", true);
            animator.AddTransition("VillagerDrinkAnim", "VillagerWalkAnim", "VillagerDrink", false);
            VillagerPatrol patrol = With<VillagerPatrol>(villager);
            patrol.targetPositions = villagerTargets;
            patrol.drinkAnim = new AnimationClip();
            villagers.Add(villager);
        }

        lightObject = Make("Light", null, 1140f, -118f);
        With<LightMove>(lightObject);
    }

    /// <summary>
    /// A catapult manager with one catapult at localX from its origin and its four targets, trigger boxes
    /// named Collision1 to Collision4, each 75 units below the catapult's 60 degree line: every shot then
    /// flies about 3.9 s and no arc crosses another target.
    /// </summary>
    private GameObject MakeCatapult(string name, float x, float localX, GameObject shot)
    {
        GameObject manager = Make(name, null, x, -200f, false);
        CatapultAttack catapult = With<CatapultAttack>(Make("Catapult", manager.transform, localX));
        catapult.catapultBullet = shot;
        catapult.bulletParent = bulletParent;
        float[] distances = { 40f, 80f, 140f, 240f };
        // Targets lie on the side facing the scene's centre. The left catapult (localX -100) gets
        // +1, so its targets are at localX -60, -20, 40 and 140.
        float side = localX < 0f ? 1f : -1f;
        for (int i = 0; i < 4; i++)
        {
            float distance = distances[i];
            // y is relative to the manager, whose catapult sits at local y 0. Distance 40 gives 40
            // * tan 60° - 75 ≈ -5.7, and distance 240 gives ≈ 340.7.
            GameObject target = Make("Collision" + (i + 1), manager.transform, localX + side * distance, distance * Mathf.Tan(Mathf.PI / 3f) - 75f);
            targets.Add(Box(target, 20f, true));
            catapult.targetPos[i] = target.transform;
        }
        return manager;
    }
}
