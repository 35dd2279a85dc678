using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job of the game, through the scene that the start builds and the stand-in's frames, then
/// the rules those jobs rest on.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Treats each frame as 0.02 seconds and rounds, so Run(1f) steps 50 frames, Run(1.02f) 51 and
    /// Run(0.04f) 2.
    /// </summary>
    private static void Run(float seconds)
    {
        for (int frame = 0; frame < Math.Round(seconds / 0.02f); frame++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// Checks the condition before each frame and stops after 2000 frames even if it never holds,
    /// without failing. It returns the game time that passed, so callers assert on the time as well
    /// as the outcome.
    /// </summary>
    private static float RunUntil(Func<bool> done)
    {
        float start = Time.time;
        for (int frame = 0; frame < 2000 && !done(); frame++)
        {
            Engine.Frame();
        }
        return Time.time - start;
    }

    /// <summary>
    /// The frame before StartGame lets the scene set itself up first, and the frame after lets the
    /// started game take its first step.
    /// </summary>
    private static Scene Started()
    {
        Scene scene = Scene.Build();
        Engine.Frame();
        scene.menu.StartGame();
        Engine.Frame();
        return scene;
    }

    /// <summary>
    /// Matches on the direct parent only, so objects nested deeper under the parent are not
    /// counted.
    /// </summary>
    private static GameObject[] Under(Transform parent, string name)
    {
        return Engine.All.Where(o => o.transform.parent == parent && o.name == name).ToArray();
    }

    [Fact]
    public void PlayRunsTheIntroIntoStartGame()
    {
        Scene scene = Scene.Build();
        Engine.Frame();
        // The tutorial hides the menu buttons and logo at once, before any frame runs.
        scene.menu.StartTutorial();
        Assert.False(scene.menuButtons.activeSelf || scene.logo.activeSelf);
        Run(1f);
        // Half a second's worth of alpha after one second: the sky fades in over about two seconds
        // and is opaque by 2.02 seconds.
        Assert.InRange(scene.sky.color.a, 0.45f, 0.55f);
        Run(1.02f);
        Assert.Equal(1f, scene.sky.color.a);
        int typed = scene.tutText.text.Length;
        Run(0.2f);
        // 0.2 seconds is 10 frames, and the test expects exactly 10 more characters, one per
        // frame.
        Assert.Equal(typed + 10, scene.tutText.text.Length);
        RunUntil(() => scene.tutText.text.EndsWith("King Harlaus"));
        // Once the text is fully typed, the game bars appear about four seconds later, with the
        // tutorial text faded to transparent and its object switched off.
        Assert.InRange(RunUntil(() => scene.panicBar.activeSelf), 3.95f, 4.1f);
        Assert.Equal(0f, scene.tutText.color.a);
        Assert.True(scene.warBar.activeSelf && scene.texts.activeSelf && scene.indicators.activeSelf && scene.incrementDecrement.activeSelf);
        Assert.True(scene.catapultManager.activeSelf && scene.catapultManager2.activeSelf);
        Assert.True(scene.resources.enabled && scene.bars.enabled && scene.gameManager.GetComponent<WarriorSpawn>().enabled);
        Assert.False(scene.tutText.gameObject.activeSelf);
    }

    [Fact]
    public void ExitEndsTheLoop()
    {
        Scene scene = Scene.Build();
        // The line after exit must leave the menu shown, so reading stops at exit.
        Program.Run(scene, new StringReader("exit\nplay\n"), new StringWriter());
        Assert.True(Application.quitRequested);
        Assert.True(scene.menuButtons.activeSelf);
    }

    [Fact]
    public void PlusAndMinusMoveOneVillagerAndItsIndicator()
    {
        Scene scene = Started();
        float war = scene.bars.warBar.fillAmount;
        Run(1f);
        Assert.True(scene.bars.warBar.fillAmount < war);
        // An argument of 1 adds a villager to the task and 0 takes one away. Soldiers start at 2
        // and the free count at 2, so this gives 3 soldiers and 1 free.
        scene.resources.UpdateSoldierTask(1);
        Assert.Equal(3, scene.resources.GetSoldierTask());
        Assert.Equal("1", scene.freeVillagerText.text);
        Assert.True(scene.indicatorRows[0][3].enabled);
        // With the starting crew the war bar falls, and with a third soldier it rises.
        war = scene.bars.warBar.fillAmount;
        Run(1f);
        Assert.True(scene.bars.warBar.fillAmount > war);
        scene.resources.UpdateCrownTask(0);
        Assert.Equal(1, scene.resources.GetCrownTask());
        Assert.Equal("2", scene.freeVillagerText.text);
        Assert.False(scene.indicatorRows[3][2].enabled);
    }

    [Fact]
    public void TasksStayWithinZeroAndFourAndNeedAFreeVillager()
    {
        // Every task starts at 2 with 2 villagers free. Bread goes to 3 and then 4 (free 0), faith
        // drops to 1 (free 1), and the third bread add is refused at the cap, leaving free at 1.
        ResourceData resources = Started().resources;
        resources.UpdateBreadTask(1);
        resources.UpdateBreadTask(1);
        resources.UpdateFaithTask(0);
        resources.UpdateBreadTask(1);
        Assert.Equal(4, resources.GetBreadTask());
        Assert.Equal(1, resources.GetFreeVillagerNumber());
        // The crown add takes the last free villager, so the soldier add is refused and soldiers
        // stay at 2.
        resources.UpdateCrownTask(1);
        resources.UpdateSoldierTask(1);
        Assert.Equal(2, resources.GetSoldierTask());
        Assert.Equal(0, resources.GetFreeVillagerNumber());
        // Faith goes from 1 to 0, and the second removal is refused at 0, so only one villager
        // comes back.
        resources.UpdateFaithTask(0);
        resources.UpdateFaithTask(0);
        Assert.Equal(0, resources.GetFaithTask());
        Assert.Equal(1, resources.GetFreeVillagerNumber());
    }

    [Fact]
    public void PanicEventShowsAFadingPopupAndLowersTheBar()
    {
        Scene scene = Started();
        // With both catapults off, only panic events can change the panic bar.
        scene.catapultManager.SetActive(false);
        scene.catapultManager2.SetActive(false);
        float before = 0f;
        Assert.InRange(RunUntil(() =>
        {
            bool shown = Engine.All.Any(o => o.transform.parent == scene.feedbackParent);
            // Keeps the panic fill from the frame before the pop-up appears, so the drop can be
            // measured against it.
            before = shown ? before : scene.bars.panicBar.fillAmount;
            return shown;
        }), 4.75f, 4.85f);
        GameObject popUp = Engine.All.Single(o => o.transform.parent == scene.feedbackParent);
        // Pop-ups are named like "Icon1"; the character after "Icon" is the task index, and the
        // test expects 1 to 3.
        int task = popUp.name[4] - '0';
        Assert.InRange(task, 1, 3);
        Assert.Equal(scene.bars.targetPos[task].localPosition.x, popUp.transform.localPosition.x);
        int drop = int.Parse(Regex.Match(popUp.transform.GetChild(1).GetComponent<Text>().text, "^-(\\d+) PANIC!$").Groups[1].Value);
        Assert.InRange(drop, 3, 9);
        // A drop of N lowers the bar by N/34; for example, -6 PANIC! takes 6/34 ≈ 0.176 off.
        Assert.Equal(before - drop / 34f, scene.bars.panicBar.fillAmount, 0.0001f);
        Color colour = scene.bars.panicBar.color;
        // Red tracks the fill and green is the rest: at fill 0.4, red is 102 and green 153 out of
        // 255.
        Assert.Equal(Mathf.RoundToInt(scene.bars.panicBar.fillAmount * 255), Mathf.RoundToInt(colour.r * 255));
        Assert.Equal(255, Mathf.RoundToInt(colour.r * 255) + Mathf.RoundToInt(colour.g * 255));
        float y = popUp.transform.localPosition.y;
        Run(1.5f);
        Assert.InRange(popUp.transform.GetChild(0).GetComponent<Image>().color.a, 0.45f, 0.55f);
        // Over 1.5 seconds the pop-up's icon is half faded and the pop-up has risen by about 0.75;
        // it is gone by 3.02 seconds.
        Assert.InRange(popUp.transform.localPosition.y - y, 0.7f, 0.8f);
        Run(1.52f);
        Assert.False(popUp.activeInHierarchy);
    }

    [Fact]
    public void FewerWorkersMakeATasksPanicEventLikelier()
    {
        Scene scene = Started();
        // Leaves bread with 0 workers and faith and crown with 3 each, using up both free
        // villagers.
        scene.resources.UpdateBreadTask(0);
        scene.resources.UpdateBreadTask(0);
        scene.resources.UpdateFaithTask(1);
        scene.resources.UpdateCrownTask(1);
        for (int i = 0; i < 300; i++)
        {
            // Calls the panic step directly 300 times, with no frames in between.
            scene.bars.UpdatePanicLevel();
        }
        GameObject[] popUps = Engine.All.Where(o => o.transform.parent == scene.feedbackParent).ToArray();
        GameObject[] bread = popUps.Where(o => o.name == "Icon1").ToArray();
        // Bread, now without workers, must make 160 to 240 of the pop-ups and drop only 1 to 3
        // each; the other tasks drop 4 to 12.
        Assert.InRange(bread.Length, 160, 240);
        Assert.All(bread, o => Assert.Matches("^-[1-3] PANIC!$", o.transform.GetChild(1).GetComponent<Text>().text));
        Assert.All(popUps.Except(bread), o => Assert.Matches("^-([4-9]|1[0-2]) PANIC!$", o.transform.GetChild(1).GetComponent<Text>().text));
    }

    [Fact]
    public void WarBarFollowsTheSoldiersAndAFullBarWins()
    {
        Scene scene = Started();
        scene.resources.UpdateSoldierTask(1);
        scene.resources.UpdateSoldierTask(1);
        float war = scene.bars.warBar.fillAmount;
        Run(1f);
        // With 4 soldiers, one second raises the war bar by 3 × 1.6 / 500 = 0.0096.
        Assert.Equal(war + 3 * 1.6f / 500, scene.bars.warBar.fillAmount, 0.0001f);
        Assert.Equal(Mathf.RoundToInt(scene.bars.warBar.fillAmount * 255), Mathf.RoundToInt(scene.bars.warBar.color.r * 255));
        // Two frames from almost full are enough to reach 1 and win.
        scene.bars.warBar.fillAmount = 0.9999f;
        Run(0.04f);
        Assert.True(scene.winLosePanel.activeSelf);
        Assert.Equal("You survived!", scene.panelText.text);
        Assert.False(scene.bars.enabled);
        Image panel = scene.winLosePanel.GetComponent<Image>();
        Assert.Equal(1f, panel.color.r);
        float alpha = panel.color.a;
        Run(0.5f);
        // After winning, the time scale drops below 1 while the panel and its text fade in.
        Assert.True(Time.timeScale < 1f && panel.color.a > alpha && scene.panelText.color.a > 0f);
    }

    [Fact]
    public void AnEmptyWarBarOrAFullPanicBarLoses()
    {
        Scene scene = Started();
        // One frame after the war bar empties, the panel shows the war loss with a red of 0,
        // unlike the win panel's red of 1.
        scene.bars.warBar.fillAmount = 0f;
        Engine.Frame();
        Assert.Equal("You have lost the war.", scene.panelText.text);
        Assert.Equal(0f, scene.winLosePanel.GetComponent<Image>().color.r);
        // A fresh scene keeps the first loss from carrying over into the panic check.
        scene = Started();
        scene.bars.panicBar.fillAmount = 1f;
        Engine.Frame();
        Assert.StartsWith("You have lost your control!", scene.panelText.text);
        Assert.True(scene.winLosePanel.activeSelf);
    }

    [Fact]
    public void CatapultsFireOnTheArcAndReachATarget()
    {
        Scene scene = Started();
        // The first volley comes about 1.5 seconds in, and one more frame is needed before both
        // shots are found.
        Assert.InRange(RunUntil(() => Under(scene.bulletParent, "Shot").Length > 0), 1.49f, 1.53f);
        Engine.Frame();
        GameObject[] shots = Under(scene.bulletParent, "Shot");
        Assert.Equal(2, shots.Length);
        foreach (GameObject shot in shots)
        {
            Vector2 velocity = shot.GetComponent<Rigidbody2D>().velocity;
            // Each shot flies toward the middle: a shot left of x = 0 moves right.
            Assert.Equal(shot.transform.position.x < 0f, velocity.x > 0f);
            Assert.InRange(velocity.y / Mathf.Abs(velocity.x), 1.7f, 1.74f);
        }
        Vector3[] last = new Vector3[2];
        RunUntil(() =>
        {
            for (int i = 0; i < 2; i++)
            {
                // Keeps the last position each shot had while active, since a spent shot is
                // deactivated where it landed.
                last[i] = shots[i].activeInHierarchy ? shots[i].transform.position : last[i];
            }
            return !shots.Any(s => s.activeInHierarchy);
        });
        // Every shot must end within 25 units of some target on both axes.
        Assert.All(last, p => Assert.Contains(scene.targets, t => Mathf.Abs(t.transform.position.x - p.x) < 25f && Mathf.Abs(t.transform.position.y - p.y) < 25f));
    }

    [Fact]
    public void AShotFacesItsFlightBurnsShakesAndCanBeFlung()
    {
        Scene scene = Scene.Build();
        Engine.Frame();
        scene.menu.StartGame();
        scene.catapultManager2.SetActive(false);
        Engine.Frame();
        // With the bars component off, the only change the test expects in the panic fill is the
        // hit's.
        scene.bars.enabled = false;
        Vector3 rest = scene.mainCamera.transform.position;
        RunUntil(() => Under(scene.bulletParent, "Shot").Length > 0);
        scene.catapultManager.transform.GetChild(0).gameObject.SetActive(false);
        Run(0.04f);
        GameObject shot = Under(scene.bulletParent, "Shot")[0];
        Vector2 velocity = shot.GetComponent<Rigidbody2D>().velocity;
        // A rotation about z alone has z = sin(angle/2), so a shot moving at 60° should have z =
        // sin 30° = 0.5.
        Assert.Equal(Mathf.Atan2(velocity.y, velocity.x) / 2, (float)Math.Asin(shot.transform.rotation.z), 0.01f);
        float before = 0f;
        RunUntil(() =>
        {
            bool burning = Under(scene.bulletParent, "Fire").Length > 0;
            before = burning ? before : scene.bars.panicBar.fillAmount;
            return burning;
        });
        GameObject fire = Under(scene.bulletParent, "Fire")[0];
        // Scaled by 40, the added panic must be 1 or 2, so a hit adds 1/40 or 2/40 of the bar.
        float added = (scene.bars.panicBar.fillAmount - before) * 40;
        Assert.True(Math.Abs(added - 1f) < 0.001f || Math.Abs(added - 2f) < 0.001f);
        Assert.False(shot.activeInHierarchy);
        Vector3 shaken = scene.mainCamera.transform.position;
        // On impact the camera is shaken off rest by at most 0.1 on each axis, it is back after
        // 0.24 seconds, and the fire is gone 0.5 seconds after that.
        Assert.True(shaken.x != rest.x && Mathf.Abs(shaken.x - rest.x) <= 0.1f && Mathf.Abs(shaken.y - rest.y) <= 0.1f);
        Run(0.24f);
        Assert.Equal(rest.x, scene.mainCamera.transform.position.x);
        Run(0.5f);
        Assert.False(fire.activeInHierarchy);

        scene.catapultManager2.SetActive(true);
        RunUntil(() => Under(scene.bulletParent, "Shot").Length > 0);
        Engine.Frame();
        shot = Under(scene.bulletParent, "Shot")[0];
        Input.mousePosition = shot.transform.position - scene.mainCamera.transform.position;
        Input.mouseHeld = true;
        Engine.Frame();
        // Dragging 50 units right before release should add about 200 to the shot's x velocity.
        Input.mousePosition += new Vector3(50f, 0f, 0f);
        Input.mouseHeld = false;
        float speed = shot.GetComponent<Rigidbody2D>().velocity.x;
        Run(0.04f);
        Assert.InRange(shot.GetComponent<Rigidbody2D>().velocity.x - speed, 199f, 201f);
    }

    [Fact]
    public void CameraShakeStandsOffRestForItsDuration()
    {
        Scene scene = Scene.Build();
        Engine.Frame();
        Vector3 rest = scene.mainCamera.transform.position;
        // Four frames (0.08 seconds) stay inside the 0.1-second shake, with z left untouched;
        // after three more frames the camera is back at rest.
        CameraShake.Shake(0.1f, 5f);
        for (int frame = 0; frame < 4; frame++)
        {
            Engine.Frame();
            Vector3 offset = scene.mainCamera.transform.position - rest;
            Assert.True(offset.x != 0f && Mathf.Abs(offset.x) <= 5f && Mathf.Abs(offset.y) <= 5f && offset.z == 0f);
        }
        Run(0.06f);
        Assert.Equal(rest.x, scene.mainCamera.transform.position.x);
        Assert.Equal(rest.y, scene.mainCamera.transform.position.y);
    }

    [Fact]
    public void WarriorsComeAtTheSoldiersIntervalAndMarchLeft()
    {
        Scene scene = Started();
        // With the starting 2 soldiers, the first warrior comes about 3 seconds in and faces left
        // (negative x scale).
        Assert.InRange(RunUntil(() => Under(scene.warriorParent, "Warrior").Length > 0), 2.98f, 3.06f);
        GameObject warrior = Under(scene.warriorParent, "Warrior")[0];
        Assert.Equal(-200f, warrior.transform.localScale.x);
        Run(1f);
        // After one second the warrior must be at x ≈ 800.
        Assert.Equal(800f, warrior.transform.position.x, 0.5f);
        // A third soldier shortens the next spawn to about 2 seconds, and the first warrior is
        // gone 2.1 seconds later.
        scene.resources.UpdateSoldierTask(1);
        Assert.InRange(RunUntil(() => Under(scene.warriorParent, "Warrior").Length > 1), 1.98f, 2.06f);
        Run(2.1f);
        Assert.False(warrior.activeInHierarchy);
    }

    [Fact]
    public void VillagersWalkAndStopToDrink()
    {
        Scene scene = Scene.Build();
        GameObject villager = scene.villagers[0];
        Animator animator = villager.GetComponent<Animator>();
        Engine.Frame();
        float x = villager.transform.position.x;
        Engine.Frame();
        float step = villager.transform.position.x - x;
        // Villagers walk 1.2 units per frame, and the sign of their x scale is opposite to their
        // direction.
        Assert.Equal(1.2f, Mathf.Abs(step), 0.001f);
        Assert.Equal(step > 0 ? -300f : 300f, villager.transform.localScale.x);
        RunUntil(() => animator.state != "VillagerWalkAnim");
        // The first stop must come between 8 and 30.1 seconds into the game.
        Assert.InRange(Time.time, 8f, 30.1f);
        x = villager.transform.position.x;
        // The stop lasts about one second, and the villager does not move during it.
        Assert.InRange(RunUntil(() => animator.state == "VillagerWalkAnim"), 0.98f, 1.06f);
        Assert.Equal(x, villager.transform.position.x);
    }

    [Fact]
    public void LightSwingsBetween1130And1150()
    {
        Scene scene = Scene.Build();
        float low = 2000f, high = 0f;
        // 300 frames cover 6 seconds, and both ends of the swing must be reached exactly.
        for (int frame = 0; frame < 300; frame++)
        {
            Engine.Frame();
            low = Math.Min(low, scene.lightObject.transform.localPosition.x);
            high = Math.Max(high, scene.lightObject.transform.localPosition.x);
        }
        Assert.Equal(1130f, low);
        Assert.Equal(1150f, high);
    }

    [Fact]
    public void AwakeSetsTheCursor()
    {
        Scene scene = Scene.Build();
        // The cursor is set on the first frame, before any game starts.
        Engine.Frame();
        Assert.Same(scene.cursorTexture, Cursor.current);
    }
}
