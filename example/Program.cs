using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The scene that the game's scene file would hold, built as Unity's scene loading does: each
/// script's inspector fields are filled before its Awake. Then a small world, as the server would
/// send it, and a few items in the inventory.
/// </summary>
public class ExampleScene
{
    public PlayerManager player;
    public Slider musicSlider;
    public StripRainbowDisplay playerName;

    static readonly Type[] managerScripts =
    {
        typeof(GameManager), typeof(Client), typeof(WorldManager), typeof(InventoryManager), typeof(UIController),
        typeof(AudioManager), typeof(FishingManager), typeof(FishingLineRenderer), typeof(LureBoxCooldownUI),
        typeof(SignToolTip), typeof(QuestUI), typeof(SeedStationUI), typeof(SmokehouseUI), typeof(StorageBoxUI),
        typeof(VendingMachineUI),
    };

    public static ExampleScene Build()
    {
        // Clears the scene, time, input and the static player table, so Build can run again in the
        // same process.
        PlayerLoop.Clear();
        GameManager.players.Clear();
        ExampleScene scene = new ExampleScene();
        new GameObject("Main Camera").AddComponent<Camera>();
        new GameObject("EventSystem").AddComponent<EventSystem>();

        // Made inactive so that no script's Awake runs before Fill has set its fields; the
        // SetActive(true) below then wakes them all.
        GameObject managers = Inactive("Managers");
        foreach (Type type in managerScripts) Fill(managers.AddComponent(type));
        // Added while the object is still inactive, so the offset for rod item 210 is in place
        // before any Awake.
        managers.GetComponent<FishingLineRenderer>().rodOffsets.Add(
            new FishingLineRenderer.RodTipOffset { rodItemID = 210, offsetX = 0.45f, offsetY = 0.6f });
        managers.SetActive(true);

        GameObject sliderObj = Inactive("MusicVolumeSlider");
        scene.musicSlider = sliderObj.AddComponent<Slider>();
        sliderObj.AddComponent<MusicVolumeSliderInit>();
        sliderObj.SetActive(true);

        // Uses WorldManager.instance and SignToolTip.instance, so it comes after the managers
        // object is activated.
        LoadWorld();

        GameObject playerObj = Inactive("Player");
        playerObj.transform.position = new Vector3(7f, 3f, 0f);
        scene.player = playerObj.AddComponent<PlayerManager>();
        playerObj.AddComponent<Rigidbody2D>();
        playerObj.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1f);
        playerObj.AddComponent<MovementManager>();
        playerObj.AddComponent<FallDebugger>();
        playerObj.AddComponent<WingsParticleHandler>().playerRoot = playerObj.transform;
        GameObject label = new GameObject("NameLabel");
        label.transform.SetParent(playerObj.transform, false);
        scene.playerName = label.AddComponent<StripRainbowDisplay>();
        scene.playerName.username = "<rainbow>Angler</rainbow>";
        Fill(scene.playerName);
        // The player is registered under the local client's id before its object is activated.
        GameManager.players[Client.instance.myId] = scene.player;
        playerObj.SetActive(true);

        GiveItem(0, 211, 5);
        GiveItem(1, 560, 30);
        GiveItem(2, 167, 2);
        return scene;
    }

    /// <summary>
    /// 20 by 10 blocks: ground up to y 2 with a pool of water, a lure box, an interactable block
    /// and a sign standing on it.
    /// </summary>
    static void LoadWorld()
    {
        WorldManager world = WorldManager.instance;
        world.worldWidth = 20;
        world.worldHeight = 10;
        WorldManager.Block[,] layer = new WorldManager.Block[20, 10];
        for (int x = 0; x < 20; x++)
            for (int y = 0; y < 10; y++)
            {
                // Air above y 2; at y 2, x 12 to 14 give 23 and the rest is 1. For example (13, 2)
                // is 23 and (13, 1) is 1.
                int id = y > 2 ? 0 : x >= 12 && x <= 14 && y == 2 ? 23 : 1;
                // Row 3 is overridden: only x 4, 6 and 9 hold a block, giving 8, 220 and 357.
                if (y == 3) id = x == 4 ? 8 : x == 6 ? 220 : x == 9 ? 357 : 0;
                layer[x, y] = new WorldManager.Block { id = id };
                if (id == 0) continue;
                layer[x, y].gameObject = new GameObject("Block_" + id);
                layer[x, y].gameObject.transform.position = new Vector3(x, y, 0f);
                // The ground is solid.
                if (id == 1) layer[x, y].gameObject.AddComponent<BoxCollider2D>();
            }
        // Keyed by the position of the block at x 4, y 3.
        world.signs[new Vector2(4, 3)] = "Welcome!";
        world.worldLayers[0] = layer;
        SignToolTip.instance.RefreshBlockCollectors();
    }

    static void GiveItem(int slot, int itemID, int quantity)
    {
        InventoryManager.instance.uiInventory.items[slot] = new GameItem { id = itemID, quantity = quantity };
        InventoryManager.instance.UpdateInventorySlot(slot);
    }

    static GameObject Inactive(string name)
    {
        GameObject obj = new GameObject(name);
        obj.SetActive(false);
        return obj;
    }

    /// <summary>
    /// Every empty GameObject field, component field and fixed-size array of components gets a new
    /// child object. Sprite fields stay empty.
    /// </summary>
    static void Fill(Component script)
    {
        // Only public instance fields are filled; private serialized fields stay null.
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = field.FieldType;
            if (type == typeof(GameObject) && field.GetValue(script) == null)
                field.SetValue(script, Child(script, field.Name));
            else if (typeof(Component).IsAssignableFrom(type) && field.GetValue(script) == null)
                field.SetValue(script, NewComponent(script, field.Name, type));
            else if (type.IsArray && typeof(Component).IsAssignableFrom(type.GetElementType()))
            {
                Array array = (Array)field.GetValue(script);
                for (int i = 0; i < array.Length; i++)
                    if (array.GetValue(i) == null) array.SetValue(NewComponent(script, field.Name + i, type.GetElementType()), i);
            }
        }
    }

    static Component NewComponent(Component script, string name, Type type)
    {
        GameObject child = Child(script, name);
        // A GameObject already has its Transform, so a Transform field takes the child's own.
        Component component = type == typeof(Transform) ? child.transform : child.AddComponent(type);
        if (component is MonoBehaviour) Fill(component);
        return component;
    }

    static GameObject Child(Component script, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(script.transform, false);
        return child;
    }
}

public static class Program
{
    public static void Main()
    {
        ExampleScene.Build();
        Console.WriteLine("Scene built; running the player loop for 3 seconds of game time.");
        // At the default 1/60 s per frame this is 180 frames.
        PlayerLoop.Run(3f);
        Console.WriteLine("Done at " + Time.time.ToString("F2") + " s.");
    }
}
