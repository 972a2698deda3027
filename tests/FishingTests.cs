/*
 * Drives the fishing flow of the example scene by moving the simulated mouse, running frames and
 * calling the result handlers that a server reply would reach. It then checks the packets in
 * Sent() and the line and bobber objects, found by name. The local player's line and bobber carry
 * the suffix _0, and another player's carry the id it is registered under, here 5. The casting
 * tests first call ReadyToFish, which puts item 210 in clothes slot 1 and selects inventory slot
 * 0, the lure 211.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class FishingTests : SceneTest
{
    /// <summary>A left click on the tile, one frame.</summary>
    private static void Cast(int x, int y)
    {
        // Aims at the tile's centre, so Cast(13, 2) puts the mouse at (13.5, 2.5), the point that
        // the line start packet reports.
        Input.mousePosition = new Vector3(x + 0.5f, y + 0.5f, 0f);
        Input.PressMouseButton(0);
        Frame();
    }

    private void ReadyToFish()
    {
        scene.player.clothes[1] = 210;
        Frame();
        ClickSlot(0);  // the lure, 211
    }

    /// <summary>
    /// GameObject.Find returns null once the bobber is destroyed, so reading this after the line is
    /// gone throws.
    /// </summary>
    private static float BobberY => GameObject.Find("Bobber_0").transform.position.y;

    [Fact]
    public void CastOnWaterBitesAndCatchesOntoTheStack()
    {
        ReadyToFish();
        Cast(13, 2);
        // One cast sends two packets: the line start at the mouse point, then the request carrying
        // the tile and the lure 211.
        Assert.Equal(new[] { "fishingLineStart((13.50, 2.50))", "fishingRequest(23, 13, 2, 211)" }, Sent());
        Assert.False(Gone("FishingLine_0"));
        Assert.False(Gone("Splash_0"));
        Assert.True(BobberY > 2.5f);

        // Slot 1 already holds 30 of item 560 in this scene, so a catch of 4 stacks onto it (30 +
        // 4 = 34), and the slot label follows.
        FishingManager.instance.ReceiveFishingResult(560, 4);
        Frame();
        Assert.True(BobberY < 2.5f);
        Assert.Equal(34, Inventory.items[1].quantity);
        Assert.Equal("34", Inventory.slotQuantities[1].text);
        // Half a second after the catch the line and bobber are removed, and the stop packet
        // follows the two cast packets.
        Run(0.5f);
        Assert.True(Gone("FishingLine_0"));
        Assert.True(Gone("Bobber_0"));
        Assert.Equal("fishingLineStop()", Sent()[2]);

        Cast(13, 2);
        // A result of -1 adds nothing. The recast 0.1 s later must still open a new line and send
        // a new request that outlasts the old bite's 0.5 s cleanup.
        FishingManager.instance.ReceiveFishingResult(-1);
        Run(0.1f);
        Cast(13, 2);  // while the bite still shows
        Run(0.5f);
        Assert.False(Gone("FishingLine_0"));
        Assert.Equal("fishingRequest(23, 13, 2, 211)", Sent()[^1]);
    }

    [Fact]
    public void NoCastWithoutRodLureOrWaterOrOverTheUI()
    {
        // Each cast below breaks one precondition in turn, and none of them may send a packet.
        // Slot 0 is clicked first, so on the first cast only the rod is missing.
        Frame();
        ClickSlot(0);
        Cast(13, 2);                                       // no rod
        scene.player.clothes[1] = 210;
        // Lure selection is read from currentBlockToPlaceID: 0 selects nothing, and 684 is an id
        // the inventory lacks.
        WorldManager.instance.currentBlockToPlaceID = 0;
        Cast(13, 2);                                       // no lure selected
        WorldManager.instance.currentBlockToPlaceID = 684;
        Cast(13, 2);                                       // a lure the inventory doesn't hold
        ClickSlot(0);
        Cast(10, 2);                                       // ground
        Cast(25, 2);                                       // outside the world
        // A pointer over a UI object blocks the cast even when rod, lure and water are all in
        // place.
        EventSystem.current.pointerOverGameObject = true;
        Cast(13, 2);
        Assert.Empty(Sent());

        EventSystem.current.pointerOverGameObject = false;
        Cast(13, 2);
        // With only the UI check lifted, the same cast sends both packets.
        Assert.Equal(2, Sent().Length);
    }

    [Fact]
    public void MovingAwayCancelsSilenceTimesOutAndClosingStops()
    {
        ReadyToFish();
        Cast(13, 2);
        // The player starts at (7, 3). Moving to x = 7.5 keeps the line and x = 7.6 drops it, so
        // the cancel distance lies between the two.
        scene.player.transform.position = new Vector3(7.5f, 3f, 0f);
        Frame();
        Assert.False(Gone("FishingLine_0"));
        scene.player.transform.position = new Vector3(7.6f, 3f, 0f);
        Frame();
        Assert.True(Gone("FishingLine_0"));
        Assert.Equal("fishingLineStop()", Sent()[2]);

        Cast(13, 2);
        // With no reply, the cast times out between 9.9 and 10.1 seconds, logs a warning and stops
        // the line.
        Run(9.9f);
        Assert.DoesNotContain("timed out", Log);
        Run(0.2f);
        Assert.Contains("Warning: [Fishing] Fishing timed out. Resetting.", Log);
        Assert.True(Gone("FishingLine_0"));
        Assert.Equal("fishingLineStop()", Sent()[^1]);
        // Counted after the timeout, so the recast's start packet lands at index sent and its
        // request at sent + 1.
        int sent = Sent().Length;
        Cast(13, 2);
        Assert.Equal("fishingRequest(23, 13, 2, 211)", Sent()[sent + 1]);

        // Closing the panel stops the open line and hides the panel, adding the stop packet at
        // sent + 2.
        FishingManager.instance.CloseFishingPanel();
        Frame();
        Assert.True(Gone("FishingLine_0"));
        Assert.False(FishingManager.instance.fishingPanel.activeSelf);
        Assert.Equal("fishingLineStop()", Sent()[sent + 2]);
    }

    [Fact]
    public void CatchGoesIntoAnEmptySlotAndIsLostWhenTheInventoryIsFull()
    {
        Frame();
        // A -1 result leaves the inventory alone. Slots 0 to 2 hold items 211, 560 and 167, so the
        // new stack of 499 lands in slot 3, which is empty, with its icon and count.
        FishingManager.instance.ReceiveFishingResult(-1);
        Assert.Null(Inventory.items[3]);
        FishingManager.instance.ReceiveFishingResult(499, 2);
        Assert.Equal(499, Inventory.items[3].id);
        Assert.Same(GameManager.instance.items[499].texture, Inventory.slotIcons[3].sprite);
        Assert.Equal("2", Inventory.slotQuantities[3].text);

        // Filling every slot from 4 on leaves no empty slot and no existing stack of 572, so the
        // catch is logged as lost.
        for (int i = 4; i < Inventory.items.Length; i++) Inventory.items[i] = new GameItem { id = 8, quantity = 1 };
        FishingManager.instance.ReceiveFishingResult(572, 1);
        Assert.Contains("Inventory full", Log);
        Assert.DoesNotContain(Inventory.items, item => item.id == 572);
    }

    [Fact]
    public void OtherPlayersLinesStartFromTheTipOfTheRodTheyWear()
    {
        Frame();
        GameObject other = new GameObject("Other");
        other.transform.position = new Vector3(3f, 3f, 0f);
        PlayerManager otherPlayer = other.AddComponent<PlayerManager>();
        // Registered under id 5, the id passed to StartFishingForPlayer below.
        GameManager.players[5] = otherPlayer;
        FishingLineRenderer.instance.StartFishingForPlayer(5, new Vector2(13.5f, 2.5f), other.transform);
        Frame();
        LineRenderer line = GameObject.Find("FishingLine_5").GetComponent<LineRenderer>();
        // The player stands at (3, 3), so the default start is offset by (-0.3, +0.5). The line's
        // last point sits on the bobber.
        Near(new Vector3(2.7f, 3.5f, 0f), line.GetPosition(0));  // no rod: the default offset
        Near(GameObject.Find("Bobber_5").transform.position, line.GetPosition(line.positionCount - 1));

        otherPlayer.clothes[2] = 210;
        Frame();
        // With rod 210 in clothes slot 2 the offset becomes (-0.45, +0.6). Mirroring the scale on
        // x flips the x offset to +0.45, giving 3.45.
        Near(new Vector3(2.55f, 3.6f, 0f), line.GetPosition(0));
        other.transform.localScale = new Vector3(-1f, 1f, 1f);
        Frame();
        Near(new Vector3(3.45f, 3.6f, 0f), line.GetPosition(0));

        // A bite and a stop for another player act only on its line and bobber and, unlike the
        // local stop, send no packet.
        FishingLineRenderer.instance.TriggerBiteForPlayer(5);
        Frame();
        Assert.True(GameObject.Find("Bobber_5").transform.position.y < 2.5f);
        FishingLineRenderer.instance.StopFishingForPlayer(5);
        Frame();
        Assert.True(Gone("FishingLine_5"));
        Assert.True(Gone("Bobber_5"));
        Assert.Empty(Sent());
    }
}
