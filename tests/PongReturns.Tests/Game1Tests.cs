/*
 * Tests PongReturns' Game1 by pressing pad controls and by writing its static and named fields
 * directly. It covers the splash, menu, help, credits, music, ball and paddle play, specials,
 * pausing, pad handover, the trial limit and victory. toMenu, highlight and choose build on one
 * another to reach a menu option from any screen. ball places the ball and runs frames, and
 * playing reads MonoGame's pool of playing sound instances. Each test continues from the state the
 * previous one left, so the splash test must run first and the exit test last.
 */
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Particles2DPipelineSample;
using PongReturns;
using VirtualGamePad;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// PongReturns' jobs, through Game1 as its Program runs it and driven through the pad stand-in,
/// in order: they share one game, which the splash test leaves and the last test exits. The
/// screen is 1920x1080: walls at 54, 1026, 192 and 1728; paddles 50x200 at x 242 and 1628.
/// </summary>
[TestCaseOrderer("DeclarationOrderer", "PongReturns.Tests")]
public class Game1Tests
{
    /// <summary>
    /// These are values of Menu.gameType. The wrap test shows classic is the first option and exit
    /// the last.
    /// </summary>
    const int classic = 1, classicTurbo = 2, superPing = 3, credits = 5, help = 6, exit = 7;
    GameHost host = GameHost.start(() => new Game1());

    Game1 game
    {
        get { return (Game1)host.Game; }
    }

    T field<T>(string name)
    {
        return host.on(() => GameHost.get<T>(game, name));
    }

    /// <summary>
    /// paddle1Top and paddle2Top are read from the Game1 type, not the instance, unlike lives1 or
    /// player1Hits.
    /// </summary>
    int paddle1Top()
    {
        return host.on(() => GameHost.get<int>(typeof(Game1), "paddle1Top"));
    }

    int smokeFree()
    {
        return host.on(() => GameHost.get<ParticleSystem>(game, "smokePlume").FreeParticleCount);
    }

    /// <summary> Whether the named effect of Audio is playing now. </summary>
    bool playing(string effect)
    {
        return host.on(() =>
        {
            SoundEffect wanted = GameHost.get<SoundEffect>(typeof(Audio), effect);
            // Finds MonoGame's internal instance pool by type name in the SoundEffect assembly.
            // Reports true if any playing instance was made from Audio's named effect.
            IList instances = GameHost.get<IList>(typeof(SoundEffect).Assembly.GetType("Microsoft.Xna.Framework.Audio.SoundEffectInstancePool"), "_playingInstances");
            foreach (SoundEffectInstance instance in instances)
                if (GameHost.get<SoundEffect>(instance, "_effect") == wanted)
                    return true;
            return false;
        });
    }

    bool inMenu()
    {
        // The menu counts as showing only once the splash is done and the menu isn't finished.
        // None of credits, help, victory or the trial-over screen may be up.
        return host.on(() => Splash.isSplashDone && !Menu.isMenuDone && !Credits.showCredit && !Instructions.showHelp
            && !Game1.showVictory && !GameHost.get<bool>(game, "isTrialOver"));
    }

    /// <summary> Brings the game back to the menu: Back on each screen, and in play after a pause. </summary>
    void toMenu()
    {
        for (int i = 0; i < 5 && !inMenu(); i++)
        {
            // In play, Back only leaves after a pause, so paused is set whenever the menu is done.
            // Elsewhere it is set false. Five tries cover chains of screens.
            host.on(() => Game1.paused = Menu.isMenuDone);
            host.press(PadControl.Back);
        }
        Assert.True(inMenu());
    }

    /// <summary> Moves the menu's highlight to the option, one push at a time. </summary>
    void highlight(int gameType, PadControl push)
    {
        // Seven pushes are enough to reach any of the seven options from anywhere.
        for (int i = 0; i < 7 && host.on(() => Menu.gameType) != gameType; i++)
            host.press(push);
        Assert.Equal(gameType, host.on(() => Menu.gameType));
    }

    /// <summary> Chooses the option in the menu with A. </summary>
    void choose(int gameType)
    {
        toMenu();
        highlight(gameType, PadControl.DPadDown);
        host.press(PadControl.A);
        // A from the menu leads to play, credits or help, depending on the option.
        Assert.True(host.on(() => Menu.isMenuDone || Credits.showCredit || Instructions.showHelp));
    }

    /// <summary> A height at which the ball passes paddle 1 without touching it. </summary>
    int pastPaddle1()
    {
        // Paddle 1 is 200 tall. With its top at 600 it spans 600 to 800, so a ball at 64 misses.
        // With its top at 300 it spans 300 to 500, so 900 misses.
        return paddle1Top() > 500 ? 64 : 900;
    }

    /// <summary> Puts the ball at x, y with that speed, and waits for the frames to run. </summary>
    void ball(int x, int y, int speedX, int speedY, int frames)
    {
        host.on(() =>
        {
            // These statics are written inside host.on, and the frames then run with them.
            Game1.ballx = x;
            Game1.bally = y;
            Game1.bspeedx = speedX;
            Game1.bspeedy = speedY;
        });
        host.frames(frames);
    }

    [Fact]
    public void startOnAPadEndsTheSplashAndClaimsIt()
    {
        // Runs first because the splash must still be up. Start on pad one ends it, and pad one
        // becomes controller1 with pad two as controller2.
        Assert.False(host.on(() => Splash.isSplashDone));
        host.press(PadControl.Start);
        Assert.True(inMenu());
        Assert.Equal(PlayerIndex.One, host.on(() => Controllers.controller1.playerIndex));
        Assert.Equal(PlayerIndex.Two, host.on(() => Controllers.controller2.playerIndex));
    }

    [Fact]
    public void creditsShowAndBackReturnsToTheMenu()
    {
        choose(credits);
        host.frames(5);
        Assert.True(host.on(() => Credits.showCredit));
        host.press(PadControl.Back);
        Assert.True(inMenu());
    }

    [Fact]
    public void helpHasThreePagesThatStartStepsThroughAndBackLeaves()
    {
        choose(help);
        Assert.True(host.on(() => Instructions.showHelp));
        int page = host.on(() => GameHost.get<int>(typeof(Instructions), "helpIndex"));
        for (int i = 1; i <= 3; i++)
        {
            host.press(PadControl.Start);
            // Each Start moves the page on by one, modulo 3. From page 0 the test expects 1, 2,
            // then 0.
            Assert.Equal((page + i) % 3, host.on(() => GameHost.get<int>(typeof(Instructions), "helpIndex")));
        }
        host.press(PadControl.Back);
        Assert.True(inMenu());
    }

    [Fact]
    public void theMenuStepsOncePerPushAndWrapsAtBothEnds()
    {
        toMenu();
        highlight(classic, PadControl.DPadDown);
        // Up from classic wraps to exit, and down from exit wraps back to classic. Ten frames of
        // holding the stick down step only once, from classic to classicTurbo.
        host.press(PadControl.StickUp);
        Assert.Equal(exit, host.on(() => Menu.gameType));
        host.press(PadControl.DPadDown);
        Assert.Equal(classic, host.on(() => Menu.gameType));
        host.set(PadControl.StickDown, true);
        host.frames(10);
        host.set(PadControl.StickDown, false);
        Assert.Equal(classicTurbo, host.on(() => Menu.gameType));
        host.press(PadControl.DPadUp);
        Assert.Equal(classic, host.on(() => Menu.gameType));
        host.press(PadControl.A);
        Assert.True(host.on(() => Menu.isMenuDone));
    }

    [Fact]
    public void theMenuSongPlaysInTheMenuAndTheGameSongInPlay()
    {
        toMenu();
        // The menu song plays in the menu. Choosing classic switches to the game song, which
        // repeats.
        Assert.Equal(MediaState.Playing, host.on(() => MediaPlayer.State));
        Assert.Same(host.on(() => GameHost.get<Song>(typeof(Audio), "menuSong")), host.on(() => MediaPlayer.Queue.ActiveSong));
        choose(classic);
        Assert.Same(host.on(() => GameHost.get<Song>(typeof(Audio), "gameSong")), host.on(() => MediaPlayer.Queue.ActiveSong));
        Assert.True(host.on(() => MediaPlayer.IsRepeating));
    }

    [Fact]
    public void classicServesMovesThePaddleAndAMissCostsALife()
    {
        choose(classic);
        // Served from a quarter of the width towards the right, moving 8 a frame.
        Assert.Equal(0, host.on(() => (Game1.ballx - 1728 / 4) % 8));
        Assert.Equal(8, host.on(() => Game1.bspeedx));

        // Three frames of DPadUp must lift the paddle more than 24, that is 8 a frame times 3.
        // Setting StickDown and releasing it at once must still move the paddle down.
        int top = paddle1Top();
        host.set(PadControl.DPadUp, true);
        host.frames(3);
        host.set(PadControl.DPadUp, false);
        Assert.True(paddle1Top() < top - 8 * 3);
        top = paddle1Top();
        host.set(PadControl.StickDown, true);
        host.set(PadControl.StickDown, false);
        Assert.True(paddle1Top() > top);

        // At x 200 the ball is already left of paddle 1 at 242. Within four frames lives1 falls
        // from 5 to 4 and the point sound plays.
        ball(200, pastPaddle1(), -8, 8, 1);
        Assert.True(host.until(() => GameHost.get<int>(game, "lives1") == 4, 4));
        Assert.True(playing("point"));
        Assert.StartsWith("Lives: 4", field<string>("livesText"));
    }

    [Fact]
    public void theBallBouncesOffTheTopAndBottomWalls()
    {
        // Starts 4 below the top wall at 54, moving up. Two frames later the vertical speed must
        // have turned downward. The bottom wall is checked the same way.
        ball(800, 58, 8, -8, 2);
        Assert.True(host.on(() => Game1.bspeedy) > 0);
        ball(800, 1026 - 50 - 4, 8, 8, 2);
        Assert.True(host.on(() => Game1.bspeedy) < 0);

        // Past the computer's side it comes back, and the computer loses no life.
        int lives = field<int>("lives1");
        // Near the right wall at 1728, the ball turns back, and lives1 and play continue
        // unchanged.
        ball(1728 - 4, 64, 8, 8, 2);
        Assert.True(host.on(() => Game1.bspeedx) < 0);
        Assert.True(playing("noEffinWay"));
        Assert.Equal(lives, field<int>("lives1"));
        Assert.True(host.on(() => Menu.isMenuDone));
    }

    [Fact]
    public void theComputersPaddleChasesTheBallAndRestsAtTheCentre()
    {
        // With the ball high up and moving right, paddle 2 must climb more than 32 in five frames.
        // Once the ball moves away, it must drift back down.
        int top = host.on(() => GameHost.get<int>(typeof(Game1), "paddle2Top"));
        ball(1200, 100, 8, 0, 5);
        int chased = host.on(() => GameHost.get<int>(typeof(Game1), "paddle2Top"));
        Assert.True(chased < top - 8 * 4);
        ball(800, 100, -8, 0, 5);
        Assert.True(host.on(() => GameHost.get<int>(typeof(Game1), "paddle2Top")) > chased);
    }

    [Fact]
    public void aHitReturnsTheBallWithSpinAndEveryFifthHitSpeedsItUp()
    {
        // Setting the hit count to 3 makes this the fourth hit, so the ball returns at speed 8
        // with no speed-up. x 268 lies within the 50-wide paddle at 242, and top + 50 is inside
        // its 200 height.
        host.on(() => GameHost.put(game, "player1Hits", 3));
        ball(268, paddle1Top() + 50, -8, 8, 3);
        Assert.Equal(8, host.on(() => Game1.bspeedx));
        Assert.True(playing("ballHit"));
        Assert.Equal(4, field<int>("player1Hits"));

        // Moving down as it hits turns the spin.
        host.on(() => GameHost.put(game, "spinning", false));
        host.set(PadControl.DPadDown, true);
        ball(268, paddle1Top() + 50, -8, 8, 3);
        host.set(PadControl.DPadDown, false);
        // The fifth hit raises ball speed and paddle speed pSpeed from 8 to 9. Holding DPadDown
        // through the hit sets spinning.
        Assert.Equal(9, host.on(() => Game1.bspeedx));
        Assert.Equal(9, host.on(() => Game1.bspeedy));
        Assert.Equal(9, host.on(() => Game1.pSpeed));
        Assert.True(field<bool>("spinning"));
    }

    [Fact]
    public void losingTheLastLifePlaysTheGameOverSoundAndReturnsToTheMenu()
    {
        // With one life left, a miss returns to the menu within four frames. The game-over sound
        // plays, lives1 resets to 5, and no victory screen shows.
        host.on(() => GameHost.put(game, "lives1", 1));
        ball(200, pastPaddle1(), -8, 8, 1);
        Assert.True(host.until(() => !Menu.isMenuDone, 4));
        Assert.True(playing("gameOver"));
        Assert.Equal(5, field<int>("lives1"));
        Assert.False(host.on(() => Game1.showVictory));
        Assert.True(inMenu());
    }

    [Fact]
    public void turboDoublesTheBallAndPaddleSpeeds()
    {
        choose(classicTurbo);
        // Turbo serves at 16. Once DPadUp is held, the paddle must be at least 2 × 16 higher.
        Assert.Equal(16, host.on(() => System.Math.Abs(Game1.bspeedx)));
        int top = paddle1Top();
        host.set(PadControl.DPadUp, true);
        Assert.True(paddle1Top() <= top - 16 * 2);
        host.set(PadControl.DPadUp, false);
    }

    [Fact]
    public void pauseTogglesOnStartAndBackWhilePausedReturnsToTheMenu()
    {
        choose(classic);
        // Start toggles the pause. While paused, ballx holds still for five frames, and it moves
        // again after unpausing. Back while paused leaves for the menu.
        host.press(PadControl.Start);
        Assert.True(host.on(() => Game1.paused));
        int x = host.on(() => Game1.ballx);
        host.frames(5);
        Assert.Equal(x, host.on(() => Game1.ballx));
        host.press(PadControl.Start);
        Assert.False(host.on(() => Game1.paused));
        Assert.NotEqual(x, host.on(() => Game1.ballx));
        host.press(PadControl.Start);
        host.press(PadControl.Back);
        Assert.True(inMenu());
    }

    /// <summary> Holds a trigger and presses a button with it. </summary>
    void special(PadControl trigger, PadControl button)
    {
        host.set(trigger, true);
        host.press(button);
        host.set(trigger, false);
    }

    [Fact]
    public void superPingMatchesColoursAndSpendsSpecials()
    {
        choose(superPing);
        // Super ping starts with three specials. Holding B makes paddle 1 red, and it stays red
        // after release.
        Assert.Equal("Specials: 3", field<string>("specialsText"));
        host.set(PadControl.B, true);
        Assert.Equal(Colors.red, host.on(() => Colors.currentPaddle1Color));
        host.set(PadControl.B, false);
        Assert.Equal(Colors.red, host.on(() => Colors.currentPaddle1Color));

        // The ball takes a random colour near the centre line.
        ball(1728 / 2 - 20, 300, 0, 0, 2);
        Assert.Matches("ball[GRBY]$", host.on(() => Game1.ball.Name));

        // The still ball at x 500 is the target of the specials that follow. Each one must play
        // its own sound, and after three of them the count reads 0.
        ball(500, 300, 0, 0, 1);
        special(PadControl.LeftTrigger, PadControl.X);
        Assert.Equal(Colors.blue, host.on(() => Colors.currentBallColor));
        Assert.True(playing("powerChangeBall"));
        special(PadControl.RightTrigger, PadControl.Y);
        Assert.Equal(Colors.yellow, host.on(() => Colors.currentPaddle2Color));
        Assert.True(playing("powerChangePaddle"));
        host.press(PadControl.RightShoulder);
        // RightShoulder warps the ball to x 800.
        Assert.Equal(800, host.on(() => Game1.ballx));
        Assert.True(playing("powerWarp"));
        Assert.Equal("Specials: 0", field<string>("specialsText"));
        host.press(PadControl.LeftShoulder);
        // With no specials left, LeftShoulder must not raise the wall.
        Assert.False(field<bool>("wall1Enabled"));

        // Paddle 1 is yellow from Y, the ball blue: the ball goes past it.
        ball(268, paddle1Top() + 50, -8, 8, 3);
        // A colour mismatch lets the ball through, so bspeedx stays negative and a life is lost
        // within 15 frames.
        Assert.True(host.on(() => Game1.bspeedx) < 0);
        Assert.True(host.until(() => GameHost.get<int>(game, "lives1") == 4, 15));

        // A fifth hit earns a special, and the wall returns any ball.
        host.on(() => GameHost.put(game, "player1Hits", 4));
        // The hit count is set to 4 so the next hit is the fifth. Paddle 1 is matched to the
        // ball's colour so it returns the ball.
        host.on(() => Colors.matchPaddleToBallColor(ref Game1.paddle, ref Colors.currentPaddle1Color));
        ball(268, paddle1Top() + 50, -8, 8, 3);
        Assert.Equal("Specials: 1", field<string>("specialsText"));
        ball(500, 300, 0, 0, 1);
        host.press(PadControl.LeftShoulder);
        Assert.True(field<bool>("wall1Enabled"));
        Assert.True(playing("powerWall"));
        ball(268, 64, -8, 8, 3);
        // The raised wall returns a ball even at height 64, and the wall is then used up.
        Assert.True(host.on(() => Game1.bspeedx) > 0);
        Assert.False(field<bool>("wall1Enabled"));
    }

    [Fact]
    public void theBackdropsRotateTheSmokeRisesAndCreditsClearIt()
    {
        choose(classic);
        // Play updates the smoke, as every component, once a tick of the clock.
        int repeated = host.on(() => host.repeatedUpdates);
        host.frames(5);
        Assert.Equal(repeated, host.on(() => host.repeatedUpdates));
        Texture2D first = host.on(() => Backgrounds.getBackground());
        Assert.True(host.until(() => GameHost.get<ParticleSystem>(game, "smokePlume").FreeParticleCount < 200, 35));
        // The play clock is moved on to just before its next tenth second, when the backdrop turns.
        host.on(() => Backgrounds.seconds += 9 - Backgrounds.seconds % 10);
        Assert.True(host.until(() => Backgrounds.getBackground() != first, 70));
        choose(credits);
        // Going to credits must return all 200 smoke particles.
        Assert.Equal(200, smokeFree());
    }

    [Fact]
    public void unpluggingPadOnePausesAndStartOnAnotherPadTakesOver()
    {
        choose(classic);
        // Unplugging pad one pauses play within three frames. Start on pad two makes it
        // controller1, unpauses, and leaves one player in play.
        host.on(() => VirtualPads.plug(PlayerIndex.One, false));
        host.frames(3);
        Assert.True(host.on(() => Game1.paused));
        int x = host.on(() => Game1.ballx);
        host.press(PadControl.Start, PlayerIndex.Two);
        Assert.Equal(PlayerIndex.Two, host.on(() => Controllers.controller1.playerIndex));
        Assert.False(host.on(() => Game1.paused));
        Assert.NotEqual(x, host.on(() => Game1.ballx));
        Assert.Equal(1, host.on(() => Game1.players));
        Assert.True(host.on(() => Menu.isMenuDone));

        // And back to pad 1.
        host.on(() => VirtualPads.plug(PlayerIndex.One, true));
        host.frames(3);
        host.on(() => VirtualPads.plug(PlayerIndex.Two, false));
        host.frames(3);
        host.press(PadControl.Start);
        host.on(() => VirtualPads.plug(PlayerIndex.Two, true));
        host.frames(3);
        Assert.Equal(PlayerIndex.One, host.on(() => Controllers.controller1.playerIndex));
        Assert.False(host.on(() => Game1.paused));
    }

    [Fact]
    public void theTrialEndsAfterItsSecondsOfPlayAndBackGivesNinetyMore()
    {
        choose(classic);
        // The trial limit is 110 seconds of play. Jumping the clock to it brings the trial-over
        // screen within 70 frames. A can't leave that screen, but Back clears it and raises the
        // limit to 200.
        int limit = field<int>("trialOverTime");
        Assert.Equal(110, limit);
        host.on(() => Backgrounds.seconds = limit);
        Assert.True(host.until(() => GameHost.get<bool>(game, "isTrialOver"), 70));
        Assert.False(host.on(() => Game1.CanPlayerBuyGame(PlayerIndex.One)));
        host.press(PadControl.A);
        Assert.True(field<bool>("isTrialOver"));
        host.press(PadControl.Back);
        Assert.False(field<bool>("isTrialOver"));
        Assert.Equal(200, field<int>("trialOverTime"));
        Assert.True(inMenu());
    }

    [Fact]
    public void aSecondPadJoinsWithAAndAPlayerOutOfLivesGivesTheOthersVictory()
    {
        choose(classic);
        // A on pad two during play makes two players. choose then restarts classic with both, so
        // player 2 shows five lives.
        host.press(PadControl.A, PlayerIndex.Two);
        Assert.Equal(2, host.on(() => Game1.players));
        choose(classic);
        Assert.Equal("Lives: 5", field<string>("livesText2"));

        host.on(() => GameHost.put(game, "lives2", 1));
        // Player 2 holds the right side, so a miss there with one life left gives victory to
        // player 1. The smoke is cleared, and Back on pad two returns to the menu.
        ball(1728 - 10, 64, 8, 8, 1);
        Assert.True(host.until(() => Game1.showVictory, 4));
        Assert.True(playing("p1Win"));
        Assert.Same(host.on(() => Game1.victoryScreen1), host.on(() => Game1.victoryScreen));
        Assert.Equal(200, smokeFree());
        host.press(PadControl.Back, PlayerIndex.Two);
        Assert.True(inMenu());

        choose(classic);
        host.on(() => GameHost.put(game, "lives1", 1));
        // The mirror case: player 1's last life lost gives player 2's victory screen and sound.
        ball(200, pastPaddle1(), -8, 8, 1);
        Assert.True(host.until(() => Game1.showVictory, 4));
        Assert.True(playing("p2Win"));
        Assert.Same(host.on(() => Game1.victoryScreen2), host.on(() => Game1.victoryScreen));
        host.press(PadControl.Back);
        Assert.True(inMenu());
    }

    [Fact]
    public void exitChosenInTheMenuEndsTheProgram()
    {
        toMenu();
        highlight(exit, PadControl.DPadUp);
        // A is set on pad one directly while exit is highlighted. The test passes only if the game
        // thread ends within 5000 ms.
        host.on(() => VirtualPads.set(PlayerIndex.One, PadControl.A, true));
        Assert.True(host.thread.Join(5000));
    }
}
