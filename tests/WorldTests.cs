/*
 * Covers the world overlays and debug helpers of the example scene: lure box countdown labels,
 * block markers near the player, wings particles from the accessory slot, FallDebugger log lines,
 * the music slider and the name label. Tests run frames or simulated seconds and read objects back
 * by name, where a Vector2 prints as (x.00, y.00). FallDebugger output is read from the captured
 * Log. The player starts at (7, 3), standing on tile (7, 2).
 */
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using Xunit;

public class WorldTests : SceneTest
{
    /// <summary>
    /// Labels are named after the block's Vector2 text, and the text sits under the timer's child
    /// 1, child 0.
    /// </summary>
    private static TextMeshProUGUI LureLabel(Vector2 block) =>
        GameObject.Find("LureBoxTimer_" + block).transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>();

    [Fact]
    public void LureBoxLabelCountsDownAFullDayThenReadiesAndGoes()
    {
        Frame();
        Vector2 lureBox = new Vector2(6, 3);
        // 90000 seconds are 25 hours and show as 25:00:00, so hours do not wrap into days. The
        // label floats at the block plus (0.5, 1.3) and is yellow at this length.
        LureBoxCooldownUI.instance.ShowCooldown(lureBox, 90000);
        Near(new Vector3(6.5f, 4.3f, 0f), GameObject.Find("LureBoxTimer_(6.00, 3.00)").transform.position);
        Assert.Equal("⏱ 25:00:00", LureLabel(lureBox).text);
        Assert.Equal(Color.yellow, LureLabel(lureBox).color);
        // The label ticks each second, so 1.1 s later it reads 24:59:59.
        Run(1.1f);
        Assert.Equal("⏱ 24:59:59", LureLabel(lureBox).text);

        // The same block's label takes the new time.
        LureBoxCooldownUI.instance.ShowCooldown(lureBox, 2);
        Frame();
        Assert.Equal("⏱ 00:00:02", LureLabel(lureBox).text);
        // At zero the label turns to a green Ready. It is removed between 4.9 and 5.2 seconds
        // after this call, about three seconds after reaching Ready.
        Run(2.1f);
        Assert.Equal("✓ Ready!", LureLabel(lureBox).text);
        Assert.Equal(Color.green, LureLabel(lureBox).color);
        Run(2.8f);
        Assert.False(Gone("LureBoxTimer_(6.00, 3.00)"));
        Run(0.3f);
        Assert.True(Gone("LureBoxTimer_(6.00, 3.00)"));
    }

    [Fact]
    public void LureBoxLabelColoursByTimeLeftAndClears()
    {
        Frame();
        Vector2 a = new Vector2(1, 3), b = new Vector2(2, 3), c = new Vector2(3, 3);
        // 3600 and 601 seconds colour orange and 600 red, so red starts at 600 or less.
        LureBoxCooldownUI.instance.ShowCooldown(a, 3600);
        LureBoxCooldownUI.instance.ShowCooldown(b, 601);
        LureBoxCooldownUI.instance.ShowCooldown(c, 600);
        Assert.Equal(new Color(1f, 0.5f, 0f), LureLabel(a).color);
        Assert.Equal(new Color(1f, 0.5f, 0f), LureLabel(b).color);
        Assert.Equal(Color.red, LureLabel(c).color);

        // A zero time removes only that block's label; ClearAll then removes the rest.
        LureBoxCooldownUI.instance.ShowCooldown(a, 0);
        Frame();
        Assert.True(Gone("LureBoxTimer_" + a));
        Assert.False(Gone("LureBoxTimer_" + b));
        LureBoxCooldownUI.instance.ClearAll();
        Frame();
        Assert.True(Gone("LureBoxTimer_" + b));
        Assert.True(Gone("LureBoxTimer_" + c));
    }

    [Fact]
    public void SignMarkersPulseOverSignsAndBlocksWithinReach()
    {
        Frame();
        // Selecting item 8 for placing makes markers appear over the marked blocks in reach, here
        // (4, 3) and (9, 3), and each marker pulses in scale.
        WorldManager.instance.currentBlockToPlaceID = 8;
        Frame();
        GameObject sign = GameObject.Find("SignOverlay_(4.00, 3.00)");
        Assert.False(Gone("SignOverlay_(9.00, 3.00)"));
        Assert.NotNull(sign.GetComponent<SignOverlayPulse>());
        Vector3 scale = sign.transform.localScale;
        Run(0.5f);
        Assert.NotEqual(scale, sign.transform.localScale);

        // At x = 8 the block at x = 4 is still marked; at 8.5, 4.5 away, its marker goes, so the
        // reach lies between 4 and 4.5.
        scene.player.transform.position = new Vector3(8f, 3f, 0f);  // the sign is 4 away
        Frame();
        Assert.False(Gone("SignOverlay_(4.00, 3.00)"));
        scene.player.transform.position = new Vector3(8.5f, 3f, 0f);
        Frame();
        Assert.True(Gone("SignOverlay_(4.00, 3.00)"));

        // A block placed after the cache was filled is marked once the cache is refreshed.
        WorldManager.instance.worldLayers[0][10, 3].id = 567;
        Frame();
        Assert.True(Gone("SignOverlay_(10.00, 3.00)"));
        SignToolTip.instance.RefreshBlockCollectors();
        Frame();
        Assert.False(Gone("SignOverlay_(10.00, 3.00)"));

        // Clicking inventory slot 1 selects item 560 instead of 8, and both markers go.
        ClickSlot(1);
        Frame();
        Assert.True(Gone("SignOverlay_(9.00, 3.00)"));
        Assert.True(Gone("SignOverlay_(10.00, 3.00)"));
    }

    [Fact]
    public void WingsFollowTheAccessorySlot()
    {
        // Item 644 in clothes slot 4 spawns one wings child on the player at (7, 3.5), half a tile
        // above its centre.
        scene.player.clothes[4] = 644;
        Frame();
        GameObject[] wings = Children(scene.player.transform, "WingsParticles(Clone)");
        Assert.Single(wings);
        Near(new Vector3(7f, 3.5f, 0f), wings[0].transform.position);

        WingsParticleHandler handler = scene.player.GetComponent<WingsParticleHandler>();
        // Updating again with the same wings keeps a single clone, and emptying the slot removes
        // it.
        handler.UpdateWings();
        Frame();
        Assert.Single(Children(scene.player.transform, "WingsParticles(Clone)"));
        scene.player.clothes[4] = 0;
        handler.UpdateWings();
        Frame();
        Assert.Empty(Children(scene.player.transform, "WingsParticles(Clone)"));
    }

    [Fact]
    public void FallDebuggerReportsADropASidewaysBlockAndAJump()
    {
        // After 0.6 s the debugger has found the local player and logged that it runs.
        Run(0.6f);
        Assert.Contains("[FallDebug] RUNNING on local player 'Player' (collider: BoxCollider2D)", Log);
        Rigidbody2D body = scene.player.GetComponent<Rigidbody2D>();
        // A downward velocity from standing logs a drop with the player's position, the tile under
        // it (7, 2), its id and the grounded flag.
        body.velocity = new Vector2(0f, -5f);
        Run(0.05f);
        Assert.Matches("DROP started from standing \\(no jump\\)\nplayer pos=\\(7.00, 3.00, 0.00\\)", Log);
        Assert.Contains("was standing on tile (7,2) id=1", Log);
        Assert.Contains("isGrounded=True", Log);
        body.velocity = Vector2.zero;

        // The wall needs its own collider and must sit in the block grid at (8, 3), so the report
        // can name its tile and id.
        GameObject wall = new GameObject("Wall");
        wall.transform.position = new Vector3(8f, 3f, 0f);
        wall.AddComponent<BoxCollider2D>();
        WorldManager.instance.worldLayers[0][8, 3] = new WorldManager.Block { id = 1, gameObject = wall };
        scene.player.transform.position = new Vector3(7.1f, 3f, 0f);
        // Holding right against the wall is reported only once it has lasted a while: not after
        // 0.2 s, but by 0.4 s.
        Input.SetAxisRaw("Horizontal", 1f);
        Run(0.2f);
        Assert.DoesNotContain("BLOCKED", Log);
        Run(0.2f);
        Assert.Contains("BLOCKED sideways (holding left/right but not moving)", Log);
        Assert.Contains("touching 3 collider(s)", Log);  // the wall and two ground tiles
        Assert.Contains("'Wall' BoxCollider2D at tile (8,3) id=1", Log);

        // Moving 3 tiles up in one step logs a position jump, and the player is then not grounded.
        scene.player.transform.position = new Vector3(7.1f, 6f, 0f);
        Run(0.05f);
        Assert.Contains("POSITION JUMP from (7.10, 3.00) to (7.10, 6.00)", Log);
        Assert.False(scene.player.GetComponent<MovementManager>().isGrounded);
    }

    [Fact]
    public void FallDebuggerSaysOnceWhyItIsWaiting()
    {
        // Each waiting reason is set up for 0.1 s, several frames, yet may be logged only once.
        // The reasons are no world layer, no registered players, a different object under the
        // local id, and a debugger on an object with none of the components it needs.
        WorldManager.Block[,] world = WorldManager.instance.worldLayers[0];
        WorldManager.instance.worldLayers[0] = null;
        Run(0.1f);
        WorldManager.instance.worldLayers[0] = world;
        GameManager.players.Clear();
        Run(0.1f);
        GameManager.players[Client.instance.myId] = new GameObject("Someone").AddComponent<PlayerManager>();
        Run(0.1f);
        new GameObject("Lonely").AddComponent<FallDebugger>();
        Run(0.1f);

        Assert.Single(Regex.Matches(Log, "not active: world not loaded yet"));
        Assert.Single(Regex.Matches(Log, "not active: local player is not registered in GameManager.players yet"));
        Assert.Single(Regex.Matches(Log, "not active: 'Player' is NOT the local player object"));
        Assert.Contains("not active: waiting for components (Rigidbody2D=False, solid collider=False, MovementManager=False) on 'Lonely'", Log);
        Assert.DoesNotContain("RUNNING", Log);
    }

    [Fact]
    public void MusicSliderStartsAtTheMusicVolume()
    {
        // The slider takes the music source's volume within the first frame.
        AudioManager.instance.musicSource.volume = 0.35f;
        Frame();
        Assert.Equal(0.35f, scene.musicSlider.value);
    }

    [Fact]
    public void PlayerNameShowsWithoutRainbowTags()
    {
        // The shown name is plain Angler, with no markup tags.
        Frame();
        Assert.Equal("Angler", scene.playerName.playerNameText.text);
    }
}
