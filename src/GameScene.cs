using System.Collections.Generic;
using Cinemachine;
using Pathfinding;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene "Game": creates its objects, components and inspector values the way the editor set them up.
/// </summary>
public static class GameScene
{
    public static void Build()
    {
        GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        gameManager.questItemsGet = new int[3];
        gameManager.items = new int[3];
        gameManager.textQuestItemsGet = new TextMeshProUGUI[3];
        gameManager.textItems = new TextMeshProUGUI[3];

        GameObject sounds = new GameObject("Sounds");
        sounds.AddComponent<AudioSource>();
        SoundsManager soundsManager = sounds.AddComponent<SoundsManager>();
        soundsManager.audios = new List<AudioClip>();
        foreach (string clip in new[] { "clip0", "clip1", "victory", "lose", "dash1", "dash2", "dash3", "dash4" })
        {
            soundsManager.audios.Add(new AudioClip { name = clip });
        }

        // missionImage order fixes the quest types: 0 Barbo, 1 Esturion, 2 Tilapia.
        fishType[] fishTypes = { fishType.Barbo, fishType.Esturion, fishType.Tilapia };
        Mission mission = new GameObject("Mission").AddComponent<Mission>();
        Transform quests = Child("Quests", mission.transform);
        mission.missionImageUI = new Image[3];
        mission.missionImage = new Sprite[3];
        mission.questTypes = new List<QuestType>();
        for (int i = 0; i < 3; i++)
        {
            Transform slot = Child("Quest" + i, quests);
            slot.gameObject.SetActive(false);
            mission.questTypes.Add(slot.gameObject.AddComponent<QuestType>());
            gameManager.textItems[i] = Child("Count", slot).gameObject.AddComponent<TextMeshProUGUI>();
            gameManager.textQuestItemsGet[i] = Child("Goal", slot).gameObject.AddComponent<TextMeshProUGUI>();
            mission.missionImageUI[i] = Child("Icon", slot).gameObject.AddComponent<Image>();
            mission.missionImage[i] = new Sprite { name = fishTypes[i].ToString() };
        }

        gameManager.menuPanel = new GameObject("Menu");
        gameManager.menuPanel.AddComponent<SceneController>();

        GameObject mainCamera = new GameObject("Main Camera") { tag = "MainCamera" };
        mainCamera.transform.position = new Vector3(0, 0, -10);
        mainCamera.AddComponent<Camera>().orthographicSize = 8;
        CinemachineVirtualCamera virtualCamera = new GameObject("CM vcam").AddComponent<CinemachineVirtualCamera>();
        virtualCamera.m_Lens.OrthographicSize = 8;

        GameObject player = new GameObject("Player");
        player.AddComponent<Rigidbody2D>().drag = 1;
        player.AddComponent<BoxCollider2D>();
        PlayerMovement playerMovement = player.AddComponent<PlayerMovement>();
        Child("Sprite", player.transform).gameObject.AddComponent<Animator>();
        playerMovement.Deserialize("playerVelocity", 5f);
        playerMovement.Deserialize("playerRotationVelocity", 10f);
        playerMovement.slowMotionTimeScale = 0.2f;
        playerMovement.cM_vC = virtualCamera;
        playerMovement.Deserialize("attackDirection", Child("AttackDirection", player.transform).gameObject);
        playerMovement.bubblesParticles = Child("Bubbles", player.transform).gameObject.AddComponent<ParticleSystem>();
        playerMovement.bubblesParticlesImpulse = Child("BubblesImpulse", player.transform).gameObject.AddComponent<ParticleSystem>();

        // The prefabs wait under an inactive holder, so they get no messages.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        playerMovement.catchParticles = Child("CatchParticles", prefabs.transform).gameObject.AddComponent<ParticleSystem>();
        GameObject[] fishPrefabs = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            fishPrefabs[i] = Child(fishTypes[i].ToString(), prefabs.transform).gameObject;
            Swimmer<NormalFish>(fishPrefabs[i], "Fish", fishTypes[i]).Deserialize("runAwayVelocity", 4f);
        }

        Collider2D zoneNorth = Zone("ZoneNorth", 12);
        Collider2D zoneSouth = Zone("ZoneSouth", -12);

        FishSpawner fishSpawner = new GameObject("FishSpawner").AddComponent<FishSpawner>();
        fishSpawner.fishDataList = new List<FishSpawner.FishData>
        {
            new FishSpawner.FishData { fishPrefab = fishPrefabs[0], spawnZone = zoneNorth, minFishCount = 7, maxFishCount = 10 },
            new FishSpawner.FishData { fishPrefab = fishPrefabs[1], spawnZone = zoneNorth, minFishCount = 4, maxFishCount = 6 },
            new FishSpawner.FishData { fishPrefab = fishPrefabs[2], spawnZone = zoneSouth, minFishCount = 11, maxFishCount = 14 },
        };

        GameObject enemy = new GameObject("Enemy");
        enemy.transform.position = new Vector3(20, 0, 0);
        Swimmer<FishController>(enemy, "Enemy", fishType.Piraña);
        enemy.GetComponent<AIPath>().destination = new Vector3(12, 0, 0);
    }

    private static Transform Child(string name, Transform parent)
    {
        Transform child = new GameObject(name).transform;
        child.parent = parent;
        return child;
    }

    private static T Swimmer<T>(GameObject swimmer, string tag, fishType fish) where T : FishController, new()
    {
        swimmer.tag = tag;
        swimmer.AddComponent<BoxCollider2D>().isTrigger = true;
        swimmer.AddComponent<AIPath>().maxSpeed = 2;
        T controller = swimmer.AddComponent<T>();
        controller.fish = fish;
        controller.Deserialize("speed", 2f);
        return controller;
    }

    private static Collider2D Zone(string name, float y)
    {
        GameObject zone = new GameObject(name);
        zone.transform.position = new Vector3(0, y, 0);
        BoxCollider2D box = zone.AddComponent<BoxCollider2D>();
        box.size = new Vector2(24, 6);
        return box;
    }
}
