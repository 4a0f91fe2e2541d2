// The start's level and role prefabs (engine content that is not written): what the battle code reads of them,
// in its plainest working form. One layout serves every level; art stays blank.
using System.Linq;
using UnityEngine;

public static class Prefabs
{
    /// <summary>Each level's enemies, one battle path each: ordinary rifles; the uncharted level (mode 3) holds supply boxes.</summary>
    public static readonly string[] Enemies = { "75001", "75001", "75001" };
    public static readonly string[] UnchartedBoxes = { "75010", "75013", "75016" };
    /// <summary>From the table's second campaign or dungeon level on, one more enemy, of these kinds in turn:
    /// sniper, grenadier, RPG soldier, VIP, tank, helicopter.</summary>
    public static readonly string[] Kinds = { "75002", "75003", "75004", "75005", "75007", "75008" };
    public const string Patrol = "75001", Boss = "75006", Hostage = "75009";

    /// <summary>Fills a prefab blank that Resources gives for "Levels/...", "Weapons/..." or "Roles/...".</summary>
    public static void Fill(string path, GameObject prefab)
    {
        if (path.StartsWith("Levels/"))
        {
            var level = DataCenter.instance.LevelDatas.Values.FirstOrDefault(l => "Levels/" + l.LevelPrefab == path);
            if (level != null && level.Mode == 3)
            {
                Level(prefab, UnchartedBoxes);
                return;
            }
            Level(prefab, Enemies);
            // A rifle patrols in sight; the alarm sends it to its last point, in the line of fire.
            Path<PatrolPathEnemy>(prefab, "EnemyPatrolPaths", new Vector3(-2, 0, 10), new Vector3(0.5f, 0, 10)).roleID = Patrol;
            int index = DataCenter.instance.LevelDatas.Values.Where(l => l.Mode != 3).ToList().IndexOf(level);
            if (index > 0)
            {
                Others(prefab, Kinds[(index - 1) % Kinds.Length]);
            }
            if (level != null && level.ParseCondPass().condPassType == CondPassType.KillAllBoss)
            {
                Path<BattlePathEnemy>(prefab, "EnemyBattlePaths", new Vector3(2.5f, 0, 32), new Vector3(2.5f, 0, 28)).roleID = Boss;
            }
        }
        else if (path.StartsWith("Weapons/"))
        {
            // A rocket has a box that shots can hit.
            var weapon = DataCenter.instance.WeaponDatas.Values.FirstOrDefault(w => "Weapons/" + w.Prefab == path);
            if (weapon != null && weapon.IsRpg())
            {
                // A prefab of its own, kept out of the scene, that holds only what a rocket has.
                var rocket = new GameObject(weapon.Prefab + "_Rocket");
                rocket.SetActive(false);
                Object.DontDestroyOnLoad(rocket);
                rocket.AddComponent<WeaponBulletPlayer>();
                rocket.AddComponent<Rigidbody>();
                rocket.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
                prefab.GetComponent<WeaponArmPlayer>().goBulletPrefab = rocket;
            }
        }
        else if (path.StartsWith("Roles/Player_"))
        {
            prefab.layer = LayerMask.NameToLayer("Player");
            prefab.AddComponent<CharacterController>().radius = 0.3f;
            DamagePoints(prefab.AddComponent<RolePlayer>());
        }
        else if (path.StartsWith("Roles/Enemy_"))
        {
            var skin = DataCenter.instance.EnemySkinDatas.Values.First(e => "Roles/" + e.Prefab == path);
            if (skin.RoleType == RoundRoleType.Hostage)
            {
                prefab.layer = LayerMask.NameToLayer("Hostage");
                var hostage = prefab.AddComponent<RoleHostage>();
                // Its body capsule, running or crouched.
                hostage.standCenter = hostage.crouchCenter = new Vector3(0, 0.8f, 0);
                hostage.standHeight = hostage.crouchHeight = 1.6f;
                return;
            }
            prefab.layer = LayerMask.NameToLayer("Enemy");
            var enemy = prefab.AddComponent<RoleEnemy>();
            // The body box, standing or crouched, and the head's collider above it.
            enemy.standCenter = enemy.crouchCenter = new Vector3(0, 0.8f, 0);
            enemy.standSize = enemy.crouchSize = new Vector3(1, 1.6f, 1);
            var head = new GameObject("Head");
            head.transform.parent = prefab.transform;
            head.layer = prefab.layer;
            head.tag = "RoleHead";
            head.AddComponent<BoxCollider>().center = new Vector3(0, 1.8f, 0);
            enemy.roleHead = head; // a tank turns it toward its target
            DamagePoints(enemy);
        }
    }

    /// <summary>The player's path (two points), the merc's point and the enemies' paths, each from far to near.</summary>
    static void Level(GameObject level, string[] enemies)
    {
        Path<BattlePathPlayer>(level, "PlayerBattlePaths", new Vector3(0, 0, 0), new Vector3(3, 0, 0));
        Path<BattlePathMerc>(level, "MercBattlePaths", new Vector3(-2, 0, 0));
        for (int i = 0; i < enemies.Length; i++)
        {
            Path<BattlePathEnemy>(level, "EnemyBattlePaths", new Vector3(0.5f, 0, 20 + i * 5), new Vector3(0.5f, 0, 15 + i * 5)).roleID = enemies[i];
        }
    }

    /// <summary>The level's fourth enemy, a hostage to the side (out of the drum's blast), an oil drum by the second rifle and a road block by the fourth enemy.</summary>
    static void Others(GameObject level, string kind)
    {
        var enemy = Path<BattlePathEnemy>(level, "EnemyBattlePaths", new Vector3(-2.5f, 0, 22), new Vector3(-2.5f, 0, 20), new Vector3(-2.5f, 0, 18));
        enemy.roleID = kind;
        // It fights 20 s at its second point before it goes on to its last (where a VIP escapes).
        enemy.transform.GetChild(1).GetComponent<BattlePoint>().stayTime = 20;
        Path<BattlePathEnemy>(level, "EnemyBattlePaths", new Vector3(2.5f, 0, 6), new Vector3(2.5f, 0, 4)).roleID = Hostage;
        Block<FixedOilDrum>(level, new Vector3(2.5f, 0, 20));
        Block<FixedRoadBlock>(level, new Vector3(-4, 0, 18));
    }

    /// <summary>A prop that takes shots: its hp, its box and the explosion it leaves.</summary>
    static void Block<T>(GameObject level, Vector3 position) where T : FixedBlock
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.parent = level.transform;
        go.transform.position = position;
        go.layer = LayerMask.NameToLayer("Enemy");
        go.AddComponent<HpDamage>();
        go.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        go.AddComponent<T>();
    }

    /// <summary>Adds a path of battle points under the level's group of that name.</summary>
    static T Path<T>(GameObject level, string group, params Vector3[] points) where T : NavPathBase
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.parent = level.transform.Find(group);
        var path = go.AddComponent<T>();
        foreach (var p in points)
        {
            var point = new GameObject("Point");
            point.transform.parent = go.transform;
            point.transform.position = p;
            point.AddComponent<BattlePoint>();
        }
        return path;
    }

    /// <summary>Where shots at the role land: its chest and its head.</summary>
    static void DamagePoints(RoleBase role)
    {
        foreach (var y in new[] { 1.2f, 1.8f })
        {
            var point = new GameObject("DamagePoint");
            point.transform.parent = role.transform;
            point.transform.localPosition = new Vector3(0, y, 0);
            role.damagePoints.Add(point.transform);
        }
    }
}
