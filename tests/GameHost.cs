using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using VirtualGamePad;
using Xunit.Abstractions;
using Xunit.Sdk;

/// <summary>
/// Runs one game as the pad launcher runs it, with the pad stand-in, on a thread of its own for
/// all the tests of an assembly (here a second game after a disposed one crashes), and runs the
/// tests' code on that thread between its updates.
/// </summary>
public class GameHost : DrawableGameComponent
{
    static GameHost host;
    readonly Queue<Action> actions = new Queue<Action>();
    readonly Queue<Action> drawActions = new Queue<Action>();
    long frame;
    public Thread thread;
    /// <summary> Updates that came again at a time of the game's clock already updated. </summary>
    public int repeatedUpdates;
    TimeSpan lastUpdate;

    GameHost(Game game)
        : base(game)
    {
        DrawOrder = int.MaxValue;
    }

    /// <summary> The running game, started on the first call. </summary>
    public static GameHost start(Func<Game> create)
    {
        lock (typeof(GameHost))
        {
            if (host == null)
            {
                using (ManualResetEventSlim created = new ManualResetEventSlim())
                {
                    Thread thread = new Thread(() =>
                    {
                        Game game = create();
                        game.Components.Add(new VirtualPads(game));
                        game.Components.Add(host = new GameHost(game));
                        created.Set();
                        game.Run();
                    });
                    thread.Start();
                    created.Wait();
                    host.thread = thread;
                }
                host.frames(2);
            }
            return host;
        }
    }

    public override void Update(GameTime gameTime)
    {
        if (gameTime.TotalGameTime == lastUpdate)
            repeatedUpdates++;
        lastUpdate = gameTime.TotalGameTime;
        lock (actions)
        {
            while (actions.Count > 0)
                actions.Dequeue()();
            Monitor.PulseAll(actions);
        }
    }

    /// <summary> Runs what was asked for at the end of drawing, before the frame is shown. </summary>
    public override void Draw(GameTime gameTime)
    {
        lock (actions)
        {
            // A frame is counted when it is drawn: when the game runs slowly, several updates
            // may come before one drawing, and the games read some input while they draw.
            frame++;
            while (drawActions.Count > 0)
                drawActions.Dequeue()();
            Monitor.PulseAll(actions);
        }
    }

    /// <summary>
    /// Runs f on the game's thread at its next update (or, atDraw, at the end of its next
    /// drawing), and returns what it returns.
    /// </summary>
    public T on<T>(Func<T> f, bool atDraw = false)
    {
        T result = default(T);
        Exception error = null;
        bool done = false;
        lock (actions)
        {
            (atDraw ? drawActions : actions).Enqueue(() =>
            {
                try { result = f(); }
                catch (Exception e) { error = e; }
                done = true;
            });
            while (!done)
                if (!Monitor.Wait(actions, 10000))
                    throw new TimeoutException("the game stopped updating");
        }
        if (error != null)
            throw new Exception("on the game's thread", error);
        return result;
    }

    public void on(Action a)
    {
        on(() => { a(); return 0; });
    }

    /// <summary> Waits until the game has drawn n more frames. </summary>
    public void frames(int n)
    {
        lock (actions)
        {
            long until = frame + n;
            while (frame < until)
                if (!Monitor.Wait(actions, 10000))
                    throw new TimeoutException("the game stopped updating");
        }
    }

    /// <summary>
    /// Checks the condition once a frame, as it is drawn, until it holds, for at most that many
    /// frames.
    /// </summary>
    public bool until(Func<bool> condition, int maxFrames)
    {
        for (int i = 0; i < maxFrames; i++)
            if (on(condition, true))
                return true;
        return false;
    }

    public void set(PadControl control, bool down, PlayerIndex pad = PlayerIndex.One)
    {
        on(() => VirtualPads.set(pad, control, down));
        frames(2);
    }

    /// <summary> Presses and releases a control, held for a few frames. </summary>
    public void press(PadControl control, PlayerIndex pad = PlayerIndex.One)
    {
        set(control, true, pad);
        frames(2);
        set(control, false, pad);
    }

    /// <summary> A field of the object (or of the type, when static), whatever its access. </summary>
    public static T get<T>(object owner, string name)
    {
        FieldInfo field = fieldOf(owner, name);
        return (T)field.GetValue(field.IsStatic ? null : owner);
    }

    public static void put(object owner, string name, object value)
    {
        FieldInfo field = fieldOf(owner, name);
        field.SetValue(field.IsStatic ? null : owner, value);
    }

    static FieldInfo fieldOf(object owner, string name)
    {
        Type type = owner as Type ?? owner.GetType();
        return type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
    }
}

/// <summary>
/// Runs a class's tests in the order they are written, since they share one running game.
/// </summary>
public class DeclarationOrderer : ITestCaseOrderer
{
    public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
    {
        return testCases.OrderBy(t => ((IReflectionMethodInfo)t.TestMethod.Method).MethodInfo.MetadataToken);
    }
}
