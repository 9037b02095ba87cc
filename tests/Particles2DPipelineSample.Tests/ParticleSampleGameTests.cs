/*
 * Tests the particle sample by pressing pad A to cycle through its three effects and checking
 * particle pool free counts, the emitter's position, the pixels of the drawn text, and exit on
 * Back. All tests share one running game, run one at a time in declaration order, and each starts
 * wherever the previous one left off. switchTo copes with that starting state, and the exit test
 * must stay last.
 */
using Microsoft.Xna.Framework;
using System.Linq;
using Particles2DPipelineSample;
using VirtualGamePad;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The particle sample's jobs, through ParticleSampleGame as its Program runs it, in order: the
/// last one exits the game.
/// </summary>
[TestCaseOrderer("DeclarationOrderer", "Particles2DPipelineSample.Tests")]
public class ParticleSampleGameTests
{
    /// <summary>
    /// xUnit builds a new instance of the class for every test, so this initializer runs before
    /// each one.
    /// </summary>
    GameHost host = GameHost.start(() => new ParticleSampleGame());

    ParticleSampleGame game
    {
        get { return (ParticleSampleGame)host.Game; }
    }

    int free(string system)
    {
        return host.on(() => GameHost.get<ParticleSystem>(game, system).FreeParticleCount);
    }

    string state()
    {
        return host.on(() => GameHost.get<object>(game, "currentState").ToString());
    }

    void switchTo(string wanted)
    {
        // The effects form a cycle of three, so at most three presses reach the wanted one from
        // any start. The assertion catches a press that didn't register.
        for (int i = 0; i < 3 && state() != wanted; i++)
            host.press(PadControl.A);
        Assert.Equal(wanted, state());
    }

    [Fact]
    public void explosionsComeEveryTwoSecondsAndTheirParticlesDie()
    {
        switchTo("Explosions");
        Assert.True(host.until(() => GameHost.get<ParticleSystem>(game, "explosion").FreeParticleCount < 100, 150));
        // The pool holds 100 explosion particles, so 75 to 80 free means one explosion took
        // between 20 and 25. Smoke must have taken at least 10 of its 200.
        Assert.InRange(free("explosion"), 100 - 25, 100 - 20);
        Assert.True(free("smoke") <= 200 - 10);
        // An explosion lives at most a second, and the next comes two seconds after this one.
        Assert.True(host.until(() => GameHost.get<ParticleSystem>(game, "explosion").FreeParticleCount == 100, 75));
        Assert.True(host.until(() => GameHost.get<ParticleSystem>(game, "explosion").FreeParticleCount < 100, 80));
    }

    [Fact]
    public void theSmokePlumePuffsEveryHalfSecond()
    {
        switchTo("SmokePlume");
        // Two frames pass first so the baseline is read after the switch has settled. Over the
        // next 33 frames, at least 7 more particles must be taken.
        host.frames(2);
        int before = free("smokePlume");
        host.frames(33);
        int after = free("smokePlume");
        Assert.True(after <= before - 7, before + " then " + after);
    }

    [Fact]
    public void theEmitterFollowsPadOnesStickAndLeavesATrail()
    {
        // The emitter reference is read once and its Position is read again later, so later reads
        // see where it has moved.
        ParticleEmitter emitter = host.on(() => GameHost.get<ParticleEmitter>(game, "emitter"));
        Assert.Equal(new Vector2(400, 240), host.on(() => emitter.Position));
        switchTo("Emitter");
        // Holding right for ten frames must carry X past 500 while Y stays at 240, and the
        // movement must take particles from the pool.
        host.set(PadControl.StickRight, true);
        host.frames(10);
        host.set(PadControl.StickRight, false);
        Vector2 moved = host.on(() => emitter.Position);
        Assert.True(moved.X > 500 && moved.Y == 240, moved.ToString());
        Assert.True(free("emitterSystem") < 100);
        host.set(PadControl.StickUp, true);
        host.set(PadControl.StickUp, false);
        Assert.True(host.on(() => emitter.Position.Y) < 240);
    }

    [Fact]
    public void padASwitchesToTheNextEffectOnPressAndWraps()
    {
        switchTo("Emitter");
        // A switches effects on the press, not while held: five frames of holding leave Explosions
        // in place, and only a release followed by a new press reaches SmokePlume.
        host.set(PadControl.A, true);
        Assert.Equal("Explosions", state());
        host.frames(5);
        Assert.Equal("Explosions", state());
        host.set(PadControl.A, false);
        host.press(PadControl.A);
        Assert.Equal("SmokePlume", state());
    }

    [Fact]
    public void theTextShowsTheEffectAndTheFreeCounts()
    {
        switchTo("Explosions");
        Assert.True(host.until(() => GameHost.get<ParticleSystem>(game, "explosion").FreeParticleCount == 100, 150));
        // Rows 86 to 106 hold the free counts: white text is present when all are free, and the
        // pixels must change once an explosion takes particles. Rows 0 to 20 hold the effect name.
        Color[] allFree = host.on(() => text(86, 106), true);
        Assert.Contains(allFree, c => c == Color.White);
        Assert.True(host.until(() => GameHost.get<ParticleSystem>(game, "explosion").FreeParticleCount < 100, 150));
        Assert.False(host.on(() => text(86, 106), true).SequenceEqual(allFree));

        Color[] explosions = host.on(() => text(0, 20), true);
        host.press(PadControl.A);
        Assert.False(host.on(() => text(0, 20), true).SequenceEqual(explosions));
    }

    /// <summary> Rows of the text, counted from its top at 50, as drawn. </summary>
    Color[] text(int top, int bottom)
    {
        // Takes a 400-wide strip starting at x 50. For rows 86 to 106 that is 20 rows from y 136,
        // or 8000 colours.
        Color[] pixels = new Color[400 * (bottom - top)];
        game.GraphicsDevice.GetBackBufferData(new Rectangle(50, 50 + top, 400, bottom - top), pixels, 0, pixels.Length);
        return pixels;
    }

    [Fact]
    public void aBurstReleasesNoMoreThanThePoolHasFreeAndKillSmokeFreesThemAll()
    {
        host.on(() =>
        {
            ParticleSystem smoke = GameHost.get<ParticleSystem>(game, "smoke");
            // Thirty bursts more than use up the 200 smoke particles. The count stops at 0 instead
            // of going below it, stays there for two frames, and killSmoke returns all 200.
            for (int i = 0; i < 30; i++)
                smoke.AddParticles(Vector2.Zero, Vector2.Zero);
        });
        Assert.Equal(0, free("smoke"));
        host.frames(2);
        Assert.Equal(0, free("smoke"));
        host.on(() => GameHost.get<ParticleSystem>(game, "smoke").killSmoke());
        Assert.Equal(200, free("smoke"));
    }

    [Fact]
    public void padBackExits()
    {
        // Back is set on pad one directly, and the test passes only if the game thread ends within
        // 5000 ms.
        host.on(() => VirtualPads.set(PlayerIndex.One, PadControl.Back, true));
        Assert.True(host.thread.Join(5000));
    }
}
