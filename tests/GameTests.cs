/*
 * Plays the game scene frame by frame and checks its behaviour through what the game exposes:
 * object names, component fields, material floats, slider values and transforms. The constructor
 * resets the shared static input and time state, loads SampleScene and runs one frame, so each
 * test starts from the same first frame. The small helpers look objects up by name, count live
 * objects, read material values, spawn zombies and press buttons. Frame counts in the tests are
 * chosen to land just before or just after an expected change.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The stand-in keeps one scene, as Unity does, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays SampleScene as the start builds it, from its first frame.</summary>
public class GameTests
{
    /// <summary>
    /// Input, the time scale and the mouse position are static and outlive a test, so they are
    /// reset before the scene loads. The single frame afterwards lets the scene's scripts run once
    /// before a test inspects or drives them.
    /// </summary>
    public GameTests()
    {
        Scenes.Register();
        Time.timeScale = 1f;
        Input.SetAxis("Horizontal", 0f);
        Input.SetAxis("Vertical", 0f);
        Input.SetKey(KeyCode.Mouse0, false);
        Input.mousePosition = new Vector3(400f, 300f, 0f);
        SceneManager.LoadScene("SampleScene");
        Engine.RunFrame();
    }

    /// <summary>
    /// Finds the object by exact name and then the component, so a renamed object or a missing
    /// component makes the lookup fail.
    /// </summary>
    static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    static Transform Team => GameObject.Find("Team").transform;
    /// <summary>
    /// Matches whole names, so spawned copies must be counted under their clone names, such as
    /// "Bullet(Clone)".
    /// </summary>
    static int Count(string name) => Engine.Live.Count(g => g.name == name);
    /// <summary>
    /// Reads a float property from the material on the zombie's child named "Plane".
    /// </summary>
    static float Material(GameObject zombie, string name) =>
        zombie.transform.Find("Plane").GetComponent<MeshRenderer>().material.GetFloat(name);

    /// <summary>
    /// Spawns the zombie prefab held by the MouseManager's MouseScript. ZombieWalk is switched off
    /// unless walking is asked for, so a static zombie stays where it is placed. One frame runs
    /// before the zombie is returned.
    /// </summary>
    static GameObject Zombie(float x, float z, bool walking = false)
    {
        var zombie = UnityEngine.Object.Instantiate(Get<MouseScript>("MouseManager").malyBozo, new Vector3(x, 0f, z), Quaternion.identity);
        zombie.GetComponent<ZombieWalk>().enabled = walking;
        Engine.RunFrame();
        return zombie;
    }

    /// <summary>
    /// Presses the button once, then runs the given number of frames so the effect can play out.
    /// </summary>
    static void Press(string button, int frames)
    {
        Input.PressButton(button);
        Engine.RunFrames(frames);
    }

    [Fact]
    public void TitleScreen_SavesTheNamePlaysAndQuits()
    {
        // Replaces the SampleScene loaded by the constructor. Play is then expected to load a
        // scene that has a Team and no Play button.
        SceneManager.LoadScene("TitleScreen");
        Get<TitleScreen>("TitleScreen").SavePlayerName("Ann");
        Assert.Equal("Ann", PlayerPrefs.GetString("PlayerName"));
        Get<Button>("Quit").onClick.Invoke();
        Assert.True(Application.isQuitting);
        Get<Button>("Play").onClick.Invoke();
        Assert.NotNull(GameObject.Find("Team"));
        Assert.Null(GameObject.Find("Play"));
    }

    [Fact]
    public void TeamMoves_AtSpeedRelativeToCameraYaw_NotWithinDeadSpace()
    {
        // An input of 0.19 is inside the dead space, so ten frames leave the team at z 0.
        Input.SetAxis("Vertical", 0.19f);
        Engine.RunFrames(10);
        Assert.Equal(0f, Team.position.z);
        Input.SetAxis("Vertical", 1f);
        Engine.RunFrames(50);
        Assert.Equal(6f, Team.position.z, 3);
        // A yaw of 90 degrees turns the same forward input onto +x. The next 50 frames should then
        // move the team 6 units along x, as they moved it 6 along z before.
        GameObject.Find("Main Camera").transform.rotation = Quaternion.Euler(45f, 90f, 0f);
        Engine.RunFrames(50);
        Assert.Equal(6f, Team.position.x, 3);
    }

    [Fact]
    public void TeamTurns45Degrees_ASecondPressWhileTurningIsDropped()
    {
        // The second press comes 5 frames into the first turn and is dropped, so after 35 frames
        // the yaw is 45 degrees, not 90.
        Press("RotateRight", 5);
        Press("RotateRight", 30);
        Assert.Equal(45f, Team.eulerAngles.y, 2);
        Press("RotateLeft", 30);
        // Taking the yaw mod 360 accepts 360 as well as 0.
        Assert.Equal(0f, Team.eulerAngles.y % 360f, 2);
        // Called directly with no frames run, the 45-degree turn is expected to be complete at
        // once.
        Get<TeamMovement>("Team").RotateTeam(true, false);
        Assert.Equal(45f, Team.eulerAngles.y, 2);
    }

    [Fact]
    public void Trench_ShowsShieldAddsStrengthZoomsOut_AndBackAgain()
    {
        // Forward input is held throughout, yet the team stays at z 0 while in the trench.
        // Entering the trench doubles the bullet strength from 10 to 20, and leaving it sets the
        // lens size to 14, not back to 20.
        Input.SetAxis("Vertical", 1f);
        Press("InTrench", 30);
        Assert.True(Get<MeshRenderer>("TrenchShield").enabled);
        Assert.Equal(20f, Get<Slider>("BulletStrengthSlider").value);
        Assert.Equal(20f, Get<Cinemachine.CinemachineVirtualCamera>("MainCineMachine").m_Lens.OrthographicSize);
        Assert.Equal(0f, Team.position.z);
        Press("InTrench", 30);
        Assert.False(Get<MeshRenderer>("TrenchShield").enabled);
        Assert.Equal(10f, Get<Slider>("BulletStrengthSlider").value);
        Assert.Equal(14f, Get<Cinemachine.CinemachineVirtualCamera>("MainCineMachine").m_Lens.OrthographicSize);
    }

    [Fact]
    public void Soldiers_RunFacingTheWay_BackLineTurnedRound()
    {
        Input.SetAxis("Vertical", 1f);
        Engine.RunFrames(50);
        var front = GameObject.Find("FrontSoldier");
        var back = GameObject.Find("BackSoldier");
        Assert.True(front.GetComponent<Animator>().GetBool("_playerWalkingForwards"));
        Assert.Equal(0f, front.transform.eulerAngles.y % 360f, 1);
        // The back soldier faces the other way, at a yaw of 180 degrees.
        Assert.Equal(180f, back.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void PlayerState_SplitsFiringByLine_AndIgnoresTheDeadSpace()
    {
        var front = Get<PlayerControl>("FrontSoldier");
        var back = Get<PlayerControl>("BackSoldier");
        // A value of 0.19 in the first place gives only Idle, which matches the dead space in the
        // movement test. A fourth argument of 1 fires from the front soldier and -1 from the back
        // one. Each soldier reports only Aiming when the sign belongs to the other line.
        Assert.Equal(new[] { "Idle" }, front.RegisterPlayerState(0.19f, 0f, 0f, 0f, false, false));
        Assert.Equal(new[] { "Running", "Aiming", "FrontFiring" }, front.RegisterPlayerState(0f, 1f, 0f, 1f, true, true));
        Assert.True(front.GetComponent<Animator>().GetBool("_playerFiring"));
        Assert.Equal(new[] { "Aiming" }, front.RegisterPlayerState(0f, 0f, 0f, -1f, true, true));
        Assert.Equal(new[] { "Aiming", "BackFiring" }, back.RegisterPlayerState(0f, 0f, 0f, -1f, true, true));
        Assert.Equal(new[] { "Aiming" }, back.RegisterPlayerState(0f, 0f, 0f, 1f, true, true));
    }

    [Fact]
    public void HoldingFire_ShootsFromTheLineOnThatSideOfTheScreen_OneBulletPer02Seconds()
    {
        Input.SetKey(KeyCode.Mouse0, true);
        // A mouse high on the screen sends bullets toward +z. Twenty frames yield two of them,
        // each with strength 10. Moving the mouse low adds two more heading toward -z, for four in
        // total.
        Input.mousePosition = new Vector3(400f, 500f, 0f);
        Engine.RunFrames(20);
        var bullets = Engine.Live.Where(g => g.name == "Bullet(Clone)").Select(g => g.GetComponent<BulletBehaviour>()).ToArray();
        Assert.Equal(2, bullets.Length);
        Assert.All(bullets, b => Assert.True(b._BulletDirection.z > 0.99f && b._bulletStrength == 10f));
        Input.mousePosition = new Vector3(400f, 100f, 0f);
        Engine.RunFrames(20);
        Assert.Equal(4, Count("Bullet(Clone)"));
        Assert.Equal(2, Engine.Live.Count(g => g.name == "Bullet(Clone)" && g.GetComponent<BulletBehaviour>()._BulletDirection.z < -0.99f));
    }

    [Fact]
    public void AutoAim_TurnsTheShooterToAZombieWithinItsFan_WhoseWidthTheSliderSets()
    {
        // The zombie stands at x 3, off the straight line ahead. With the slider at 0, 100 frames
        // of firing leave its health at 30. Widening the fan to 0.07 lets a hit land within 30
        // frames.
        var zombie = Zombie(3f, 10f).GetComponent<HealthPoints>();
        Get<Slider>("AutoAimSlider").value = 0f;
        Input.SetKey(KeyCode.Mouse0, true);
        Input.mousePosition = new Vector3(400f, 500f, 0f);
        Engine.RunFrames(100);
        Assert.Equal(30f, zombie._HealthPoints);
        Get<Slider>("AutoAimSlider").value = 0.07f;
        Engine.RunFrames(30);
        Assert.True(zombie._HealthPoints < 30f);
    }

    [Fact]
    public void ASoldierAheadOfAnAimingOne_DucksForJustOverASecond()
    {
        Input.SetKey(KeyCode.Mouse0, true);
        Input.mousePosition = new Vector3(400f, 500f, 0f);
        Engine.RunFrames(2);
        // Bodies are read in live-object order: the first two duck to 0.3 and the other two stay
        // at 1. After firing stops, the first body is still ducked at 40 frames and stands again
        // by 60.
        var bodies = Engine.Live.Where(g => g.name == "Body").Select(g => g.transform).ToArray();
        Assert.Equal(new[] { 0.3f, 0.3f, 1f, 1f }, bodies.Select(b => b.localScale.y));
        Input.SetKey(KeyCode.Mouse0, false);
        Engine.RunFrames(40);
        Assert.Equal(0.3f, bodies[0].localScale.y);
        Engine.RunFrames(20);
        Assert.Equal(1f, bodies[0].localScale.y);
    }

    [Fact]
    public void Bullet_FliesHitsAZombieForItsStrength_OrIsGoneAfter5Seconds()
    {
        var zombie = Zombie(0f, 10f).GetComponent<HealthPoints>();
        var prefab = Get<PlayerShooting>("FrontSoldier").BulletPrefab;
        // The bullet at x 0 flies into the zombie at (0, 10), costing 30 minus 7 = 23 health. The
        // bullet at x -5 misses and must be gone between frame 245 and frame 255.
        foreach (var x in new[] { 0f, -5f })
        {
            var bullet = UnityEngine.Object.Instantiate(prefab, new Vector3(x, 1.2f, 5f), Quaternion.identity).GetComponent<BulletBehaviour>();
            bullet._BulletDirection = Vector3.forward;
            bullet._BulletSpeed = 10f;
            bullet._bulletStrength = 7f;
        }
        Engine.RunFrames(25);
        Assert.Equal(23f, zombie._HealthPoints);
        Assert.Equal(1, Count("Bullet(Clone)"));
        Engine.RunFrames(220);
        Assert.Equal(1, Count("Bullet(Clone)"));
        Engine.RunFrames(10);
        Assert.Equal(0, Count("Bullet(Clone)"));
    }

    [Fact]
    public void ZombieHealth_BarFadesFrom2To5Seconds_DeathRemovesIt3SecondsLater()
    {
        var zombie = Zombie(0f, 15f);
        var health = zombie.GetComponent<HealthPoints>();
        // A hit of 10 leaves 20 of 30, so the bar shows 20/30. The bar stays fully visible at
        // frame 100 and is about half faded at frame 175.
        health.takeHit(10f);
        Assert.Equal(20f / 30f, Material(zombie, "_HPPercentage"), 4);
        Assert.Equal(1f, Material(zombie, "_VisibilityPercentage"));
        Engine.RunFrames(100);
        Assert.Equal(1f, Material(zombie, "_VisibilityPercentage"));
        Engine.RunFrames(75);
        Assert.Equal(0.5f, Material(zombie, "_VisibilityPercentage"), 1);
        // The second hit of 25 exceeds the 20 that is left. The dead zombie stops walking but
        // remains for 145 frames, then disappears within 10 more.
        health.takeHit(25f);
        Engine.RunFrames(145);
        Assert.True(zombie.GetComponent<Animator>().GetBool("hpEmpty"));
        Assert.False(zombie.GetComponent<ZombieWalk>().enabled || zombie.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled);
        Assert.Equal(1, Count("malyBozo(Clone)"));
        Engine.RunFrames(10);
        Assert.Equal(0, Count("malyBozo(Clone)"));
    }

    [Fact]
    public void Zombie_WalksTowardTheTeam()
    {
        // Walking from z 15 toward the team at the origin brings the zombie to about z 13 after 50
        // frames.
        var zombie = Zombie(0f, 15f, true);
        Engine.RunFrames(50);
        Assert.Equal(13f, zombie.transform.position.z, 1);
    }

    [Fact]
    public void ZombieReachingTheTeam_IsDestroyedAndCosts10HP_MaxHPSliderResets()
    {
        // Starting at z 6, the zombie reaches the team within 60 frames. It is removed and the
        // team drops to 40 HP. Setting the slider to 80 sets both the current and the maximum HP
        // to 80.
        Zombie(0f, 6f, true);
        Engine.RunFrames(60);
        var teamHP = Get<Team_HP>("TeamHPBar");
        Assert.Equal(0, Count("malyBozo(Clone)"));
        Assert.Equal(40f, teamHP._HP);
        Assert.Equal(0.8f, teamHP.GetComponent<MeshRenderer>().material.GetFloat("_HPPercentage"));
        Get<Slider>("MaxHPSlider").value = 80f;
        Assert.Equal(80f, teamHP._HP);
        Assert.Equal(80f, teamHP._hpMax);
    }

    [Fact]
    public void RightClickOnASpawner_NamesItAndSpawnsAWalkingOrStaticZombie()
    {
        // Each click is released after its frame, so the next frame sees a fresh press. The second
        // click, at y 179, is the one whose name is shown last.
        foreach (var y in new[] { 300f, 179f })
        {
            Input.mousePosition = new Vector3(657f, y, 0f);
            Input.SetKey(KeyCode.Mouse1, true);
            Engine.RunFrame();
            Input.SetKey(KeyCode.Mouse1, false);
        }
        Assert.Equal("Selected Object: malyGrubasButtonStatic", Get<Text>("Selection_Name").text);
        Engine.RunFrames(50);
        // Zombies are taken in live-object order. The first spawned walker has moved below x 11.5,
        // while the static one stays at (12, 0, -4) with its walking and animation switched off.
        var zombies = Engine.Live.Where(g => g.name == "malyBozo(Clone)").ToArray();
        Assert.True(zombies[0].transform.position.x < 11.5f);
        Assert.Equal(new Vector3(12f, 0f, -4f), zombies[1].transform.position);
        Assert.False(zombies[1].GetComponent<ZombieWalk>().enabled || zombies[1].GetComponent<Animator>().enabled);
    }

    [Fact]
    public void PauseButton_StopsEverything_ASecondPressGoesOn()
    {
        Input.SetAxis("Horizontal", 1f);
        var globe = GameObject.Find("Globe").transform;
        var pause = Get<Button>("PauseButton");
        // The first press sets the time scale to 0, so 20 frames turn neither the globe nor move
        // the team. The second press restores a scale of 1, and the held input carries the team
        // past x 2.
        pause.onClick.Invoke();
        var yaw = globe.eulerAngles.y;
        Engine.RunFrames(20);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(yaw, globe.eulerAngles.y, 2);
        Assert.Equal(0f, Team.position.x);
        pause.onClick.Invoke();
        Engine.RunFrames(20);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Team.position.x > 2f);
    }

    [Fact]
    public void Globe_KeepsTurningAboutItsVerticalAxis()
    {
        var globe = GameObject.Find("Globe").transform;
        // After a 100-frame warm-up, the next 25 frames should advance the yaw by 10 to 90
        // degrees. Adding 360 and taking the remainder keeps the difference positive across the
        // wrap at 360.
        Engine.RunFrames(100);
        var yaw = globe.eulerAngles.y;
        Engine.RunFrames(25);
        Assert.InRange((globe.eulerAngles.y - yaw + 360f) % 360f, 10f, 90f);
    }

    [Fact]
    public void ObjectBetweenCameraAndTeam_SinksAndRisesOnceClear()
    {
        var mesh = GameObject.Find("WallMesh").transform;
        // At the start the wall mesh sits at y -2. After the team moves right for 100 frames, it
        // is back up at 1.5.
        Assert.Equal(-2f, mesh.position.y);
        Input.SetAxis("Horizontal", 1f);
        Engine.RunFrames(100);
        Assert.Equal(1.5f, mesh.position.y);
    }
}
