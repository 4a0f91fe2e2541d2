// The start's level and role prefabs (engine content that is not written): what the battle code reads of them,
// in its plainest working form. One layout serves every level; art stays blank.
using System.Linq;
using UnityEngine;

public static class Prefabs
{
    /// <summary>Each level's enemies, one battle path each: ordinary rifles; the uncharted level (mode 3) holds supply boxes.</summary>
    public static readonly string[] Enemies = { "75001", "75001", "75001" };
    public static readonly string[] UnchartedBoxes = { "75010", "75013", "75016" };

    /// <summary>Fills a prefab blank that Resources gives for "Levels/..." or "Roles/...".</summary>
    public static void Fill(string path, GameObject prefab)
    {
        if (path.StartsWith("Levels/"))
        {
            var level = DataCenter.instance.LevelDatas.Values.FirstOrDefault(l => "Levels/" + l.LevelPrefab == path);
            Level(prefab, level != null && level.Mode == 3 ? UnchartedBoxes : Enemies);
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
                prefab.AddComponent<RoleHostage>();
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
            DamagePoints(enemy);
        }
    }

    /// <summary>The player's path (two points), the merc's point and the enemies' paths, each from far to near.</summary>
    static void Level(GameObject level, string[] enemies)
    {
        Path<BattlePathPlayer>(level, "PlayerBattlePaths", new Vector3(0, 0, 0), new Vector3(3, 0, 0));
        Path<BattlePathMerc>(level, "MercBattlePaths", new Vector3(-2, 0, 0));
        // The patrol group stays empty: the battle starts alarmed.
        level.transform.Find("EnemyPatrolPaths");
        for (int i = 0; i < enemies.Length; i++)
        {
            Path<BattlePathEnemy>(level, "EnemyBattlePaths", new Vector3(0.5f, 0, 20 + i * 5), new Vector3(0.5f, 0, 15 + i * 5)).roleID = enemies[i];
        }
    }

    /// <summary>Adds a path of battle points under the level's group of that name.</summary>
    public static T Path<T>(GameObject level, string group, params Vector3[] points) where T : NavPathBase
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
