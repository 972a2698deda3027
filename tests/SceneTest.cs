/*
 * Base class for the scene tests. Each test instance builds a fresh example scene and redirects
 * Console output into a StringWriter until Dispose restores the previous writer. The helpers wrap
 * frame stepping, button clicks, lookups by name and the packets that the client's server object
 * received.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scene is global state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from the example's scene, plays the player and the server, runs frames and
/// reads what reached the server and the log.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly ExampleScene scene = ExampleScene.Build();
    private readonly StringWriter log = new StringWriter();
    /// <summary>
    /// Kept so Dispose restores the writer that was current before this test captured the console.
    /// </summary>
    private readonly TextWriter console = Console.Out;

    protected SceneTest() { Console.SetOut(log); }

    public void Dispose() { Console.SetOut(console); }

    protected string Log => log.ToString();
    protected static InventoryUI Inventory => InventoryManager.instance.uiInventory;

    protected static void Frame() { PlayerLoop.RunFrame(); }
    protected static void Run(float seconds) { PlayerLoop.Run(seconds); }

    protected static void RunWhile(Func<bool> condition)
    {
        // Stops after at most 600 frames; if the condition still holds, the assert fails instead
        // of looping forever.
        for (int i = 0; i < 600 && condition(); i++) Frame();
        Assert.False(condition());
    }

    /// <summary>
    /// Packets as strings in the order received, so tests can match them whole or index from the
    /// end with ^1.
    /// </summary>
    protected static string[] Sent() => Client.instance.server.received.Select(p => p.ToString()).ToArray();

    protected static void Click(Button button) { button.onClick.Invoke(); }
    protected static void ClickSlot(int slot) { Click(Inventory.slotButtons[slot]); }

    protected static bool Gone(string name) => GameObject.Find(name) == null;

    /// <summary>
    /// Only direct children with exactly that name count, such as instances named with (Clone).
    /// </summary>
    protected static GameObject[] Children(Transform parent, string name) =>
        Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).gameObject).Where(o => o.name == name).ToArray();

    protected static int Effects(string name) => Children(GameManager.instance.effects.transform, name).Length;

    protected static void Near(Vector3 expected, Vector3 actual)
    {
        // Both vectors convert to Vector2, so z is ignored and x and y must lie within 1e-4.
        Assert.True(Vector2.Distance(expected, actual) < 1e-4f, "expected " + expected + ", got " + actual);
    }

    protected static void ShowsError(string text)
    {
        Assert.True(UIController.instance.notificationPanel.activeSelf);
        Assert.Equal("<color=red>Error", UIController.instance.notificationTitleText.text);
        Assert.Equal(text, UIController.instance.notificationText.text);
    }
}
