/*
 * Each effect is checked by spawning it, stepping game time with the SceneTest helpers and
 * asserting on what appears under GameManager.instance.effects: exact or ranged particle counts,
 * movement, fading, and that everything is gone afterwards. Each test starts with Frame() before
 * spawning, so results depend on the game time those helpers advance, not on wall time.
 */
using UnityEngine;
using Xunit;

public class EffectTests : SceneTest
{
    [Fact]
    public void WingBloomsDriftFadeAndAreReused()
    {
        Frame();
        LegendaryWingSystem.SpawnIdle(new Vector2(5f, 5f));
        Assert.Single(Children(GameManager.instance.effects.transform, "LegendaryWingSystem"));
        GameObject bloom = Children(GameManager.instance.effects.transform, "Bloom")[0];
        Assert.Equal(32f, bloom.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit);
        Vector3 start = bloom.transform.position;
        Run(1f);
        Assert.NotEqual(start, bloom.transform.position);
        Assert.True(bloom.GetComponent<SpriteRenderer>().color.a < 1f);
        // At 2.3 seconds after spawning, the bloom must be switched off rather than destroyed,
        // because the trail spawn below must reuse this same object as its first bloom.
        Run(1.3f);
        Assert.False(bloom.activeSelf);

        LegendaryWingSystem.SpawnTrail(new Vector2(5f, 5f));
        GameObject[] blooms = Children(GameManager.instance.effects.transform, "Bloom");
        // Two or three blooms in all: the reused one plus one or two new ones.
        Assert.InRange(blooms.Length, 2, 3);
        Assert.Same(bloom, blooms[0]);
        Assert.All(blooms, b => Assert.True(b.activeSelf));
    }

    [Fact]
    public void LightningBulletFliesLeavingATrailThenBursts()
    {
        Frame();
        LightningBulletProjectile.Spawn(new Vector2(0f, 5f), new Vector2(7f, 5f));
        Frame();
        // The bullet travels from x 0 to x 7, so one frame later it must have moved but not yet
        // arrived.
        Assert.InRange(GameObject.Find("LightningBullet").transform.position.x, 0.1f, 6.9f);
        Assert.True(Effects("LightningTrail") > 0);
        RunWhile(() => !Gone("LightningBullet"));
        // The exact counts pin down the burst's make-up, so any change to how many burst, ring or
        // core pieces are spawned fails here.
        Assert.Equal(35, Effects("LightningBurst"));
        Assert.Equal(34, Effects("LightningRing"));
        Assert.Equal(4, Effects("LightningCore"));
        Run(0.7f);
        // Within 0.7 seconds of the burst, every effect child, the trail included, must be gone.
        Assert.Equal(0, GameManager.instance.effects.transform.childCount);

        LightningBulletProjectile.SpawnIdleEffect(new Vector2(1f, 1f));
        LightningBulletProjectile.SpawnTrailEffect(new Vector2(1f, 1f));
        Assert.InRange(Effects("LightningIdle"), 3, 5);
        Assert.InRange(Effects("LightningTrailMove"), 8, 13);
    }

    [Fact]
    public void ThorHammerFlashesFlickersFadesThenBurstsOnImpact()
    {
        Frame();
        ThorHammerEffect.Spawn(new Vector2(5f, 3f));
        Frame();
        SpriteRenderer bolt = GameObject.Find("LightningBolt").GetComponent<SpriteRenderer>();
        // The bolt is placed five units above the strike point (5, 3), at (5, 8).
        Near(new Vector3(5f, 8f, 0f), bolt.transform.position);
        // An alpha strictly between 0.01 and 0.99 shows the bolt is part way through its fade
        // after one frame.
        Assert.InRange(bolt.color.a, 0.01f, 0.99f);
        Assert.NotNull(bolt.sprite);
        RunWhile(() => !Gone("LightningBolt"));
        Assert.True(Gone("LightningGlow"));
        Assert.True(Gone("ThorHammerEffect"));
        Assert.Equal(20, Effects("ThunderImpact"));

        // The ground flash shrinks and fades as a flat 5:1 ellipse.
        Transform flash = Children(GameManager.instance.effects.transform, "GroundFlash")[0].transform;
        Vector3 start = flash.localScale;
        Frame();
        Frame();
        Assert.True(flash.localScale.x < start.x);
        // The scale ratio must stay 5 to within three decimal places while the flash shrinks.
        Assert.Equal(5f, flash.localScale.x / flash.localScale.y, 3);
        Assert.True(flash.GetComponent<SpriteRenderer>().color.a < 1f);
        Run(0.5f);
        Assert.Equal(0, GameManager.instance.effects.transform.childCount);
    }

    [Fact]
    public void TridentFliesSpinningThenSplashesDeepseaParticles()
    {
        Frame();
        TridentProjectile.Spawn(new Vector2(0f, 5f), new Vector2(6f, 5f));
        Transform trident = GameObject.Find("TridentProjectile").transform;
        Quaternion aim = trident.rotation;
        Frame();
        Assert.True(trident.position.x > 0f);
        // A changed z component of the rotation after one frame shows the trident spins while it
        // flies.
        Assert.NotEqual(aim.z, trident.rotation.z);
        RunWhile(() => !Gone("TridentProjectile"));
        Assert.InRange(Effects("DeepseaIdle"), 9, 15);
        Assert.NotNull(Children(GameManager.instance.effects.transform, "DeepseaIdle")[0].GetComponent<SpriteRenderer>().sprite);
        Run(0.7f);
        Assert.Equal(0, Effects("DeepseaIdle"));
    }

    [Fact]
    public void VoidScytheDropsFromAboveThenBursts()
    {
        Frame();
        VoidScytheProjectile.Spawn(new Vector2(5f, 3f));
        // The check comes straight after Spawn, with no frame between, so the scythe must start
        // seven units above the target (5, 3).
        Near(new Vector3(5f, 10f, 0f), GameObject.Find("VoidScytheProjectile").transform.position);
        RunWhile(() => !Gone("VoidScytheProjectile"));
        Assert.Equal(50, Effects("VoidBurst"));
        Assert.Equal(60, Effects("VoidRing"));
        Assert.Equal(6, Effects("VoidCore"));
        Run(1f);
        Assert.Equal(0, GameManager.instance.effects.transform.childCount);
    }
}
