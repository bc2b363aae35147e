/*
 * Registers builders for the title screen and the play scene with the scene manager. Each builder
 * creates named objects, adds the game's components and fills in the values the scripts expect
 * from the inspector. Scripts later look objects up by name (the zombie finds "Team"), so these
 * names must stay as they are. The bullet and the zombie are built and wired like live objects,
 * then turned into prefabs so that only clones take part in play.
 */
using System.Reflection;
using Cinemachine;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the game's two scenes in code, as Unity would load them: the objects that the scripts
/// look up by name, and the values that the scripts leave to the inspector.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        SceneManager.RegisterScene("TitleScreen", BuildTitleScreen);
        SceneManager.RegisterScene("SampleScene", BuildSampleScene);
    }

    static void BuildTitleScreen()
    {
        var title = Make("TitleScreen", default).AddComponent<TitleScreen>();
        // The host's click command invokes these buttons by name, which calls the title
        // component's methods.
        Make("Play", default).AddComponent<Button>().onClick.AddListener(title.LoadPlayground);
        Make("Quit", default).AddComponent<Button>().onClick.AddListener(title.QuitGame);
    }

    static void BuildSampleScene()
    {
        // Orthographic, looking down on the team at 45 degrees from behind.
        var camera = Make("Main Camera", new Vector3(0f, 20f, -20f));
        camera.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
        // Both sizes are 14 because the virtual camera copies its lens size onto Camera.main in
        // every LateUpdate.
        camera.AddComponent<Camera>().orthographicSize = 14f;
        Make("MainCineMachine", default).AddComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize = 14f;

        var bullet = Make("Bullet", default);
        AddCollider(bullet, 0.1f, 0f);
        bullet.AddComponent<BulletBehaviour>();
        // Components go on before MakePrefab so that clones get them. Afterwards the bullet is out
        // of the live list, so it runs no Start or Update and GameObject.Find no longer sees it.
        Engine.MakePrefab(bullet);

        var zombie = Make("malyBozo", default, null, 9);
        AddCollider(zombie, 1f, 1f);
        zombie.AddComponent<HealthPoints>()._MaxHealthPoints = 30f;
        zombie.AddComponent<Animator>();
        zombie.AddComponent<ZombieWalk>();
        zombie.AddComponent<NavMeshAgent>().speed = 2f;
        Make("Plane", new Vector3(0f, 2.5f, 0f), zombie.transform).AddComponent<MeshRenderer>();
        Engine.MakePrefab(zombie);

        var team = Make("Team", default);
        var movement = team.AddComponent<TeamMovement>();
        movement.controller = team.AddComponent<CharacterController>();
        movement.cam = camera.transform;
        var autoAim = Slider("AutoAimSlider", 0f, 0.2f, 0.07f);
        foreach (var (x, z) in new[] { (-1f, 1f), (1f, 1f), (-1f, -1f), (1f, -1f) })
        {
            // The four soldiers stand on the corners of a 2 by 2 square. For example, (-1, -1)
            // becomes a BackSoldier with _backLinePlayer true, and (1, 1) becomes a FrontSoldier.
            var soldier = Make(z > 0 ? "FrontSoldier" : "BackSoldier", new Vector3(x, 0f, z), team.transform);
            var control = soldier.AddComponent<PlayerControl>();
            control._backLinePlayer = z < 0;
            control._turnSmoothTime = 0.1f;
            var shooting = soldier.AddComponent<PlayerShooting>();
            shooting.BulletPrefab = bullet;
            // _bulletSpeed is private, so it is set by reflection. If the field is renamed,
            // GetField returns null and this line throws.
            shooting.GetType().GetField("_bulletSpeed", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(shooting, 20f);
            // The slider already holds 0.07 before these listeners are added, so they only hear
            // later changes. The same holds for the max HP slider below.
            autoAim.onValueChanged.AddListener(shooting.UIChangeAutoAim);
            soldier.AddComponent<Animator>();
            var body = Make("Body", default, soldier.transform, 7);
            AddCollider(body, 0.5f, 0.5f);
            body.AddComponent<PlayerAnimation>();
        }
        var hpBar = Make("TeamHPBar", new Vector3(0f, 2f, 0f), team.transform);
        hpBar.AddComponent<MeshRenderer>();
        Slider("MaxHPSlider", 10f, 200f, 50f).onValueChanged.AddListener(hpBar.AddComponent<Team_HP>().UIChangeMaxHP);
        Make("TrenchShield", new Vector3(0f, 0f, 2.5f), team.transform).AddComponent<MeshRenderer>().enabled = false;

        Slider("BulletStrengthSlider", 0f, 100f, 10f);
        Make("Selection_Name", default).AddComponent<Text>().text = "Selected Object: ";
        var pause = Make("PauseButton", default);
        pause.AddComponent<Button>();
        pause.AddComponent<PauseButtonScript>();

        // Off to the right of the team; on an 800x600 screen at (657, 300) and (657, 179).
        foreach (var (name, z) in new[] { ("malyGrubasButton", 0f), ("malyGrubasButtonStatic", -8f) })
        {
            var spawner = Make(name, new Vector3(12f, 0f, z));
            AddCollider(spawner, 1f, 0f);
            spawner.AddComponent<Interaction>();
        }
        Make("MouseManager", default).AddComponent<MouseScript>().malyBozo = zombie;
        Make("Globe", new Vector3(-12f, 0f, 8f)).AddComponent<GlobeRotate>();

        // Stands between the camera and the team, so it starts sunk.
        var wall = Make("Wall", new Vector3(0f, 0f, -4f));
        var occlusion = wall.AddComponent<TeamViewOcclusion>();
        occlusion.myParentTransform = wall.transform;
        occlusion.myTransform = Make("WallMesh", new Vector3(0f, 1.5f, 0f), wall.transform).transform;
    }

    static GameObject Make(string name, Vector3 position, Transform parent = null, int layer = 0)
    {
        var gameObject = new GameObject(name) { layer = layer };
        // The parent is set before the position, which is local to it: a soldier at (1, 0, 1)
        // under Team sits one unit right of and ahead of the team.
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = position;
        return gameObject;
    }

    /// <summary>
    /// A contact needs the centres to be closer than the sum of the radii. The bullet (0.1) and the
    /// zombie (1, centre raised by 1) touch once their centres are under 1.1 apart.
    /// </summary>
    static void AddCollider(GameObject gameObject, float radius, float height)
    {
        var collider = gameObject.AddComponent<Collider>();
        collider.radius = radius;
        collider.center = new Vector3(0f, height, 0f);
    }

    static Slider Slider(string name, float min, float max, float value)
    {
        // The range goes first because the value setter clamps to the current range. Setting 50
        // while the range is still the default 0..1 would give 1, and once minValue is 10,
        // Math.Clamp throws.
        var slider = Make(name, default).AddComponent<Slider>();
        slider.minValue = min;
        slider.maxValue = max;
        slider.value = value;
        return slider;
    }
}
